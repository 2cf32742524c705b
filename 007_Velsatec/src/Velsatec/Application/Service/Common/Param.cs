using Microsoft.Win32;
using Velsatec.Application.Service.Common.Update_;

namespace Velsatec.Application.Service.Common
{
    /// <summary>
    /// 本地配置文件
    /// </summary>
    public class AppParam
    {
        public string InstallPath { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
    }

    /// <summary>
    /// 参数类
    /// </summary>
    public class WebParam
    {
        public string ServerUri { get; set; }
        public string ServerUpdate { get; set; }
        public string Uid { get; set; }
        public string PlatForm { get; set; }
        public string VersionCode { get; set; }
        public string DeviceMac { get; set; }
        public int TimeOut { get; set; }
    }

}
