// Stand-in for WPFMediaKit (DirectShow): the capture element. Its camera is virtual: while playing it
// delivers, FPS times a second, a plain picture of the desired size as the current frame.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace WPFMediaKit.DirectShow.Controls
{
    /// <summary>
    /// Shows the frames of the selected video input device.
    /// </summary>
    public class VideoCaptureElement : FrameworkElement
    {
        private readonly Image _videoImage = new Image { Stretch = Stretch.Uniform };
        private readonly D3DImage _d3dImage = new D3DImage();
        private readonly DispatcherTimer _frameTimer = new DispatcherTimer();

        public VideoCaptureElement()
        {
            AddVisualChild(_videoImage);
            _frameTimer.Tick += (s, e) => DeliverFrame();
        }

        #region Properties

        public int FPS { get; set; } = 30;

        public int DesiredPixelWidth { get; set; } = 640;

        public int DesiredPixelHeight { get; set; } = 480;

        public DsDevice VideoCaptureDevice { get; set; }

        /// <summary>
        /// The surface holding the current frame.
        /// </summary>
        protected D3DImage D3DImage
        {
            get { return _d3dImage; }
        }

        /// <summary>
        /// The image showing the frames.
        /// </summary>
        protected Image VideoImage
        {
            get { return _videoImage; }
        }

        #endregion

        #region Media control

        /// <summary>
        /// Starts delivering the selected device's frames.
        /// </summary>
        public void Play()
        {
            if (VideoCaptureDevice == null)
            {
                return;
            }

            DeliverFrame();
            _frameTimer.Interval = TimeSpan.FromSeconds(1.0 / FPS);
            _frameTimer.Start();
        }

        /// <summary>
        /// Stops delivering frames; the current frame stays.
        /// </summary>
        public void Pause()
        {
            _frameTimer.Stop();
        }

        /// <summary>
        /// Stops the device: no frame is shown.
        /// </summary>
        public void Stop()
        {
            _frameTimer.Stop();
            ShowFrame(null);
        }

        /// <summary>
        /// Stops and releases the device.
        /// </summary>
        public void Close()
        {
            Stop();
            VideoCaptureDevice = null;
        }

        /// <summary>
        /// The virtual camera's frame: a plain grey picture of the desired size, made anew when the size changes.
        /// </summary>
        private void DeliverFrame()
        {
            var frame = _d3dImage.Frame;
            if (frame != null && frame.PixelWidth == DesiredPixelWidth && frame.PixelHeight == DesiredPixelHeight)
            {
                return;
            }

            var stride = DesiredPixelWidth * 4;
            var pixels = new byte[stride * DesiredPixelHeight];
            for (var i = 0; i < pixels.Length; i++)
            {
                pixels[i] = 0x80;
            }

            frame = BitmapSource.Create(DesiredPixelWidth, DesiredPixelHeight, 96, 96, PixelFormats.Bgr32, null, pixels, stride);
            frame.Freeze();
            ShowFrame(frame);
        }

        private void ShowFrame(BitmapSource frame)
        {
            _d3dImage.Frame = frame;
            _videoImage.Source = frame;
        }

        #endregion

        #region Layout

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _videoImage;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            _videoImage.Measure(availableSize);
            return _videoImage.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _videoImage.Arrange(new Rect(finalSize));
            return finalSize;
        }

        #endregion
    }
}
