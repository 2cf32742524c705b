/*
 * Shows the program version from AssemblyRevision.FullVersion; OK closes the window.
 */
using System.Windows;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 关于：程序名称与版本
    /// </summary>
    public partial class AboutWindow
    {
        public AboutWindow()
        {
            InitializeComponent();
            VersionRun.Text = AssemblyRevision.FullVersion;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
