/*
 * Displays a page snapshot for the right flip animation. Unlike the left version, it has no
 * constructor that takes a brush, so PageImageBrush must be assigned after construction. Until
 * then, the page shows the registered red default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 页面向右翻页时显示动画的页面
    /// </summary>
    public partial class RightFlipPageUC
    {
        #region 属性
        /// <summary>
        /// 页面图片，用于设置当前页的截图，用作跳转动画的背景
        /// </summary>
        public static readonly DependencyProperty PageImageBrushProperty = DependencyProperty.Register("PageImageBrush", typeof(Brush), typeof(RightFlipPageUC), new PropertyMetadata(new SolidColorBrush(Colors.Red)));
        #endregion

        #region 构造函数
        /// <summary>
        /// 页面构造器
        /// </summary>
        public RightFlipPageUC()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// 页面图片设置
        /// </summary>
        public Brush PageImageBrush
        {
            // A value set here overrides the shared red default brush for this instance only.
            set { SetValue(PageImageBrushProperty, value); }
            get { return (Brush)GetValue(PageImageBrushProperty); }
        }
    }
}
