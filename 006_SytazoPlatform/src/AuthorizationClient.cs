/*
 * Base class for a product-specific authorization client. A subclass supplies the SWAuthClientBase
 * parameters and overrides the On* hooks that AuthorizationService calls during activation,
 * deactivation and feature checks. The client object is created once, on first use, and cached;
 * AuthorizationService attaches its hardware-binding handler to it. State-change notifications are
 * routed to the application's dispatcher. By default the activating hook starts an asynchronous
 * activation and posts its result back to the thread that ran the hook.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using SWCoreSharp.SWAuthorization.SWAuthClients;

namespace Sytazo.Platform
{
    /// <summary>
    /// 表示对授权服务进行封装的类。
    /// </summary>
    public abstract class AuthorizationClient
    {
        /// <summary>
        /// 当前客户端产品所使用的授权参数。
        /// </summary>
        private SWAuthClientBase _clientInfo;

        /// <summary>
        /// Called once, on the first access to ClientInfo; the returned object is kept for the life
        /// of this client.
        /// </summary>
        protected internal abstract SWAuthClientBase CreateClientInfo();

        /// <summary>
        /// 对象的授权信息。
        /// </summary>
        internal SWAuthClientBase ClientInfo => _clientInfo ?? (_clientInfo = CreateClientInfo());

        /// <summary>
        /// 获取在 Debug 模式（即处于调试状态）下是否按照激活状态处理。默认为 <c>False</c>。
        /// </summary>
        /// <value>
        ///   <c>true</c> 是；否则为 <c>false</c>。
        /// </value>
        public virtual bool IsActivatedInDebug => false;

        /// <summary>
        /// 获取是否需要 OEM 硬件绑定改版。默认为 <c>True</c>。
        /// </summary>
        /// <value>
        ///   <c>true</c> 是；否则为 <c>false</c>。。
        /// </value>
        public virtual bool IsOemVerifyRequired => true;

        #region Activating/Activated/Deactivating/Deactivated

        /// <summary>
        /// 在当前的客户端产品正在激活时发生。
        /// </summary>
        /// <param name="e">The <see cref="ActivatingArgs" /> instance containing the event data.</param>
        /// <remarks>将一直在 UI 线程上工作。</remarks>
        protected internal virtual void OnActivating(ActivatingArgs e)
        {
            // The dispatcher is captured here because the callback runs on a worker task; posting
            // through it brings OnActivated back to the thread that called OnActivating. The
            // callback must be assigned before ActivateAsync, because the service reads
            // ActivateAsyncCallback at the moment ActivateAsync is called.
            var dispatcher = Dispatcher.CurrentDispatcher;
            e.ActivateAsyncCallback = args =>
                dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => OnActivated(args)));
            e.ActivateAsync();
        }

        /// <summary>
        /// 在当前的客户端产品已激活时发生。
        /// </summary>
        /// <param name="e">The <see cref="ActivatedArgs" /> instance containing the event data.</param>
        /// <remarks>将一直在 UI 线程上工作。</remarks>
        protected internal virtual void OnActivated(ActivatedArgs e)
        {
        }

        /// <summary>
        /// Called when [deactivating].
        /// </summary>
        /// <param name="e">The <see cref="DeactivatingArgs" /> instance containing the event data.</param>
        /// <remarks>将一直在 UI 线程上工作。</remarks>
        protected internal virtual void OnDeactivating(DeactivatingArgs e)
        {
        }

        /// <summary>
        /// Called when [deactivated].
        /// </summary>
        /// <param name="e">The <see cref="DeactivatedArgs" /> instance containing the event data.</param>
        /// <remarks>将一直在 UI 线程上工作。</remarks>
        protected internal virtual void OnDeactivated(DeactivatedArgs e)
        {
        }

        /// <summary>
        /// Called when [function verified].
        /// </summary>
        /// <param name="e">The <see cref="ActivationVerifyArgs"/> instance containing the event data.</param>
        /// <remarks>将一直在 UI 线程上工作。</remarks>
        protected internal virtual void OnFunctionVerified(ActivationVerifyArgs e)
        {
        }

        /// <summary>
        /// 在激活的状态已改变后引发。
        /// </summary>
        /// <param name="e">包含事件数据的 <see cref="ActivationStateChangedArgs" />。</param>
        /// <remarks>将一直在 UI 线程上工作。</remarks>
        protected virtual void OnActivationStateChanged(ActivationStateChangedArgs e)
        {
        }

        internal void RaiseActivationStateChanged(ActivationStateChangedArgs e)
        {
            // This can be reached from a worker task after a background activation or
            // deactivation, so the hook is marshalled to the UI thread.
            DispatcherCall(() => OnActivationStateChanged(e));
        }

        #endregion

        /// <summary>
        /// 处理 <see cref="AuthorizationClient"/> 的事件。
        /// </summary>
        /// <param name="action">要处理的事件。</param>
        private static void DispatcherCall(Action action)
        {
            // Runs inline when already on the application's dispatcher thread. Otherwise it queues
            // at Background priority and returns without waiting, so the hook runs after the
            // caller has moved on. Application.Current must exist, or the Dispatcher access
            // throws.
            if (Dispatcher.CurrentDispatcher == Application.Current.Dispatcher)
                action.Invoke();
            else
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, action);
        }
    }
}
