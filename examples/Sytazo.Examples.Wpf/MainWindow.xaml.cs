/*
 * Start window whose buttons each open a new modeless example window, so repeated clicks leave
 * several copies open at once.
 */
using System.Windows;

namespace Sytazo.Examples.Wpf
{
    /// <summary>
    /// Start window: one button per example window.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void OpenCamera_Click(object sender, RoutedEventArgs e)
        {
            new CameraExampleWindow().Show();
        }

        private void OpenActivation_Click(object sender, RoutedEventArgs e)
        {
            new ActivationExampleWindow().Show();
        }
    }
}
