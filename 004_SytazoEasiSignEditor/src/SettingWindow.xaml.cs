/*
 * Binds the settings window to AppConfigService and remembers the language that was active when
 * the window opened. OK simply closes, keeping whatever the bindings changed. Cancel rolls back
 * only AppLang.
 */
using System.Windows;
using System.Windows.Input;
using Sytazo.EasiSign.Utils;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// SettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SettingWindow
    {
        private readonly string _oldLang;

        public SettingWindow()
        {
            InitializeComponent();
            DataContext = EditorServiceManager.AppConfigService;
            _oldLang = EditorServiceManager.AppConfigService.AppLang;
        }

        #region 标题栏 相关事件

        private void CaptionGrid_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws if the left button is not pressed, hence the state check.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        #endregion

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            var newLang = EditorServiceManager.AppConfigService.AppLang;
            // Only the language is restored, and only if it differs; other settings changed
            // through the DataContext are not reverted here.
            if (!string.Equals(_oldLang, newLang))
            {
                EditorServiceManager.AppConfigService.AppLang = _oldLang;
            }
            Close();
        }
    }
}
