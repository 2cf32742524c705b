/*
 * Process-wide activation service. Once CurrentClient is set, it keeps a single shared
 * ActivationState that UI bindings observe and updates it from the client's SWAuthClientBase.
 * GetActivationState checks OEM hardware binding first and falls back to the offline licence only
 * if that fails; UpdateActivationState copies the result into State and notifies the client.
 * Activation and deactivation first ask the client's hook, then run registration inline or on a
 * Task, report the outcome through a callback and re-read the licence afterwards.
 * VerifyAuthorization gates paid features, and the trial helpers read the remaining days from
 * LicenseParam.
 */
using System;
using System.Threading.Tasks;
using Sytazo.IO.Log;
using SWCoreSharp.SWAuthorization.SWAuthClients;
using Sytazo.Windows.Annotations;

namespace Sytazo.Platform
{
    /// <summary>
    /// 表示激活服务。
    /// </summary>
    public static class AuthorizationService
    {
        /// <summary>
        /// Null until CurrentClient is assigned; every public operation reaches it through the
        /// throwing getter.
        /// </summary>
        [CanBeNull]
        private static AuthorizationClient _currentClientInfo;
        /// <summary>
        /// Cached from the first CurrentClient on first use; assigning CurrentClient again later
        /// does not replace it.
        /// </summary>
        private static SWAuthClientBase _currentSWAuthClient;

        /// <summary>
        /// 获取或设置对当前客户端进行授权的对象。
        /// </summary>
        /// <value>The current client.</value>
        [NotNull]
        public static AuthorizationClient CurrentClient
        {
            get
            {
                if (_currentClientInfo == null)
                    throw new InvalidOperationException("在使用注册服务之前，请先设置 CurrentClient 的值以提供必要的服务参数。");
                return _currentClientInfo;
            }
            set
            {
                // Assigning null throws on the next line. Reading ClientInfo creates the client's
                // SWAuthClientBase if needed and attaches the hardware-binding handler to it.
                _currentClientInfo = value;
                _currentClientInfo.ClientInfo.OnHardwareBindingSucceed = OnHardwareBindingSucceed;
            }
        }

        [NotNull]
        private static SWAuthClientBase AuthClient => _currentSWAuthClient ?? (_currentSWAuthClient = CurrentClient.ClientInfo);

        /// <summary>
        /// A single lazily created instance, also used as the source for ActivationBindingExtension
        /// bindings. Its setters raise PropertyChanged on the UI thread even when they are called
        /// from a worker task.
        /// </summary>
        private static ActivationState _state;

        /// <summary>
        /// 获取当前客户端的激活状态。
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public static ActivationState State => _state ?? (_state = new ActivationState());

        /// <summary>
        /// OEM硬件绑定成功的额外操作
        /// </summary>
        private static void OnHardwareBindingSucceed()
        {
            // Assigned as the client's OnHardwareBindingSucceed handler in the CurrentClient
            // setter. It writes the shared State directly rather than going through
            // UpdateActivationState, and reports the product to the client as activated and
            // permanent.
            State.IsActivated = true;
            State.IsOemActivated = true;
        
            State.IsActivated = true;
            State.IsTrial = false;  // 只有试用才传 isTrial = true
            CurrentClient.RaiseActivationStateChanged(new ActivationStateChangedArgs(true, true));
        }

        /// <summary>
        /// 获取当前客户端的激活状态。
        /// </summary>
        /// <param name="client">要检查激活状态的客户端。如果为 <c>null</c>，默认使用 CurrentClient 的值。</param>
        /// <returns>客户端的激活状态。</returns>
        public static ActivationState GetActivationState(AuthorizationClient client = null)
        {
            // Builds a new ActivationState and never touches the shared State; within this method,
            // only the OEM branch raises a state-change notification.
            client = client ?? CurrentClient;
            var clientInfo = client.ClientInfo;
            var status = new ActivationState();

            // Any exception from the binding check is logged and falls through to the licence
            // check, leaving IsOemActivated false.
            if (client.IsOemVerifyRequired)
            {
                try
                {
                    status.IsOemActivated = clientInfo.VerifyHardwareBinding();
                    if (status.IsOemActivated)
                    { 
                        // 如果在 Oem 绑定成功，直接判定为已激活，无需通过其他流程验证。
                        status.IsActivated = true;
                        status.IsPermanent = true;
                        status.IsTrial = false;

                        // When called through UpdateActivationState, this notification is followed
                        // by a second one from that method, so the client can see two events for
                        // one refresh.
                        client.RaiseActivationStateChanged(new ActivationStateChangedArgs(true, true));
                        return status;
                    }
                }
                catch(SWAuthException ex)
                { 
                    // 捕获刷新时的自定义异常未找到的授权文件。
                    LogService.WriteError("HardwareBinding Error", ex);
                }
                catch (Exception ex)
                {
                    LogService.WriteError("HardwareBinding Error", ex);
                }
            }

            #region 验证授权

            //=================================
            //  验证授权
            //=================================
            try
            {
                // Any exception from here to the end of the try block lands in the catch below,
                // which clears all three flags.
                clientInfo.VerifyRegisterOffline();

                status.IsPermanent = clientInfo.LicenseType == SWAuthLicenseType.Forever;
                status.IsTrial = clientInfo.IsTrial;

                // Decision table: a Forever licence means activated; a trial means activated only
                // while LicenseParam is above zero (3 gives true, 0 gives false); any other
                // licence means not activated.
                if (status.IsPermanent)
                {
                    status.IsActivated = true;
                }
                else if (status.IsTrial)
                {
                    status.IsActivated = clientInfo.LicenseParam > 0;
                }
                else
                {
                    status.IsActivated = false;
                }
            }
            catch (Exception)
            {
                // 捕获刷新时的自定义异常
                // 没找到授权文件
                // 解密过程中出现异常
                // 授权文件中的序列号无效
                // 授权文件中的序列号与本机硬件绑定信息不匹配
                // 授权文件中的序列号已经失效
                // 读取授权文件时未指定激活码
                status.IsPermanent = false;
                status.IsTrial = false;
                status.IsActivated = false;
            }

            #endregion

            return status;
        }

        /// <summary>
        /// 更新当前客户端的激活状态。
        /// </summary>
        public static void UpdateActivationState()
        {
            // All four flags on the shared State are replaced. Each setter notifies only if its
            // value actually changed, and the client then receives one state-change event with the
            // new values.
            var state = GetActivationState();
            State.IsActivated = state.IsActivated;
            State.IsOemActivated = state.IsOemActivated;
            State.IsPermanent = state.IsPermanent;
            State.IsTrial = state.IsTrial;
            CurrentClient.RaiseActivationStateChanged(
                new ActivationStateChangedArgs(State.IsActivated, State.IsPermanent));
        }

        /// <summary>
        /// 激活客户端产品。
        /// </summary>
        /// <param name="activateIfActivated">如果当前产品已被激活，是否允许继续激活产品。</param>
        public static void Activate(bool activateIfActivated = false)
        {
            // The activation flow is skipped when State is already permanent unless forced; a
            // trial or unactivated product always goes through it.
            if (activateIfActivated || !State.IsPermanent)
                ActivateInner();

            // && binds tighter than ||, so this reads "permanent, or trial with days left". It can
            // only set IsActivated to true. After an asynchronous activation the task has only
            // just started, and its own UpdateActivationState reports the final state later.
            if (State.IsPermanent || State.IsTrial && AuthClient.LicenseParam > 0)
            {
                State.IsActivated = true;
            }

            CurrentClient.RaiseActivationStateChanged(new ActivationStateChangedArgs(State.IsActivated,
                State.IsPermanent));
        }

        /// <summary>
        /// Order of checks after the hook returns: cancelled, handed off to async, or no serial
        /// code each stop here. Only a hook that sets SerialCode and does neither of the others
        /// gets a synchronous registration, with OnActivated called on the current thread.
        /// </summary>
        private static void ActivateInner()
        {
            //异步激活用的
            Action<ActivatingArgs> activateAsyncCalled = args => ActivateAsync(args.SerialCode, args.ActivateAsyncCallback);
            var activatingArgs = new ActivatingArgs(activateAsyncCalled);
            CurrentClient.OnActivating(activatingArgs);
            if (activatingArgs.IsCanceled)
                return;
            if (activatingArgs.IsAsync)
                return;
            // 使用者没有提供激活的序列号
            if (activatingArgs.SerialCode == null)
                return;
            ActivateSync(activatingArgs.SerialCode, args => CurrentClient.OnActivated(args));
        }

        /// <summary>
        /// Shared by the sync and async paths. On the async path everything here, including the
        /// State setters and the callback, runs on a worker thread.
        /// </summary>
        private static void ActivateSync(string serialCode, Action<ActivatedArgs> callback)
        {
            var activatedArgs = new ActivatedArgs();
            // Result categories: SWAuthException gives FailedByClient and SWAuthResponseException
            // gives FailedByServer, both with the library error code; any other exception gives
            // FailedByOtherReason with no error code.
            try
            {
                AuthClient.Register(serialCode);

                State.IsPermanent = SWAuthLicenseType.Forever == AuthClient.LicenseType;
                State.IsTrial = AuthClient.IsTrial;
                // These assignments are provisional. UpdateActivationState in the finally block
                // re-reads the licence, so the final State comes from the offline check.
                State.IsActivated = true;
                activatedArgs.Result = ActivationResult.Succeeded;
            }
            catch (SWAuthException ex)
            {
                State.IsActivated = false;
                activatedArgs.Result = ActivationResult.FailedByClient;
                activatedArgs.Exception = ex;
                activatedArgs.ErrorCode = ex.ErrorCode;
            }
            catch (SWAuthResponseException ex)
            {
                State.IsActivated = false;
                activatedArgs.Result = ActivationResult.FailedByServer;
                activatedArgs.Exception = ex;
                activatedArgs.ErrorCode = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                State.IsActivated = false;
                activatedArgs.Result = ActivationResult.FailedByOtherReason;
                activatedArgs.Exception = ex;
            }
            finally
            {
                // The callback runs before the refresh, so handlers see State as set in this
                // method rather than as re-read from the licence.
                callback.Invoke(activatedArgs);
                UpdateActivationState();
            }
        }

        /// <summary>
        /// 使用异步调用激活。
        /// </summary>
        /// <param name="serialCode">The serial code.</param>
        /// <param name="callback">The callback.</param>
        /// <remarks>
        /// UI 线程中调用，这是一个不会阻塞 UI 线程的函数，代码最后在 Task 中一个新的线程中执行，执行完成后调用 callback 进行回调；
        /// </remarks>
        private static void ActivateAsync(string serialCode, Action<ActivatedArgs> callback)
        {
            // The caller returns at once, and the outcome arrives only through callback on the
            // task's thread.
            var task = new Task(() => ActivateSync(serialCode, callback));
            task.Start();
        }

        public static void Deactivate()
        {
            DeactivateInner();
        }

        /// <summary>
        /// The hook always runs, even when deactivation is unsupported, and sees
        /// IsDeactivationSupported so it can inform the user. After it returns, unsupported,
        /// cancelled or asynchronous requests stop here.
        /// </summary>
        public static void DeactivateInner()
        {
            Action<DeactivatingArgs> deactivateAsyncCalled = args => DeactiveAsync(args.DeactivateAsyncCallback);
            var deactivatingArgs = new DeactivatingArgs(deactivateAsyncCalled)
            {
                IsDeactivationSupported = AuthClient.IsSupportAntiRegister
            };
            CurrentClient.OnDeactivating(deactivatingArgs);
            if (!AuthClient.IsSupportAntiRegister)
                return;
            if (deactivatingArgs.IsCanceled)
                return;
            if (deactivatingArgs.IsAsync)
                return;
            DeactiveSync(args => CurrentClient.OnDeactivated(args));
        }

        /// <summary>
        /// On success State is left alone until UpdateActivationState re-reads the licence in the
        /// finally block. Each caught failure first clears IsActivated and is classified as in
        /// ActivateSync.
        /// </summary>
        private static void DeactiveSync(Action<DeactivatedArgs> callback)
        {
            var deactivatedArgs = new DeactivatedArgs();
            try
            {
                string result;
                // The serial code returned through the out parameter is passed on to the callback
                // in DeactivatedArgs.
                AuthClient.AutiRegister(out result);
                deactivatedArgs.SerialCode = result;
                deactivatedArgs.Result = ActivationResult.Succeeded;
            }
            catch (SWAuthException ex)
            {
                State.IsActivated = false;
                deactivatedArgs.Result = ActivationResult.FailedByClient;
                deactivatedArgs.Exception = ex;
                deactivatedArgs.ErrorCode = ex.ErrorCode;
            }
            catch (SWAuthResponseException ex)
            {
                State.IsActivated = false;
                deactivatedArgs.Result = ActivationResult.FailedByServer;
                deactivatedArgs.Exception = ex;
                deactivatedArgs.ErrorCode = ex.ErrorCode;
            }
            finally
            {
                callback.Invoke(deactivatedArgs);
                UpdateActivationState();
            }
        }

        private static void DeactiveAsync(Action<DeactivatedArgs> callback)
        {
            var task = new Task(() => DeactiveSync(callback));
            task.Start();
        }

        /// <summary>
        /// 指示授权是否已验证。
        /// </summary>
        /// <returns>
        /// 如果授权已成功验证返回 <c>True</c>；否则为 <c>False</c>。
        /// </returns>
        public static bool VerifyAuthorization(bool autoActivate = true)
        {
            // Fast path: an already activated State passes without calling any hook.
            if (State.IsActivated)
                return true;
            if (autoActivate)
            {
                // The hook decides whether activation should run by calling Activate on the args.
                // The return value reflects State right after Activate, which for an asynchronous
                // activation is before the task finishes.
                var args = new ActivationVerifyArgs();
                CurrentClient.OnFunctionVerified(args);
                if (args.IsActivationRequired)
                    Activate();
                return State.IsActivated;
            }
            // With autoActivate false, an unactivated product simply fails the check.
            return false;
        }

        #region Trial

        /// <summary>
        /// 获取当前客户端产品的试用期的到期时间。
        /// </summary>
        /// <returns></returns>
        public static DateTime GetTrialExpirationTime()
        {
            // LicenseParam is taken as whole days remaining; with 5, the result is the date five
            // days from today, with the time of day removed.
            var trialDays = AuthClient.LicenseParam;
            var expirationTime = DateTime.Now.AddDays(trialDays);
            return expirationTime.Date;
        }

        /// <summary>
        /// 获取当前客户端产品的剩余试用时间。
        /// </summary>
        /// <returns></returns>
        public static TimeSpan GetTrialTimeLeft()
        {
            var trialDays = AuthClient.LicenseParam;
            // Uses the same LicenseParam as days, so 5 gives a five-day span; the span does not
            // count down with the current time of day.
            return TimeSpan.FromDays(trialDays);
        }

        #endregion
    }
}
