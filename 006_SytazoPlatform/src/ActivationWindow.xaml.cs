/*
 * Code-behind for the activation dialog that hosts a SerialTextBox; the confirm and cancel buttons
 * both just close the window without setting a result.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sytazo.Platform
{
    /// <summary>
    /// 为应用程序的激活提供了标准的窗口。
    /// </summary>
    public partial class ActivationWindow
    {
        public ActivationWindow()
        {
            InitializeComponent();
        }

        // 确定
        private void ConfirmButtons_Click(object sender, RoutedEventArgs e)
        {
            // 退出
            Close();
        }

        // 退出
        private void CancelButtons_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
