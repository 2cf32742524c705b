using System.Linq;
using System.Windows;
using WPFMediaKit.DirectShow.Controls;

namespace Sytazo.Examples.Wpf
{
    /// <summary>
    /// DirectShowCamera on the first camera; the button shows a snapshot of the current frame.
    /// </summary>
    public partial class CameraExampleWindow : Window
    {
        public CameraExampleWindow()
        {
            InitializeComponent();
            var path = MultimediaUtil.VideoInputsDevicePaths.FirstOrDefault();
            if (path != null)
            {
                Camera.SetCameraPath(path);
            }

            Closed += (s, e) => Camera.Close();
        }

        private void Snapshot_Click(object sender, RoutedEventArgs e)
        {
            SnapshotImage.Source = Camera.CameraImage;
        }
    }
}
