// Stand-in for Sytazo.MediaDevice (camera capabilities): the resolutions of the video input devices,
// which here are the WPFMediaKit stand-in's virtual camera.
using System.Collections.Generic;
using System.Linq;
using Sytazo.MediaDevice.Models.VideoInfo;
using WPFMediaKit.DirectShow.Controls;

namespace Sytazo.MediaDevice.Services
{
    /// <summary>
    /// 视频输入设备服务
    /// </summary>
    public class VideoInputService
    {
        /// <summary>
        /// The formats the virtual camera reports, in its own order.
        /// </summary>
        private static readonly Resolution[] VirtualCameraFormats =
        {
            new Resolution(1280, 720), new Resolution(640, 480), new Resolution(1920, 1080),
            new Resolution(320, 240), new Resolution(800, 600)
        };

        /// <summary>
        /// 获取摄像头所有可用分辨率，从小到大；未知路径返回空列表
        /// </summary>
        public IList<Resolution> GetAllAvailableResolution(string path)
        {
            if (!MultimediaUtil.VideoInputsDevicePaths.Contains(path))
            {
                return new List<Resolution>();
            }

            return VirtualCameraFormats.OrderBy(r => r.Width * r.Height).ToList();
        }
    }
}
