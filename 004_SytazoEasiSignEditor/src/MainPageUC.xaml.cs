/*
 * Holds a page image brush for transition backgrounds. It can be created empty, in which case the
 * brush stays transparent, or created with a brush that is assigned after the XAML has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 用于获取整个桌面图片
    /// </summary>
    public partial class MainPageUC
    {
        #region 属性
        /// <summary>
        /// 页面图片，用于设置当前页的截图，用作跳转动画的背景
        /// </summary>
        public static readonly DependencyProperty PageImageBrushProperty = DependencyProperty.Register("PageImageBrush", typeof(Brush), typeof(MainPageUC), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        #endregion

        #region 构造函数
        /// <summary>
        /// 无参构造
        /// </summary>
        public MainPageUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 有参构造
        /// </summary>
        /// <param name="imageBrush">页面图片</param>
        public MainPageUC(Brush imageBrush):this()
        {
            // The constructor chaining through this() makes InitializeComponent run first, so any
            // elements that display PageImageBrush already exist when the value is set.
            PageImageBrush = imageBrush;
        }
        #endregion

        /// <summary>
        /// 页面图片，用于设置当前页的截图，用作跳转动画的背景
        /// </summary>
        public Brush PageImageBrush
        {
            // The getter cast cannot fail for a correctly typed set, because the property is
            // registered with the Brush type.
            set { SetValue(PageImageBrushProperty, value); }
            get { return (Brush)GetValue(PageImageBrushProperty); }
        }
    }
}
