/*
 * A message dialog whose layout is chosen by ButtonType. The left and right buttons each report
 * true or false through EasiSignDialogResult and then close the dialog. Text and button contents
 * pass straight through to the named controls.
 */
using System;
using System.Windows;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 提示框：一个按钮（ButtonType 0）或左右两个按钮（ButtonType 1）
    /// </summary>
    public partial class EasiSignDialog
    {
        public EasiSignDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 结果：单个按钮或左按钮为 true，右按钮为 false
        /// </summary>
        public event Action<bool> EasiSignDialogResult;

        #region 属性

        /// <summary>
        /// 0：只有 OneButtonContent 一个按钮；1：LeftButtonContent 与 RightButtonContent 两个按钮
        /// </summary>
        public int ButtonType
        {
            // The getter reads OneButton's visibility, so any value other than 0 reads back as 1.
            // For example, setting 2 collapses all three buttons, yet the getter returns 1.
            get { return OneButton.Visibility == Visibility.Visible ? 0 : 1; }
            set
            {
                OneButton.Visibility = value == 0 ? Visibility.Visible : Visibility.Collapsed;
                LeftButton.Visibility = RightButton.Visibility = value == 1 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string TextContent
        {
            get { return ContentTextBlock.Text; }
            set { ContentTextBlock.Text = value; }
        }

        public object OneButtonContent
        {
            get { return OneButton.Content; }
            set { OneButton.Content = value; }
        }

        public object LeftButtonContent
        {
            get { return LeftButton.Content; }
            set { LeftButton.Content = value; }
        }

        public object RightButtonContent
        {
            get { return RightButton.Content; }
            set { RightButton.Content = value; }
        }

        #endregion

        private void LeftButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The result is raised before Close, so handlers run while the dialog is still open.
            EasiSignDialogResult?.Invoke(true);
            Close();
        }

        private void RightButton_OnClick(object sender, RoutedEventArgs e)
        {
            EasiSignDialogResult?.Invoke(false);
            Close();
        }
    }
}
