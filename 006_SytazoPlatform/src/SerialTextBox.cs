/*
 * Templated control for typing a serial code, wrapping a single inner TextBox. The TextBox is
 * created in the constructor inside a Grid, and OnApplyTemplate places that Grid in the template's
 * PART_SerialHost presenter, or in the first ContentPresenter found. As a result, SerialCode works
 * even before a template is applied. Text edits raise SerialCodeChanged, and focus on the control
 * is passed to the inner box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Sytazo.Windows.Trees;

namespace Sytazo.Platform
{
    /// <summary>
    /// 表示输入序列号的文本框。
    /// </summary>
    [TemplatePart(Name = SerialHostTemplateName, Type = typeof(ContentPresenter))]
    public class SerialTextBox : Control
    {
        #region Dependency Property

        public static readonly DependencyProperty BreakPositionsProperty =
            DependencyProperty.Register("BreakPositions", typeof(IEnumerable<int>), typeof(SerialTextBox), new PropertyMetadata(null));

        #endregion

        #region Properties

        /// <summary>获取或设置序列号。</summary>
        /// <remarks>
        /// 当设置序列号时，会去掉所有内容两端的空格。
        /// </remarks>
        public string SerialCode
        {
            get { return _serialTextBox.Text; }
            // The value must not be null, or Trim throws. Only this setter trims; text typed by
            // the user comes back from the getter untrimmed. Setting the text also raises
            // SerialCodeChanged through the TextChanged handler.
            set { _serialTextBox.Text = value.Trim(); }
        }

        /// <summary>
        /// 获取或设置序列号的分段位置。
        /// </summary>
        /// <value>
        /// 序列号的分段位置。
        /// </value>
        public IEnumerable<int> BreakPositions
        {
            get { return (IEnumerable<int>)GetValue(BreakPositionsProperty); }
            set { SetValue(BreakPositionsProperty, value); }
        }

        #endregion

        #region Events / Handlers

        /// <summary>序列号已被更改后发生。</summary>
        /// <remarks>使用此事件来实现一个同序列号界面关联的绑定作业，或者处理序列号属性值的更改。</remarks>
        public event EventHandler SerialCodeChanged;

        /// <summary>
        /// 在序列号已被更改后引发，即触发 <see cref="SerialCodeChanged"/> 事件。
        /// </summary>
        protected virtual void OnSerialCodeChanged()
        {
            SerialCodeChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Static Methods

        /// <summary>静态构造函数。</summary>
        /// <remarks>重写此类型的依赖项 属性的 DefaultStyleKeyProperty 值到其自身类型。</remarks>
        static SerialTextBox()
        {
            // The default style is looked up by this type, and that style must supply a template
            // for the text box to appear.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (SerialTextBox),
                new FrameworkPropertyMetadata(typeof (SerialTextBox)));
            // Not a tab stop itself: Tab and Shift+Tab reach the inner text box directly, so focus
            // is never handed back to it from the outer control while leaving it.
            IsTabStopProperty.OverrideMetadata(typeof (SerialTextBox), new FrameworkPropertyMetadata(false));
        }

        #endregion

        #region Instance Methods and Constructors

        private const string SerialHostTemplateName = "PART_SerialHost";
        private ContentPresenter _serialHost;
        private readonly TextBox _serialTextBox;
        private readonly Grid _serialTextPanel = new Grid();//序列行
        /// <summary>初始化 <see cref="SerialTextBox"/> 类的新实例。</summary>
        public SerialTextBox()
        {
            _serialTextBox = new TextBox();
            // User typing and programmatic sets both go through TextChanged, so SerialCodeChanged
            // fires for every edit.
            _serialTextBox.TextChanged += delegate { OnSerialCodeChanged(); };
            _serialTextPanel.Children.Add(_serialTextBox);
        }

        /// <summary>
        /// 当应用程序代码或内部过程（例如内部版本过程）调用 <see cref="M:System.Windows.FrameworkElement.ApplyTemplate"/> 时调用。
        /// 在为模板化控件构建可视化树时可以调用此方法。
        /// </summary>
        public override void OnApplyTemplate()
        {
            // If the template has no element named PART_SerialHost, the first ContentPresenter
            // below the control is used instead; with neither, the text box is never shown. The
            // panel leaves the old template's presenter first, as it can have only one parent.
            if (_serialHost != null)
            {
                _serialHost.Content = null;
            }
            _serialHost = Template.FindName(SerialHostTemplateName, this) as ContentPresenter;
            if (_serialHost == null)
            {
                _serialHost = this.FindVisualDescendant<ContentPresenter>();
            }
            if (_serialHost != null)
            {
                _serialHost.Content = _serialTextPanel;
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Forwards focus so that clicking the control puts the caret in the inner text box.
            _serialTextBox.Focus();
        }
        #endregion
    }
}
