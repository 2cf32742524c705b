/*
 * Renders a FrameworkElement that is not in a window to a 96-DPI bitmap of its Width by Height,
 * after flushing pending bindings and running layout by hand.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Sytazo.Windows.Media
{
    /// <summary>
    /// 渲染元素的扩展方法。
    /// </summary>
    public static class VisualExtensions
    {
        /// <summary>
        /// 测量、排列并渲染一个不在窗口中的元素，大小为其 Width × Height。
        /// </summary>
        public static BitmapSource TakeWhileNotOnVisualTree(this FrameworkElement element)
        {
            // 先让尚未生效的绑定（如 ElementName）在渲染前生效。
            element.Dispatcher.Invoke(DispatcherPriority.DataBind, new Action(() => { }));
            var size = new Size(element.Width, element.Height);
            element.Measure(size);
            element.Arrange(new Rect(size));
            element.UpdateLayout();
            // Needs explicit Width and Height, since the default NaN has no pixel size; the cast
            // truncates, so 100.7 wide gives 100 pixels.
            var bitmap = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            return bitmap;
        }
    }
}
