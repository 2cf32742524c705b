/*
 * Drives a test window that talks to a background service over a socket client. The send and
 * update buttons each build a new client, connect and start it, subscribe to incoming messages,
 * send a software-check-update request as JSON, then dispose the client. Incoming text is parsed
 * back into a ComMessage, and progress results are pushed to the progress bar and text block on
 * the UI dispatcher. The connect button runs the service update procedure directly. When the
 * pipe-test flag is set, batch scripts run when the window loads and closes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Velsatec.Application.Service.Common;
using Velsatec.Application.Service.Common.Communication_.Socket_;

namespace EasiNote.Service.UI
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shared by both send handlers. Each click replaces it with a fresh client, so the
        /// instance created in the constructor is only used until the first click.
        /// </summary>
        private Velsatec.Application.Service.Common.Communication_.Socket_.Client _tcpClient;

        /// <summary>
        /// Fixed at false, so the load and close script hooks below are wired up only when this
        /// value is changed.
        /// </summary>
        private bool isPipeTest = false;

        public MainWindow()
        {
            InitializeComponent();
            _tcpClient = new Velsatec.Application.Service.Common.Communication_.Socket_.Client();
            if (isPipeTest)
            {
                Loaded += (s, e) =>
                {
                    // The script path is built from the application's base directory, so it is
                    // found next to the executable whatever the working directory is.
                    var filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Install.bat");
                    var process = new Process
                    {
                        StartInfo =
                        {
                            UseShellExecute = false,
                            FileName = filename,
                            CreateNoWindow = true
                        }
                    };
                    process.Start();
                };

                Closing += (s, e) =>
                {
                    var filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Uninstall.bat");
                    var process = new Process
                    {
                        StartInfo =
                        {
                            UseShellExecute = false,
                            FileName = filename,
                            CreateNoWindow = true
                        }
                    };
                    process.Start();
                    // Waiting here keeps the window from finishing its close until the uninstall
                    // script exits. The install script started on load is not awaited.
                    process.WaitForExit();
                };
            }
        }

        private void ConnectButton_OnClick(object sender, RoutedEventArgs e)
        {
            VelsatecServiceUpdateProcedure.Update();
        }

        private void SendButton_OnClick(object sender, RoutedEventArgs e)
        {
            _tcpClient = new Velsatec.Application.Service.Common.Communication_.Socket_.Client();

            _tcpClient.ConnectServer();
            _tcpClient.Start();
            _tcpClient.MessageReceived += PipeServer_MessageReceived;
            ComMessage message = new ComMessage
            {
                AppName = SupportSoftware.VelsatecService,
                MessageType = MessageType.SoftwareCheckUpdate
            };
            _tcpClient?.SendMessage(message.ToJsonString());
            _tcpClient.Dispose();
        }

        private void PipeServer_MessageReceived(string msg)
        {
            try
            {
                // A parse failure, or a null EventArgs further down, throws into the empty catch,
                // so such messages are silently ignored.
                var message = msg.ToObject<ComMessage>();
                // Replies for any other application name are dropped before their result is read.
                if (message.AppName != "Lychee")
                    return;

                if (message.EventArgs.Result == UpdateResult.Progress)
                {
                    // Updates are marshalled through the dispatcher because this handler may run
                    // off the UI thread. Progress is a fraction, so 0.42 shows as 42 on the bar
                    // and as "42" in the text.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MyProgressBar.Value = message.EventArgs.Progress * 100d;
                    }));
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MyTextBlock.Text = (message.EventArgs.Progress * 100d).ToString();
                    }));
                }
            }
            catch (Exception exception)
            {
            }
        }

        private void UpdateService_OnClick(object sender, RoutedEventArgs e)
        {
            _tcpClient = new Velsatec.Application.Service.Common.Communication_.Socket_.Client();

            _tcpClient.ConnectServer();
            _tcpClient.Start();
            _tcpClient.MessageReceived += PipeServer_MessageReceived;
            ComMessage message = new ComMessage
            {
                AppName = SupportSoftware.VelsatecService,
                MessageType = MessageType.SoftwareCheckUpdate
            };
            _tcpClient?.SendMessage(message.ToJsonString());
            _tcpClient.Dispose();
        }
    }
}
