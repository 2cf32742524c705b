namespace Velsatec.Application.Service.Common.UpdateInfo_
{
    /// <summary>
    /// 升级准备信息
    /// </summary>
    public class PrepareUpdateInfo
    {
        /// <summary>
        /// 升级包已下载并解压
        /// </summary>
        public bool IsPreparationCompleted { get; set; }
    }
}
