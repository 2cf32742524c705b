/*
 * Drives an update dialog that works with a separate update service process. On load it checks
 * that the service process is running. It then creates a messaging client on a thread-pool thread
 * and sends a prepare request. Replies are parsed from JSON, and only those for "EasiSign" are
 * acted on. UI changes are sent to the dispatcher, which switches among four panels and their
 * buttons. Clicking update runs a timer-driven progress bar to 100, then sends the begin-update
 * message and sets _isUpdated, which Restart needs before it asks the service to exit.
 */
using System;
using System.Diagnostics;
using Sytazo.IO.Log;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Velsatec.Application.Service.Common;
using Velsatec.Application.Service.Common.UpdateInfo_;

namespace Sytazo.EasiSign.Editor.Views
{
    public partial class UpdateWindow
    {
        /// <summary>
        /// Static, so it is shared by every UpdateWindow instance. It is assigned only in the
        /// Loaded work item, and the Send calls in timer_Tick and Restart rely on that having run.
        /// </summary>
        private static SendMessageToService _sendMessageToService;
        /// <summary>
        /// Written on the thread that raises MessageReceived and read later inside the dispatcher
        /// callback.
        /// </summary>
        private PrepareUpdateInfo _prepareUpdateInfo;
        /// <summary>
        /// Becomes true only once the progress bar reaches 100 and BeginUpdate has been sent.
        /// </summary>
        private bool _isUpdated;

        public UpdateWindow()
        {
            InitializeComponent();
            Loaded += UpdateWindow_Loaded;
            Unloaded += UpdateWindow_Unloaded;
        }

        private bool IsUpdateServiceRunning
        {
            get
            {
                // Looks up both the bare name and the name with ".exe". The result is true if
                // either lookup finds at least one process.
                return Process.GetProcessesByName(SupportSoftware.VelsatecService).Any() ||
                       Process.GetProcessesByName(SupportSoftware.VelsatecService + ".exe").Any();
            }
        }

        void UpdateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // With no service process there is nothing to talk to, so it only shows the
            // restart-the-computer message and returns. No panel switch happens here.
            if (!IsUpdateServiceRunning)
            {
                ErrorTextBlock.Text = "更新服务器连接失败，请重新启动电脑后，再进行更新！";
                return;
            }

            // 检测更新服务，连接更新服务进行检测准备工作
            ThreadPool.QueueUserWorkItem((obj) =>
                {
                    // Runs off the UI thread so Loaded returns at once. The handler is attached
                    // before Send, so a reply to the prepare request has a subscriber.
                    _sendMessageToService = new SendMessageToService("EasiSign");
                    _sendMessageToService.MessageReceived += _sendMessageToService_MessageReceived;
                    _sendMessageToService.Send(MessageType.PrepareUpdate);
                });
        }

        /// <summary>
        /// May run on a non-UI thread, so every UI change below goes through
        /// Application.Current.Dispatcher.BeginInvoke.
        /// </summary>
        private void _sendMessageToService_MessageReceived(string msg)
        {
            try
            {
                var message = JsonResolver.ToObject<ComMessage>(msg);
                // Replies addressed to any other application name are ignored.
                if (message.AppName != "EasiSign")
                {
                    return;
                }

                // Result values not listed here leave the UI unchanged.
                switch (message.EventArgs.Result)
                {
                    case UpdateResult.Updatable:
                        // The preparation details travel as JSON inside the EventArgs.Exception
                        // field and are deserialized a second time.
                        _prepareUpdateInfo =
                            JsonResolver.ToObject<PrepareUpdateInfo>(message.EventArgs.Exception);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // The first panel, with Update and Cancel, appears only when
                                // preparation is reported complete. Otherwise nothing changes.
                                if (_prepareUpdateInfo.IsPreparationCompleted)
                                {
                                    ShowFirstPanel();
                                }
                            }));
                        break;
                    case UpdateResult.NetworkUnavailable:
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ErrorTextBlock.Text = "当前网络已断开，更新失败！";
                                ShowErrorPanel();
                            }));
                        break;
                    case UpdateResult.NetworkError:
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ErrorTextBlock.Text = "更新过程中网络出现异常情况，更新失败！";
                                ShowErrorPanel();
                            }));
                        break;
                    case UpdateResult.DownloaderComplete:
                        // DownloaderComplete goes straight to the third panel, with Restart
                        // visible.
                        Application.Current.Dispatcher.BeginInvoke(new Action(ShowThirdPanel));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure while parsing or dispatching shows a generic error panel, and the
                // full exception text is written to the log.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ErrorTextBlock.Text = "更新过程中出现异常情况，未能完成更新！";
                                ShowErrorPanel();
                            }));
                LogService.WriteError(ex.ToString());
            }
        }

        void UpdateWindow_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 准备检测完成，开始进行更新
        /// </summary>
        void Update_Begin(object sender, RoutedEventArgs e)
        {
            // Shows the progress panel, then ticks every 20 ms, adding 1 to the bar per tick.
            // Starting from 0, that is 100 ticks, about two seconds, before the update is started.
            ShowSecondPanel();
            DispatcherTimer timer = new DispatcherTimer {Interval = new TimeSpan(0, 0, 0, 0, 20)};
            timer.Tick += timer_Tick;
            timer.Start();
        }

        /// <summary>
        /// Each Show method makes exactly one of the four panels visible and sets the buttons to
        /// match: this one shows Update and Cancel.
        /// </summary>
        private void ShowFirstPanel()
        {
            FirstPanel.Visibility = Visibility.Visible;
            SecondPanel.Visibility = Visibility.Hidden;
            ThirdPanel.Visibility = Visibility.Hidden;
            ErrorPanel.Visibility = Visibility.Hidden;

            UpdateButton.Visibility = Visibility.Visible;
            CancelButton.Visibility = Visibility.Visible;
            RestartButton.Visibility = Visibility.Hidden;
            OkButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The progress panel shows only Restart, which does nothing until _isUpdated is set.
        /// </summary>
        private void ShowSecondPanel()
        {
            FirstPanel.Visibility = Visibility.Hidden;
            SecondPanel.Visibility = Visibility.Visible;
            ThirdPanel.Visibility = Visibility.Hidden;
            ErrorPanel.Visibility = Visibility.Hidden;

            UpdateButton.Visibility = Visibility.Hidden;
            CancelButton.Visibility = Visibility.Hidden;
            RestartButton.Visibility = Visibility.Visible;
            OkButton.Visibility = Visibility.Hidden;
        }

        private void ShowThirdPanel()
        {
            FirstPanel.Visibility = Visibility.Hidden;
            SecondPanel.Visibility = Visibility.Hidden;
            ThirdPanel.Visibility = Visibility.Visible;
            ErrorPanel.Visibility = Visibility.Hidden;

            UpdateButton.Visibility = Visibility.Hidden;
            CancelButton.Visibility = Visibility.Hidden;
            RestartButton.Visibility = Visibility.Visible;
            OkButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The error panel shows only Ok, which closes the window.
        /// </summary>
        private void ShowErrorPanel()
        {
            FirstPanel.Visibility = Visibility.Hidden;
            SecondPanel.Visibility = Visibility.Hidden;
            ThirdPanel.Visibility = Visibility.Hidden;
            ErrorPanel.Visibility = Visibility.Visible;

            UpdateButton.Visibility = Visibility.Hidden;
            CancelButton.Visibility = Visibility.Hidden;
            RestartButton.Visibility = Visibility.Hidden;
            OkButton.Visibility = Visibility.Visible;
        }

        void timer_Tick(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
                                                       {
                                                           UpdateProgressBar.Value++;
                                                           // Runs once when the bar reaches 100. It sends
                                                           // BeginUpdate through the static client, swaps the
                                                           // panels directly and marks the update as begun.
                                                           if (UpdateProgressBar.Value >= 100)
                                                           {
                                                               _sendMessageToService.Send(MessageType.BeginUpdate);
                                                               SecondPanel.Visibility = Visibility.Hidden;
                                                               ThirdPanel.Visibility = Visibility.Visible;
                                                               _isUpdated = true;

                                                               // Replaces the Restart button's three images with
                                                               // the ok images from the EasiSign.Editor resources.
                                                               RestartButton.Source = new BitmapImage(new Uri("pack://application:,,,/EasiSign.Editor;component/Resources/Editor/btn_ok.png"));
                                                               RestartButton.OverSource = new BitmapImage(new Uri("pack://application:,,,/EasiSign.Editor;component/Resources/Editor/btn_ok_hover.png"));
                                                               RestartButton.PressedSource = new BitmapImage(new Uri("pack://application:,,,/EasiSign.Editor;component/Resources/Editor/btn_ok_clicked.png"));

                                                               ((DispatcherTimer)sender).Stop();
                                                           }
                                                       }));
        }

        /// <summary>
        /// 点击取消
        /// </summary>
        void Cancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 点击重启
        /// </summary>
        void Restart(object sender, RoutedEventArgs e)
        {
            // Before the update has been started, clicks on Restart are ignored.
            if (!_isUpdated)
            {
                return;
            }

            // Asks the service for ExitProcessCount through the shared client, then closes the
            // window.
            _sendMessageToService.Send(MessageType.ExitProcessCount);
            this.Close();
        }

        void Ok(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
