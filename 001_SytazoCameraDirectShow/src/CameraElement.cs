/*
 * Extends the media-kit video capture element so callers can read the current frame as a
 * BitmapSource taken from its D3D image, and reach its inner video Image control.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using WPFMediaKit.DirectShow.Controls;

namespace Sytazo.Camera.DirectShow
{
    public class CameraElement : VideoCaptureElement
    {
        public CameraElement()
        {
        }

        public BitmapSource CameraImage
        {
            get
            {
                return D3DImage.GetBitmapSource();
            }
        }

        public Image VideoImages
        {
            get
            {
                return VideoImage;
            }
        }
    }
}
