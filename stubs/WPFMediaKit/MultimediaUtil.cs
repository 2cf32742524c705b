// Stand-in for WPFMediaKit (DirectShow): the video input device list, holding one virtual camera.
using System.Linq;

namespace WPFMediaKit.DirectShow.Controls
{
    /// <summary>
    /// The video input devices of this machine and their paths, in the same order.
    /// </summary>
    public static class MultimediaUtil
    {
        /// <summary>
        /// The path of the virtual camera, the only device of this stand-in.
        /// </summary>
        private const string VirtualCameraPath = @"@device:pnp:\\?\virtual#camera#0#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\global";

        public static DsDevice[] VideoInputDevices
        {
            get { return new[] { new DsDevice(VirtualCameraPath) }; }
        }

        public static string[] VideoInputsDevicePaths
        {
            get { return VideoInputDevices.Select(d => d.DevicePath).ToArray(); }
        }
    }
}
