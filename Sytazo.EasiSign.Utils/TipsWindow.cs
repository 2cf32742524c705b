/*
 * A borderless, fixed-size window that sizes itself to a single padded line of 16-point text.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sytazo.EasiSign.Utils
{
    /// <summary>
    /// 只有一行文字的提示窗口
    /// </summary>
    public class TipsWindow : Window
    {
        public TipsWindow(string text)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            // Centering needs an Owner set before Show; without one, WPF places the window
            // manually.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Content = new TextBlock { Text = text, FontSize = 16, Margin = new Thickness(40, 20, 40, 20) };
        }
    }
}
