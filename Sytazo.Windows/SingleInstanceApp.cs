/*
 * Allows one running process per name: the first one owns a named mutex and waits on a named
 * auto-reset event, and a later process with that name signals the event and exits. A background
 * thread in the first process turns each signal into OtherInstanceStartedUp on the application's
 * dispatcher.
 */
using System;
using System.Threading;
using System.Windows;

namespace Sytazo.Windows
{
    /// <summary>
    /// 单实例应用程序：同名的程序只运行一个实例；再次启动时通知已运行的实例并退出。
    /// </summary>
    public class SingleInstanceApp : Application
    {
        private readonly Mutex _mutex;
        private readonly EventWaitHandle _startedUpEvent;

        /// <summary>
        /// 在另一个实例启动时于本实例的调度线程上发生。
        /// </summary>
        public event EventHandler<OtherInstanceStartedUpEventArgs> OtherInstanceStartedUp;

        /// <param name="name">实例的名称。</param>
        public SingleInstanceApp(string name)
        {
            // createdNew is false when another process already made this mutex, which marks this
            // process as a later instance.
            _mutex = new Mutex(true, name, out var createdNew);
            _startedUpEvent = new EventWaitHandle(false, EventResetMode.AutoReset, name + ".OtherInstanceStartedUp");
            if (!createdNew)
            {
                _startedUpEvent.Set();
                // Exits inside the constructor, before any window is shown or Run is called, so
                // the later instance does nothing but signal.
                Environment.Exit(0);
            }
            var thread = new Thread(() =>
            {
                while (_startedUpEvent.WaitOne())
                    Dispatcher.BeginInvoke(new Action(() => OtherInstanceStartedUp?.Invoke(this, new OtherInstanceStartedUpEventArgs())));
            }) { IsBackground = true };
            thread.Start();
        }
    }

    /// <summary>
    /// <see cref="SingleInstanceApp.OtherInstanceStartedUp"/> 事件的参数。
    /// </summary>
    public class OtherInstanceStartedUpEventArgs : EventArgs
    {
    }
}
