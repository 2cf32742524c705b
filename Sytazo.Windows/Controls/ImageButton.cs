/*
 * Keeps an image button's settings as dependency properties for a style keyed by this type to
 * draw; the only behaviour in the code is keeping Padding in step with the two margins. The static
 * constructor makes WPF look up the default style by ImageButton rather than Button, and ThemeInfo
 * in this assembly places the generic theme dictionary inside it. Both margin properties share one
 * change callback, which rebuilds all of Padding from the current pair.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sytazo.Windows.Controls
{
    /// <summary>
    /// 图片按钮：显示 Source，鼠标经过时显示 OverSource，按下时显示 PressedSource；
    /// 设置 Image 时在 NormalColor 背景上按边距显示 Image，鼠标经过时背景为 MouseOverColor；都未设置时显示 Content。
    /// </summary>
    public class ImageButton : Button
    {
        static ImageButton()
        {
            // Without this override the control would take Button's theme style, whose template
            // has no use for the properties below.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        #region Dependency Properties

        /// <summary>
        /// Registered without metadata, so the image properties and the two brushes default to null
        /// and a change to them runs no code here.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(ImageSource), typeof(ImageButton));

        public static readonly DependencyProperty OverSourceProperty =
            DependencyProperty.Register("OverSource", typeof(ImageSource), typeof(ImageButton));

        public static readonly DependencyProperty PressedSourceProperty =
            DependencyProperty.Register("PressedSource", typeof(ImageSource), typeof(ImageButton));

        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(ImageSource), typeof(ImageButton));

        /// <summary>
        /// The callback does not fire for the default 0, so Padding keeps whatever the style gives
        /// it until a margin is first set.
        /// </summary>
        public static readonly DependencyProperty WidthMarginProperty =
            DependencyProperty.Register("WidthMargin", typeof(double), typeof(ImageButton), new PropertyMetadata(0d, OnMarginChanged));

        public static readonly DependencyProperty HeightMarginProperty =
            DependencyProperty.Register("HeightMargin", typeof(double), typeof(ImageButton), new PropertyMetadata(0d, OnMarginChanged));

        public static readonly DependencyProperty MouseOverColorProperty =
            DependencyProperty.Register("MouseOverColor", typeof(Brush), typeof(ImageButton));

        public static readonly DependencyProperty NormalColorProperty =
            DependencyProperty.Register("NormalColor", typeof(Brush), typeof(ImageButton));

        /// <summary>
        /// 边距作为 Image 在按钮内的 Padding（左右为 WidthMargin，上下为 HeightMargin）。
        /// </summary>
        private static void OnMarginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // d is always an ImageButton, since the callback is attached only to properties
            // registered on this type.
            var button = (ImageButton)d;
            // Uses both margins each time: WidthMargin 4 with HeightMargin 2 gives Padding
            // 4,2,4,2, and a Padding set directly is replaced at the next margin change.
            button.Padding = new Thickness(button.WidthMargin, button.HeightMargin, button.WidthMargin, button.HeightMargin);
        }

        #endregion

        #region Properties

        /// <summary>常态图片。</summary>
        public ImageSource Source
        {
            // The wrappers only forward to GetValue and SetValue; XAML and bindings set the
            // dependency properties directly, so code added here would be bypassed.
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>鼠标经过时的图片。</summary>
        public ImageSource OverSource
        {
            get { return (ImageSource)GetValue(OverSourceProperty); }
            set { SetValue(OverSourceProperty, value); }
        }

        /// <summary>按下时的图片。</summary>
        public ImageSource PressedSource
        {
            get { return (ImageSource)GetValue(PressedSourceProperty); }
            set { SetValue(PressedSourceProperty, value); }
        }

        /// <summary>显示在背景色上的图标。</summary>
        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        /// <summary>图标左右的边距。</summary>
        public double WidthMargin
        {
            get { return (double)GetValue(WidthMarginProperty); }
            set { SetValue(WidthMarginProperty, value); }
        }

        /// <summary>图标上下的边距。</summary>
        public double HeightMargin
        {
            get { return (double)GetValue(HeightMarginProperty); }
            set { SetValue(HeightMarginProperty, value); }
        }

        /// <summary>鼠标经过时的背景色。</summary>
        public Brush MouseOverColor
        {
            get { return (Brush)GetValue(MouseOverColorProperty); }
            set { SetValue(MouseOverColorProperty, value); }
        }

        /// <summary>常态背景色。</summary>
        public Brush NormalColor
        {
            get { return (Brush)GetValue(NormalColorProperty); }
            set { SetValue(NormalColorProperty, value); }
        }

        #endregion
    }
}
