/*
 * Asks a running update service whether this program has an update and, on a positive answer,
 * shows a caller-supplied window as a dialog over the main window. The connection is opened on a
 * pool thread. The answer handler runs on the connection's read thread and passes the window to
 * its Dispatcher. The connection object stays in a static field until Dispose closes it.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using Sytazo.IO.Log;
using Velsatec.Application.Service.Common;

namespace EasiSign.Business.CheckUpdate
{
    /// <summary>
    /// 启动时向更新服务检查更新
    /// </summary>
    public static class CheckUpdate
    {
        private static SendMessageToService _sendMessageToService;

        /// <summary>
        /// 更新服务运行时询问是否有更新；有更新时在主窗口上显示给定的更新窗口
        /// </summary>
        public static void Update(Window updateWindow)
        {
            // Without the service process there is nothing to answer, so no connection is
            // attempted.
            if (!Process.GetProcessesByName(SupportSoftware.VelsatecService).Any())
            {
                return;
            }
            var dispatcher = updateWindow.Dispatcher;
            var shown = false;
            // Creating the connection and sending run off the caller's thread; errors there are
            // only logged.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    _sendMessageToService = new SendMessageToService("EasiSign");
                    _sendMessageToService.MessageReceived += msg =>
                    {
                        try
                        {
                            var message = msg.ToObject<ComMessage>();
                            // Ignores answers for another program, another message type or a
                            // non-updatable result; a missing EventArgs throws and is logged
                            // below.
                            if (message.AppName != "EasiSign" || message.MessageType != MessageType.SoftwareCheckUpdate ||
                                message.EventArgs.Result != UpdateResult.Updatable || shown)
                            {
                                return;
                            }
                            // Set before queuing the dialog so later matching answers do not open
                            // it again.
                            shown = true;
                            dispatcher.BeginInvoke(new Action(() =>
                            {
                                updateWindow.Owner = Application.Current.MainWindow;
                                updateWindow.ShowDialog();
                            }));
                        }
                        catch (Exception e)
                        {
                            LogService.WriteError(e);
                        }
                    };
                    _sendMessageToService.Send(MessageType.SoftwareCheckUpdate);
                }
                catch (Exception e)
                {
                    LogService.WriteError(e);
                }
            });
        }

        /// <summary>
        /// 关闭与更新服务的连接
        /// </summary>
        public static void Dispose()
        {
            if (_sendMessageToService != null)
            {
                _sendMessageToService.Dispose();
                _sendMessageToService = null;
            }
        }
    }
}
