/*
 * Runs the editor as a single-instance WPF application. The constructor hooks startup and the
 * notice about another instance. Startup then drops the first merged resource dictionary, loads
 * the language, logs dispatcher exceptions and schedules an update check. Cleanup handlers are
 * attached only at the end of startup, and both exit and session ending blank the stored password
 * setting and empty the app-data temp folder tree.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Sytazo.EasiSign.Editor.Views;
using System.Windows.Threading;
using Sytazo.EasiSign.Utils;
using Sytazo.IO.Configuration;
using Sytazo.IO.Log;
using Sytazo.Windows;
using EasiSign.Business.CheckUpdate;
using LogService = Sytazo.IO.Log.LogService;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    ///     App.xaml 的交互逻辑
    /// </summary>
    public partial class App : SingleInstanceApp
    {
        #region Constructor

        /// <summary>
        ///     App构造函数
        /// </summary>
        public App()
            : base("EasiSign.Editor 3.0")
        {
            Startup += OnStartup;
            OtherInstanceStartedUp += OnOtherInstanceStartedUp;
        }

        #endregion

        #region EventHandler

        /// <summary>
        ///     当其它实例启动时的事件处理。
        /// </summary>
        /// <param name="sender">事件的发送者。</param>
        /// <param name="otherInstanceStartedUpEventArgs">事件参数。</param>
        private void OnOtherInstanceStartedUp(object sender,
            OtherInstanceStartedUpEventArgs otherInstanceStartedUpEventArgs)
        {
            // Runs in this instance when another one is reported, and the text comes from Lang,
            // whose language is set up in OnStartup.
            MessageBox.Show(Lang.Get("EasiSign.Editor.SoftwareIsRun"));
        }

        /// <summary>
        ///     当启动时的事件处理。
        /// </summary>
        /// <param name="sender">启动的发送者。</param>
        /// <param name="startupEventArgs">启动事件参数。</param>
        private void OnStartup(object sender,
            StartupEventArgs startupEventArgs)
        {
            #region 初始化配置

            // Removes the design-time dictionary that App.xaml merges first.
            Resources.MergedDictionaries.RemoveAt(0);

            #endregion

            // Set early so that later Lang lookups, such as the other-instance message, use the
            // configured language.
            EditorServiceManager.AppConfigService.InitializeLanguage();

            #region 兜底异常处理

            // The handler only logs and leaves Handled false, so WPF still treats the exception as
            // unhandled after it is written.
            DispatcherUnhandledException += OnDispatcherUnhandledException;

            #endregion

            #region 启动程序更新后台任务

            // The check is passed to DispatcherTask with 1000d instead of being called here, and
            // UpdateWindow is only constructed when the lambda runs.
            DispatcherTask.Start(1000d,
                () => { CheckUpdate.Update(new UpdateWindow()); });

            #endregion

            #region 退出后清理

            // Hooked last, so cleanup is registered only once startup has got this far.
            Exit += OnExit;
            SessionEnding += OnSessionEnding;

            #endregion
        }

        /// <summary>
        ///     当结束时的事件处理。
        /// </summary>
        /// <param name="sender">会话的发送者。</param>
        /// <param name="sessionEndingCancelEventArgs">会话结束取消事件参数。</param>
        private void OnSessionEnding(object sender,
            SessionEndingCancelEventArgs sessionEndingCancelEventArgs)
        {
            // The password entry is overwritten with an empty string rather than removed, then the
            // temp tree is emptied.
            EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(
                EditorServiceManager.AppConfigService.PwdString,
                string.Empty);
            ClearDirFiles(EditorServiceManager.AppConfigService.AppDataTempFolderPath);
        }

        /// <summary>
        ///     当退出时的事件处理。
        /// </summary>
        /// <param name="sender">启动的发送者。</param>
        /// <param name="exitEventArgs">退出事件参数。</param>
        private void OnExit(object sender, ExitEventArgs exitEventArgs)
        {
            // Does the same work as OnSessionEnding, and if both run, the second pass only
            // rewrites the same empty value and finds no files left.
            EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(
                EditorServiceManager.AppConfigService.PwdString,
                string.Empty);
            ClearDirFiles(EditorServiceManager.AppConfigService.AppDataTempFolderPath);
        }

        /// <summary>
        ///     当调度器未处理异常出现时的事件处理。
        /// </summary>
        /// <param name="sender">异常的发送者。</param>
        /// <param name="dispatcherUnhandledExceptionEventArgs">调度器未处理异常事件参数。</param>
        private void OnDispatcherUnhandledException(object sender,
            DispatcherUnhandledExceptionEventArgs dispatcherUnhandledExceptionEventArgs)
        {
            LogService.WriteError(dispatcherUnhandledExceptionEventArgs.Exception);
        }

        #endregion

        /// <summary>
        ///     清空文件夹
        /// </summary>
        private void ClearDirFiles(string dir)
        {
            if (!Directory.Exists(dir))
            {
                return;
            }
            // Works depth first and removes no folders, so for temp\a\x.tmp and temp\y.tmp both
            // files are deleted but temp\a stays; a missing path returns early above.
            Directory.GetDirectories(dir).ForEach(ClearDirFiles);
            Directory.GetFiles(dir).ToList().ForEach(File.Delete);
        }
    }
}
