/*
 * Event data passed between AuthorizationService and the client's On* hooks. The "-ing" arguments
 * let a hook steer the operation: Cancel stops it, setting SerialCode lets the service activate
 * synchronously, and ActivateAsync or DeactivateAsync hands the work to the service's background
 * path through a delegate captured at construction. The "-ed" arguments carry the outcome back as
 * a result category, the exception and the library error code. ActivationVerifyArgs only records
 * whether a hook asked for activation.
 */
using System;

namespace Sytazo.Platform
{
    /// <summary>
    /// 描述授权事件数据的类。
    /// </summary>
    public abstract class AuthorizationArgs
    {
    }

    #region Activating/Activated/Deactivating/Deactivated

    /// <summary>
    /// 表示激活对象事件的事件数据。
    /// </summary>
    public class ActivatingArgs : AuthorizationArgs
    {
        /// <summary>
        /// Supplied by AuthorizationService. ActivateAsync invokes it, which starts the background
        /// registration with this object's current SerialCode and callback.
        /// </summary>
        private readonly Action<ActivatingArgs> _activateAsyncCalled;
        /// <summary>
        /// Read by the service after OnActivating returns; a cancelled or asynchronous request
        /// makes the service skip the synchronous path.
        /// </summary>
        internal bool IsCanceled { get; private set; }
        internal bool IsAsync { get; private set; }

        internal ActivatingArgs(Action<ActivatingArgs> activateAsyncCalled)
        {
            _activateAsyncCalled = activateAsyncCalled;
        }

        /// <summary>
        /// 取消本次激活。
        /// </summary>
        public void Cancel()
        {
            // Only effective if called before OnActivating returns, since the service checks the
            // flag right after the hook.
            IsCanceled = true;
        }

        /// <summary>
        /// 激活的序列号。
        /// </summary>
        public string SerialCode { get; set; }

        /// <summary>
        /// 异步请求结束后用于返回调用结果的回调。
        /// </summary>
        public Action<ActivatedArgs> ActivateAsyncCallback { get; set; }

        /// <summary>
        /// 请求异步进行激活作业。
        /// </summary>
        /// <remarks>
        /// 当调用此方法时，<seealso cref="ActivateAsyncCallback"/> 回调不会为空。
        /// </remarks>
        public void ActivateAsync()
        {
            // Set before invoking the delegate so that, once the hook returns, the service knows
            // the work was already handed off and does not also run it synchronously.
            IsAsync = true;
            // With a null delegate this only sets the flag. With the service's delegate,
            // SerialCode and ActivateAsyncCallback are read now, so both must be set before the
            // call.
            _activateAsyncCalled?.Invoke(this);
        }
    }

    /// <summary>
    /// 表示激活对象后事件的事件数据。
    /// </summary>
    public class ActivatedArgs : AuthorizationArgs
    {
        /// <summary>
        /// 获取激活的结果的错误码。
        /// </summary>
        public string ErrorCode { get; internal set; }

        /// <summary>
        /// 获取与激活有关的异常。
        /// </summary>
        /// <value>
        /// 如果有异常与激活有关则为非 <c>null</c>；否则为 <c>null</c>。
        /// </value>
        public Exception Exception { get; internal set; }

        /// <summary>
        /// 获取激活的结果。
        /// </summary>
        /// <value>
        /// 激活的结果。
        /// </value>
        public ActivationResult Result { get; internal set; }
    }

    /// <summary>
    /// 表示取消激活事件的事件数据。
    /// </summary>
    public class DeactivatingArgs : AuthorizationArgs
    {
        /// <summary>
        /// Same handoff as in ActivatingArgs, but it starts the background deactivation task.
        /// </summary>
        private readonly Action<DeactivatingArgs> _deactivateAsyncCalled;

        /// <summary>
        /// 获取当前的授权方式是否支持取消激活。
        /// </summary>
        public bool IsDeactivationSupported { get; internal set; }

        /// <summary>
        /// Checked by the service only after it has confirmed that deactivation is supported.
        /// </summary>
        internal bool IsCanceled { get; private set; }
        internal bool IsAsync { get; private set; }

        internal DeactivatingArgs(Action<DeactivatingArgs> deactivateAsyncCalled)
        {
            _deactivateAsyncCalled = deactivateAsyncCalled;
        }

        /// <summary>
        /// 取消本次取消激活操作。
        /// </summary>
        public void Cancel()
        {
            // Only effective before OnDeactivating returns.
            IsCanceled = true;
        }

        /// <summary>
        /// 获取异步请求结束后用于返回调用结果的回调。
        /// </summary>
        public Action<DeactivatedArgs> DeactivateAsyncCallback { get; set; }

        /// <summary>
        /// 请求进行异步的取消激活操作。
        /// </summary>
        public void DeactivateAsync()
        {
            // DeactivateAsyncCallback is read at this call, so set it first; the service later
            // invokes it on the task's thread, not on the UI thread.
            IsAsync = true;
            _deactivateAsyncCalled?.Invoke(this);
        }
    }

    /// <summary>
    /// 表示取消激活后事件的事件数据。
    /// </summary>
    public class DeactivatedArgs : AuthorizationArgs
    {
        /// <summary>
        /// 获取取消激活操作的错误码。
        /// </summary>
        public string ErrorCode { get; internal set; }

        /// <summary>
        /// 获取取消激活操作中引发的异常。
        /// </summary>
        /// <value>
        /// 如果取消激活操作产生异常则为非 <c>null</c>；否则为 <c>null</c>。
        /// </value>
        public Exception Exception { get; internal set; }

        /// <summary>
        /// 获取取消激活操作中的序列号。
        /// </summary>
        public string SerialCode { get; internal set; }

        /// <summary>
        /// 获取取消激活操作的结果。
        /// </summary>
        public ActivationResult Result { get; internal set; }
    }

    #endregion

    #region Function verify

    /// <summary>
    /// 表示功能验证事件的事件数据。
    /// </summary>
    public class ActivationVerifyArgs : AuthorizationArgs
    {
        /// <summary>
        /// Set only through Activate. VerifyAuthorization reads it after OnFunctionVerified to
        /// decide whether to run the activation flow.
        /// </summary>
        internal bool IsActivationRequired { get; private set; }

        /// <summary>
        /// 指示在验证授权后当前客户端产品需要进行激活。
        /// </summary>
        public void Activate()
        {
            IsActivationRequired = true;
        }
    }

    #endregion

    /// <summary>
    /// 表示激活的状态已改变事件的事件数据。
    /// </summary>
    public class ActivationStateChangedArgs : AuthorizationArgs
    {
        /// <summary>
        /// Holds the flags as they were when the event was raised; neither can change afterwards.
        /// </summary>
        internal ActivationStateChangedArgs(bool isActivated, bool isPermanent)
        {
            IsActivated = isActivated;
            IsPermanent = isPermanent;
        }

        /// <summary>
        /// 获取当前是否已激活目标对象。
        /// </summary>
        /// <value>
        /// 如果当前已激活目标对象为 <c>True</c>；否则为 <c>False</c>。
        /// </value>
        public bool IsActivated { get; private set; }

        /// <summary>
        /// 获取当前的激活状态是否为永久的。
        /// </summary>
        /// <value>
        /// 如果当前的激活状态是永久的为 <c>True</c>；否则为 <c>False</c>。
        /// </value>
        public bool IsPermanent { get; private set; }
    }
}
