/*
 * Title bar control that turns its minimize and close button clicks into plain events for the
 * hosting window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// TitleBarUC.xaml 的交互逻辑
    /// </summary>
    public partial class TitleBarUC : UserControl
    {
        //构造函数
        public TitleBarUC()
        {
            InitializeComponent();
        }

        //最小化事件
        public event EventHandler OnMinimized;
        private void MinimizeImageButton_OnClick(object sender, RoutedEventArgs e)
        {
            // With no subscribers the click does nothing, and the RoutedEventArgs is passed on as
            // EventArgs with this control as sender.
            if (OnMinimized != null)
            {
                OnMinimized(this, e);
            }
        }

        //关闭事件
        public event EventHandler OnClosed;
        private void CloseImageButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (OnClosed != null)
            {
                OnClosed(this, e);
            }
        }
    }
}
