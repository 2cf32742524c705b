// Stand-in for WPFMediaKit (DirectShow): a video input device as the device list hands it out.
namespace WPFMediaKit.DirectShow.Controls
{
    /// <summary>
    /// A video input device, known by its device path.
    /// </summary>
    public class DsDevice
    {
        public DsDevice(string devicePath)
        {
            DevicePath = devicePath;
        }

        public string DevicePath { get; }
    }
}
