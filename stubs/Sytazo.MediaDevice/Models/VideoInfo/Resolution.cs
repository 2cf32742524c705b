// Stand-in for Sytazo.MediaDevice (camera capabilities): a resolution a camera can deliver.
namespace Sytazo.MediaDevice.Models.VideoInfo
{
    /// <summary>
    /// 摄像头支持的分辨率
    /// </summary>
    public class Resolution
    {
        public Resolution(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }

        public double Height { get; }
    }
}
