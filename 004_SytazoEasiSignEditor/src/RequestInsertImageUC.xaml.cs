/*
 * A button that requests an image insert. A mouse press or a stylus button press on it raises the
 * bubbling InsertImageClick event. BeenSet controls the button's opacity: when it changes, the
 * button fades out (true) or in (false) over 500 ms. While BeenSet is true, the button fades in on
 * hover and fades out again when the pointer leaves. The fade animations are static and are
 * rebuilt by every constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 请求插入图片的手写签名设置界面中的UC
    /// </summary>
    public partial class RequestInsertImageUC
    {
        /// <summary>
        /// These fields are shared by all instances. Each new control reassigns them in
        /// InitAnimation, so existing instances also switch to the newest pair, which has identical
        /// settings.
        /// </summary>
        private static DoubleAnimation _leaveAnimation;
        private static DoubleAnimation _enterAnimation;
        /// <summary>
        /// 标签内容属性
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof (string), typeof (RequestInsertImageUC), new PropertyMetadata(string.Empty));
        /// <summary>
        /// 标签插入图片标志
        /// </summary>
        public static readonly DependencyProperty BeenSetProperty = DependencyProperty.Register("BeenSet",typeof(bool),typeof(RequestInsertImageUC),new PropertyMetadata(false,BeenSetPropertyChangedCallback));
        /// <summary>
        /// 插入图片按钮点击事件
        /// </summary>
        public static readonly RoutedEvent InsertImageEvent = EventManager.RegisterRoutedEvent("InsertImageHandlerEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RequestInsertImageUC));

        /// <summary>
        /// 当前控件构造器
        /// </summary>
        public RequestInsertImageUC()
        {
            InitializeComponent();
            InitAnimation();
        }

        #region 事件
        /// <summary>
        /// 插入图片按钮点击事件
        /// </summary>
        public event RoutedEventHandler InsertImageClick
        {
            add { AddHandler(InsertImageEvent, value); }
            remove { RemoveHandler(InsertImageEvent, value); }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 插入图片按钮点击事件，通知逻辑处理启动系统文件框
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">事件参数</param>
        private void InsertButton_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var newEventArgs = new RoutedEventArgs(InsertImageEvent);
            RaiseEvent(newEventArgs);
        }

        private void InsertButton_OnStylusButtonDown(object sender, StylusButtonEventArgs e)
        {
            // Gives stylus button presses the same effect as a mouse press: both raise
            // InsertImageEvent.
            var newEventArgs = new RoutedEventArgs(InsertImageEvent);
            RaiseEvent(newEventArgs);
        }
        #endregion

        #region 属性
        /// <summary>
        /// 标签内容属性
        /// </summary>
        public string Text
        {
            set { SetValue(TextProperty, value); }
            get { return (string)GetValue(TextProperty); }
        }
        /// <summary>
        /// 标签插入图片标志
        /// </summary>
        public bool BeenSet
        {
            set { SetValue(BeenSetProperty, value); }
            get { return (bool)GetValue(BeenSetProperty); }
        }

        /// <summary>
        /// 属性变更事件传递
        /// </summary>
        /// <param name="sender">变更属性控件</param>
        /// <param name="e">变更属性传值事件</param>
        private static void BeenSetPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // This cast holds because BeenSetProperty is registered with RequestInsertImageUC as
            // its owner.
            var requestInsertImageUc = (RequestInsertImageUC)sender;
            requestInsertImageUc.OnChanged(e);
        }
        #endregion

        private void OnChanged(DependencyPropertyChangedEventArgs e)
        {
            // Set, the button fades out and shows again only under the pointer; reset, it fades
            // back in, since hovering no longer animates it.
            InsertButton.BeginAnimation(OpacityProperty, (bool)e.NewValue ? _leaveAnimation : _enterAnimation);
        }

        private void InitAnimation()
        {
            // Only To is set and From is not, so each fade starts from the button's current
            // opacity. A fade that is interrupted midway continues from where it stopped and does
            // not jump.
            _leaveAnimation = new DoubleAnimation();
            _leaveAnimation.To = 0d;
            _leaveAnimation.Duration = TimeSpan.FromMilliseconds(500);
            _enterAnimation = new DoubleAnimation();
            _enterAnimation.To = 1;
            _enterAnimation.Duration = TimeSpan.FromMilliseconds(500);
        }

        private void InsertButton_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // While BeenSet is false, hovering does nothing, so the button keeps the opacity left
            // by the last enter animation.
            if (BeenSet)
            {
                InsertButton.BeginAnimation(OpacityProperty, _enterAnimation);
            }
        }

        private void InsertButton_OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (BeenSet)
            {
                InsertButton.BeginAnimation(OpacityProperty, _leaveAnimation);
            }
        }
    }
}
