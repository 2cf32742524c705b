/*
 * A toolbar that turns button clicks and lottery checkbox changes into events for the main window.
 * UnCheckFromOuterFlag lets code uncheck the lottery checkbox without raising
 * OnLotterySettingUnChecked.
 */
using System;
using System.Windows;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 工具栏：模板、抽奖密码、保存、设置、关于
    /// </summary>
    public partial class ToolBarUC
    {
        public ToolBarUC()
        {
            InitializeComponent();
        }

        #region 事件

        public event EventHandler OnContentTemplateChecked;

        public event EventHandler OnLotterySettingChecked;

        public event EventHandler OnLotterySettingUnChecked;

        public event EventHandler OnSaved;

        public event EventHandler OnSetting;

        public event EventHandler OnAbout;

        #endregion

        /// <summary>
        /// 由外部取消勾选时置位：这次取消不触发 OnLotterySettingUnChecked，并清除标志
        /// </summary>
        public bool UnCheckFromOuterFlag { get; set; }

        private void TemplateButton_OnClick(object sender, RoutedEventArgs e)
        {
            OnContentTemplateChecked?.Invoke(this, e);
        }

        private void LotterySettingCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            OnLotterySettingChecked?.Invoke(this, e);
        }

        private void LotterySettingCheckBox_OnUnchecked(object sender, RoutedEventArgs e)
        {
            // Outer code sets the flag and then unchecks the box; this handler clears the flag and
            // raises nothing. The flag is cleared only here, so it suppresses the next uncheck,
            // whatever causes it.
            if (UnCheckFromOuterFlag)
            {
                UnCheckFromOuterFlag = false;
                return;
            }
            OnLotterySettingUnChecked?.Invoke(this, e);
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            OnSaved?.Invoke(this, e);
        }

        private void SettingButton_OnClick(object sender, RoutedEventArgs e)
        {
            OnSetting?.Invoke(this, e);
        }

        private void AboutButton_OnClick(object sender, RoutedEventArgs e)
        {
            OnAbout?.Invoke(this, e);
        }
    }
}
