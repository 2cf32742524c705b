/*
 * Logs unhandled exceptions of the current application domain as fatal while the extension is
 * attached to the App. Detach removes the same static handler.
 */
using System;
using System.ServiceModel;
using Sytazo.IO.Log;

namespace EasiSign.Shell
{
    /// <summary>
    /// 调试扩展：加入 App 时记录应用程序域中未处理的异常
    /// </summary>
    public class DebugExtension : IExtension<App>
    {
        public void Attach(App owner)
        {
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        }

        public void Detach(App owner)
        {
            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The "as" cast passes null when the thrown object is not an Exception.
            LogService.WriteFatal(e.ExceptionObject as Exception);
        }
    }
}
