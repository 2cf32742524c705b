/*
 * Observable set of four licence flags that the UI binds to. Only this assembly can change them.
 * Each setter raises PropertyChanged only when the value actually changes, and the event is
 * delivered on the application's dispatcher thread: inline when already there, queued otherwise.
 * This lets updates made by worker-thread activation still reach bindings.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using Sytazo.Windows;
using Sytazo.Windows.Annotations;

namespace Sytazo.Platform
{
    /// <summary>
    /// 描述激活状态的类。
    /// </summary>
    public class ActivationState : INotifyPropertyChanged
    {
        /// <summary>
        /// The flags are independent; no combination is enforced here, and AuthorizationService
        /// decides, for example, when a trial counts as activated.
        /// </summary>
        private bool _isOemActivated;
        private bool _isPermanent;
        private bool _isTrial;
        private bool _isActivated;

        /// <summary>
        /// oem绑定成功
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is OEM activated]; otherwise, <c>false</c>.
        /// </value>
        public bool IsOemActivated
        {
            get { return _isOemActivated; }
            internal set
            {
                // The equality guard keeps bindings from refreshing, and avoids queueing
                // dispatcher work, when a value is set again unchanged.
                if (_isOemActivated == value)
                    return;
                _isOemActivated = value;
                RaisePropertyChanged(() => IsOemActivated);
            }
        }

        /// <summary>
        /// 获取激活状态是否为永久的。
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is permanent; otherwise, <c>false</c>.
        /// </value>
        public bool IsPermanent
        {
            get { return _isPermanent; }
            internal set
            {
                if (_isPermanent == value)
                    return;
                _isPermanent = value;
                RaisePropertyChanged(() => IsPermanent);
            }
        }

        /// <summary>
        /// 获取当前的激活状态是否为试用。
        /// </summary>
        /// <value>
        /// 如果当前的激活状态为试用则为 <c>True</c>；否则为 <c>False</c>。
        /// </value>
        public bool IsTrial
        {
            get { return _isTrial; }
            internal set
            {
                if (_isTrial == value)
                    return;
                _isTrial = value;
                RaisePropertyChanged(() => IsTrial);
            }
        }

        /// <summary>
        /// 获取对象是否已被激活。
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is activated; otherwise, <c>false</c>.
        /// </value>
        public bool IsActivated
        {
            get { return _isActivated; }
            internal set
            {
                if (_isActivated == value)
                    return;
                _isActivated = value;
                RaisePropertyChanged(() => IsActivated);
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// 当属性的值更改时发生。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        private void RaisePropertyChanged<T>(Expression<System.Func<T>> propertyExpression)
        {
            // Copying the delegate means a handler removed on another thread between the check and
            // the call cannot leave it null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                // CurrentDispatcher creates a dispatcher for the calling thread if it has none, so
                // this comparison also works from thread-pool threads.
                var currentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                var appDispatcher = Application.Current.Dispatcher;
                var e = new PropertyChangedEventArgs(ExpressionExtensions.GetPropertyName(propertyExpression));
                if (currentDispatcher == appDispatcher)
                {
                    handler(this, e);
                }
                else
                {
                    // Queued at Normal priority and not awaited. A handler running later on the UI
                    // thread may therefore read a newer value than the one that triggered the
                    // event.
                    appDispatcher.BeginInvoke(handler, this, e);
                }
            }
        }

        #endregion
    }
}
