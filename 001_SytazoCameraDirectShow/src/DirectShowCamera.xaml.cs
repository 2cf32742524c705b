/*
 * Wraps a capture element in a WPF user control that selects a camera by device path, sets the
 * capture resolution and control size, and starts playback. Both SetCameraPath overloads follow
 * the same order: select the device, set the desired pixel size, Ratio, Width and Height, then
 * call Start. The constructors that take a path call them after InitializeComponent, so the
 * capture element built from XAML exists first. Stop, Pause, Start and Close pass straight to that
 * element, and CameraImage reads its current frame.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Linq;
using WPFMediaKit.DirectShow.Controls;
using Sytazo.MediaDevice.Models.VideoInfo;
using Sytazo.MediaDevice.Services;

namespace Sytazo.Camera.DirectShow
{
    /// <summary>
    /// DirectShowCamera.xaml 的交互逻辑
    /// </summary>
    public partial class DirectShowCamera : UserControl
    {
        /// <summary>
        /// 当前Camera展示的宽高比
        /// </summary>
        public double Ratio;
        private int _fps;

        public int Fps
        {
            get
            {
                return _fps;
            }
            set
            {
                // The capture element receives the rate before the field stores it, so the getter
                // returns whatever value was last passed on.
                DirectVideoCapture.FPS = value;
                _fps = value;
            }
        }

        public DirectShowCamera()
        {
            InitializeComponent();
        }

        public DirectShowCamera(string cameraPath)
            : this()
        {
            SetCameraPath(cameraPath);
        }

        public DirectShowCamera(string cameraPath, int width, int height)
            : this()
        {
            SetCameraPath(cameraPath, width, height);
        }

        /// <summary>
        /// 停止捕获画面
        /// </summary>
        public void Stop()
        {
            DirectVideoCapture.Stop();
        }

        /// <summary>
        /// 暂停捕获画面
        /// </summary>
        public void Pause()
        {
            DirectVideoCapture.Pause();
        }

        /// <summary>
        /// 开始捕获画面
        /// </summary>
        public void Start()
        {
            DirectVideoCapture.Play();
        }

        /// <summary>
        /// 关闭摄影头资源
        /// </summary>
        public void Close()
        {
            DirectVideoCapture.Close();
        }

        /// <summary>
        /// 设置当前相机路径
        /// </summary>
        /// <param name="cameraPath"></param>
        public void SetCameraPath(string cameraPath)
        {
            UpdateCurrentDevice(cameraPath);
            //设置分辨率为 "最多分辨率的3/4"
            IList<Resolution> resolutions = DeviceServiceManager.VideoInputService.GetAllAvailableResolution(cameraPath);
            // With a null or empty list, only the device selection takes effect: size and Ratio
            // keep their old values and capture is not started.
            if (resolutions != null && resolutions.Any())
            {
                // Integer arithmetic keeps the index inside the list: 8 entries give 8*3/4 = 6,
                // and 1 entry gives 0. Which resolution that is depends on the order of the
                // service's list.
                var resolution = resolutions[resolutions.Count * 3 / 4];
                DirectVideoCapture.DesiredPixelHeight = (int)resolution.Height;
                DirectVideoCapture.DesiredPixelWidth = (int)resolution.Width;
                Ratio = resolution.Width / resolution.Height;
                Height = resolution.Height;
                Width = resolution.Width;

                Start();
            }
        }

        /// <summary>
        /// 设置当前相机路径和画面宽高
        /// </summary>
        /// <param name="cameraPath"></param>
        public void SetCameraPath(string cameraPath, int width, int height)
        {
            UpdateCurrentDevice(cameraPath);
            //设置分辨率为 "用户设置的分辨率"
            DirectVideoCapture.DesiredPixelHeight = height;
            DirectVideoCapture.DesiredPixelWidth = width;
            // The double cast avoids integer division, so 1280/720 gives about 1.78 rather than 1.
            Ratio = (double)width / height;
            Height = height;
            Width = width;

            Start();
        }

        /// <summary>
        /// Finds the path's index in VideoInputsDevicePaths and uses that same index in
        /// VideoInputDevices, so the two lists must be in the same order. If no path matches, the
        /// current device stays as it was and false is returned.
        /// </summary>
        private bool UpdateCurrentDevice(string cameraPath)
        {
            var isFind = false;
            var len = MultimediaUtil.VideoInputsDevicePaths.Count();
            for (int i = 0; i < len; i++)
            {
                if (MultimediaUtil.VideoInputsDevicePaths[i] == cameraPath)
                {
                    DirectVideoCapture.VideoCaptureDevice = MultimediaUtil.VideoInputDevices[i];
                    isFind = true;
                    break;
                }
            }

            return isFind;
        }

        /// <summary>
        /// 截取当前画面
        /// </summary>
        public BitmapSource CameraImage
        {
            get
            {
                return DirectVideoCapture.CameraImage;
            }
        }
    }
}
