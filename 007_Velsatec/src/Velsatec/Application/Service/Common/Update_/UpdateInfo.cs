using Newtonsoft.Json;

namespace Velsatec.Application.Service.Common.Update_
{
    /// <summary>
    /// 升级信息（服务器的回答）
    /// </summary>
    public class UpdateInfo
    {
        /// <summary>
        /// 源版本号
        /// </summary>
        public string OriginVersionCode { get; set; }

        /// <summary>
        /// 目标版本号（服务器的回答中名为 TargtargetVersionCode）
        /// </summary>
        [JsonProperty("TargtargetVersionCode")]
        public string TargetVersionCode { get; set; }

        /// <summary>
        /// 升级包下载地址
        /// </summary>
        public string DownloadUrl { get; set; }
    }
}
