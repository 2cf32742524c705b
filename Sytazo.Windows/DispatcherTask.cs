/*
 * Runs an action once, after a delay, on the dispatcher of the thread that calls Start, using a
 * DispatcherTimer that stops itself.
 */
using System;
using System.Windows.Threading;

namespace Sytazo.Windows
{
    /// <summary>
    /// 延时任务。
    /// </summary>
    public static class DispatcherTask
    {
        /// <summary>
        /// 在延时之后于调用线程的调度器上执行一次操作。
        /// </summary>
        public static void Start(double milliseconds, Action action)
        {
            var timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher.CurrentDispatcher)
            {
                Interval = TimeSpan.FromMilliseconds(milliseconds)
            };
            timer.Tick += (sender, e) =>
            {
                // Stopping before the action keeps it to one run, even if the action throws or
                // outlasts the interval.
                timer.Stop();
                action();
            };
            timer.Start();
        }
    }
}
