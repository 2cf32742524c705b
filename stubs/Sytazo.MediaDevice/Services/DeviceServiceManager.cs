// Stand-in for Sytazo.MediaDevice (camera capabilities): the device services.
namespace Sytazo.MediaDevice.Services
{
    /// <summary>
    /// 设备服务入口
    /// </summary>
    public static class DeviceServiceManager
    {
        public static VideoInputService VideoInputService { get; } = new VideoInputService();
    }
}
