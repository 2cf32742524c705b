/*
 * Static holder of the one configuration service and image store shared by the editor and the
 * sign-in program, plus two small UI helpers.
 */
using System.Diagnostics;
using System.Windows;
using Sytazo.EasiSign.Utils.Storage;
using Sytazo.Windows;

namespace Sytazo.EasiSign.Utils
{
    /// <summary>
    /// 编辑器与签到程序共用的服务
    /// </summary>
    public static class EditorServiceManager
    {
        /// <summary>
        /// 配置服务
        /// </summary>
        public static AppConfigService AppConfigService { get; } = new AppConfigService();

        /// <summary>
        /// 图片存储
        /// </summary>
        public static EditorStorage EditorStorage { get; } = new EditorStorage();

        /// <summary>
        /// 在主窗口上显示提示，约两秒后自行关闭
        /// </summary>
        public static void ShowTipsWindow(string text)
        {
            // This creates a WPF window and reads the main window, so it must run on the UI
            // thread.
            var tipsWindow = new TipsWindow(text) { Owner = Application.Current.MainWindow };
            tipsWindow.Show();
            DispatcherTask.Start(2000d, tipsWindow.Close);
        }

        /// <summary>
        /// 打开系统屏幕键盘
        /// </summary>
        public static void OpenKeyboard()
        {
            // The system resolves the name from its search path; Process.Start throws if the
            // program cannot be started.
            Process.Start("osk.exe");
        }
    }
}
