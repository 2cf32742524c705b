/*
 * Holds a page snapshot used as the background of the left flip animation. PageImageBrush defaults
 * to a transparent brush until a brush is supplied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 页面翻页时显示动画的页面
    /// </summary>
    public partial class LeftFlipPageUC
    {
        #region 属性
        /// <summary>
        /// 页面图片，用于设置当前页的截图，用作跳转动画的背景
        /// </summary>
        public static readonly DependencyProperty PageImageBrushProperty = DependencyProperty.Register("PageImageBrush", typeof(Brush), typeof(LeftFlipPageUC), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        #endregion

        #region 构造函数
        /// <summary>
        /// 无参构造
        /// </summary>
        public LeftFlipPageUC()
        {
            // The brush-taking constructor chains here, so the XAML tree always exists before
            // PageImageBrush is assigned.
            InitializeComponent();
        }

        /// <summary>
        /// 有参构造
        /// </summary>
        /// <param name="imageBrush">页面图片</param>
        public LeftFlipPageUC(Brush imageBrush):this()
        {
            // Assigning a value replaces the metadata default, which is a single transparent brush
            // shared by every instance.
            PageImageBrush = imageBrush;
        }
        #endregion

        /// <summary>
        /// 页面图片，用于设置当前页的截图，用作跳转动画的背景
        /// </summary>
        public Brush PageImageBrush
        {
            set { SetValue(PageImageBrushProperty, value); }
            get { return (Brush)GetValue(PageImageBrushProperty); }
        }
    }
}
