/*
 * A selectable template tile. A mouse press on it shows its check-mark image and raises the
 * bubbling TemplateItemClick routed event, so a handler on this item or on any ancestor can react.
 * The item never hides its own mark after a click; clearing the mark is left to HiddenCheckState,
 * which the code handling selection must call on the items that should appear unselected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 声画签署页面幻灯片
    /// </summary>
    public partial class ContentTemplateItem
    {
        /// <summary>
        /// 设置单选按钮图片边框颜色
        /// </summary>
        public static readonly DependencyProperty ContentTemplateBrushProperty = DependencyProperty.Register("ContentTemplateBrush", typeof(Brush), typeof(ContentTemplateItem), new PropertyMetadata(null));
        /// <summary>
        /// 关联的网址，用于区分对应的签署区类型
        /// </summary>
        public static readonly DependencyProperty ContentTemplateNameProperty = DependencyProperty.Register("ContentTemplateName", typeof(string), typeof(ContentTemplateItem), new PropertyMetadata(null));

        /// <summary>
        /// 幻灯片点击事件
        /// </summary>
        public static readonly RoutedEvent TemplateItemClickEvent = EventManager.RegisterRoutedEvent("TemplateItemClickEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ContentTemplateItem));

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ContentTemplateItem()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// 隐藏被选中幻灯片标志图片
        /// </summary>
        public void HiddenCheckState()
        {
            // Collapsed rather than Hidden, so the hidden image gives up its layout space.
            CheckStateImage.Visibility = Visibility.Collapsed;
        }

        #region 属性
        /// <summary>
        /// 设置单选按钮图片边框颜色
        /// </summary>
        public Brush ContentTemplateBrush
        {
            // The default value is null, so the getter returns null until a brush is assigned.
            set { SetValue(ContentTemplateBrushProperty, value); }
            get { return (Brush)GetValue(ContentTemplateBrushProperty); }
        }
        /// <summary>
        /// 关联的网址，用于区分对应的签署区类型
        /// </summary>
        public string ContentTemplateName
        {
            set { SetValue(ContentTemplateNameProperty, value); }
            get { return (string)GetValue(ContentTemplateNameProperty); }
        }
        #endregion

        #region 事件
        /// <summary>
        /// This is a wrapper over the routed event, so handlers are stored by the routed-event
        /// system and not in a delegate field. Because the routing strategy is Bubble, ancestors
        /// can also handle the event.
        /// </summary>
        public event RoutedEventHandler TemplateItemClick
        {
            add { AddHandler(TemplateItemClickEvent, value); }
            remove { RemoveHandler(TemplateItemClickEvent, value); }
        }
        #endregion

        private void ContentTemplateItem_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The mark is shown before the event is raised, so handlers already see this item
            // marked. Any mouse button triggers this, because the handler does not check which
            // button was pressed.
            CheckStateImage.Visibility = Visibility.Visible;
            RoutedEventArgs newEventArgs = new RoutedEventArgs(TemplateItemClickEvent);
            RaiseEvent(newEventArgs);
        }
    }
}
