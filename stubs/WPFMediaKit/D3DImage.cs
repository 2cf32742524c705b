// Stand-in for WPFMediaKit (DirectShow): the surface the capture element renders its frames to.
using System.Windows.Media.Imaging;

namespace WPFMediaKit.DirectShow.Controls
{
    /// <summary>
    /// Holds the frame last rendered by the capture element.
    /// </summary>
    public class D3DImage
    {
        internal BitmapSource Frame { get; set; }

        /// <summary>
        /// The current frame, or null before the first frame.
        /// </summary>
        public BitmapSource GetBitmapSource()
        {
            return Frame;
        }
    }
}
