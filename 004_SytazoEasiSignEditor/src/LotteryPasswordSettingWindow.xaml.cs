/*
 * Shows a dialog where the user enters a six-digit numeric password twice, then stores it
 * encrypted in the app configuration. On load it builds the explanatory tip as a FlowDocument. The
 * key handlers filter what reaches the two PasswordBoxes, and the OK button is enabled only while
 * both hold six characters. On OK, a matching pair is encrypted with EncryptHelper.Key, and that
 * key and the ciphertext are written to EasiSignConfigurator. The caller is then notified through
 * PasswordSettingResult, with true on success or false on cancel.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Sytazo.EasiSign.Utils;
using Sytazo.IO.Configuration;
using Sytazo.Windows;
using Image = System.Windows.Controls.Image;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 抽奖密码设置页面
    /// </summary>
    public partial class LotteryPasswordSettingWindow
    {
        /// <summary>
        /// 密码设置结果
        /// </summary>
        public Action<bool> PasswordSettingResult;

        public LotteryPasswordSettingWindow()
        {
            InitializeComponent();
            Password.Focus();
            // The tip document is built on Loaded, not in the constructor, so the RichTextBox
            // content is created once the window is loaded.
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            //加密功能说明
            var p = new Paragraph();

            // The paragraph runs text, then a 10x10 settings icon inline, then text, so the icon
            // appears in the middle of the sentence formed by the two localized tips.
            p.Inlines.Add(new Run(Lang.Get("EasiSign.Editor.LotterySettingTips1")));
            p.Inlines.Add(new InlineUIContainer
            {
                Child =
                    new Image
                    {
                        Source = new BitmapImage(
                            new Uri(
                                "pack://application:,,,/EasiSign.Editor;component/Resources/Editor/icon_setting_thumb.png",
                                UriKind.RelativeOrAbsolute)),
                        Stretch = Stretch.Fill,
                        Width = 10,
                        Height = 10
                    }
            });
            p.Inlines.Add(new Run(Lang.Get("EasiSign.Editor.LotterySettingTips2")));
            var flowDocument = new FlowDocument();
            flowDocument.Blocks.Add(p);
            TextContentRichTextBox.Document = flowDocument;
        }

        private void OkImageButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Password_OnPasswordChanged enables this button on length alone, so the match is only
            // checked here; for example, 123456 against 123457 falls to the error branch.
            if (Password.Password.Length == 6 && Password.Password.Equals(ConfirmPassword.Password))
            {
                //密码加密  
                IntPtr passwordBstr = Marshal.SecureStringToBSTR(Password.SecurePassword);
                string encryptPassword;
                try
                {
                    // The plain text exists only as the managed string passed into EncryptString;
                    // the unmanaged BSTR copy is cleared in the finally block.
                    encryptPassword = EncryptHelper.EncryptString(
                            Marshal.PtrToStringBSTR(passwordBstr),
                            EncryptHelper.Key);
                }
                finally
                {
                    // ZeroFreeBSTR overwrites the buffer before freeing it, and it runs even if
                    // encryption throws.
                    Marshal.ZeroFreeBSTR(passwordBstr);
                }
                //写加密方式
                EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString("key",
                    EncryptHelper.Key);
                //写入加密后密码
                EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.PwdString, encryptPassword);
                //设置成功提示弹框
                EditorServiceManager.ShowTipsWindow(Lang.Get("EasiSign.Editor.PasswordSettingSuccess"));

                // The callback fires only after both config writes and the success tip, then the
                // window closes.
                if (PasswordSettingResult != null)
                {
                    PasswordSettingResult(true);
                }
                Close();
            }
            else
            {
                // The error stays visible until the next key press in either box, because both
                // preview handlers hide it.
                ErrorTipsLabel.Visibility = Visibility.Visible;
                ErrorBorder.Visibility = Visibility.Visible;
            }
        }

        private void CancelImageButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (PasswordSettingResult != null)
            {
                PasswordSettingResult(false);
            }
            Close();
        }

        /// <summary>
        /// 仅允许输入6为数字（小键盘输入数字）
        /// </summary>
        private void Password_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Top-row digits and numeric-pad digits are both accepted, while the editing keys
            // below are let through unfiltered.
            var isKeyBoardNumber = Key.D0 <= e.Key && e.Key <= Key.D9;
            var isNumericPad = Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9;
            var isKeyBoardUse = e.Key == Key.Delete || e.Key == Key.Insert || e.Key == Key.Back ||
                                e.Key == Key.Tab
                                || e.Key == Key.Left || e.Key == Key.Right;
            //隐藏提示
            ErrorTipsLabel.Visibility = Visibility.Hidden;
            ErrorBorder.Visibility = Visibility.Hidden;
            // Editing and navigation keys return before the modifier check, so combinations such
            // as Shift+Tab still reach the box.
            if (isKeyBoardUse)
            {
                return;
            }
            // Setting Handled stops the key before the PasswordBox sees it; the modifier test also
            // blocks Shift+digit and Ctrl combinations such as Ctrl+V.
            if ((!isNumericPad && !isKeyBoardNumber) || Keyboard.Modifiers != ModifierKeys.None)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 仅允许输入6为数字（小键盘输入数字）
        /// </summary>
        private void ConfirmPassword_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This applies the same filter as Password_OnPreviewKeyDown, except that the error is
            // hidden before the key is classified.
            ErrorTipsLabel.Visibility = Visibility.Hidden;
            ErrorBorder.Visibility = Visibility.Hidden;
            var isKeyBoardNumber = Key.D0 <= e.Key && e.Key <= Key.D9;
            var isNumericPad = Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9;

            var isKeyBoardUse = e.Key == Key.Delete || e.Key == Key.Insert || e.Key == Key.Back ||
                                e.Key == Key.Tab
                                || e.Key == Key.Left || e.Key == Key.Right;
            if (isKeyBoardUse)
            {
                return;
            }
            if ((!isNumericPad && !isKeyBoardNumber) || Keyboard.Modifiers != ModifierKeys.None)
            {
                e.Handled = true;
            }
        }


        private void Password_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // Both boxes are read here, so the result is the same whichever box raised the event;
            // it checks length only, not content.
            if (Password.Password.Length == 6 && ConfirmPassword.Password.Length == 6)
            {
                OkImageButton.IsEnabled = true;
            }
            else
            {
                OkImageButton.IsEnabled = false;
            }
        }

        private void Password_OnTouchDown(object sender, TouchEventArgs e)
        {
            EditorServiceManager.OpenKeyboard();
        }
    }
}
