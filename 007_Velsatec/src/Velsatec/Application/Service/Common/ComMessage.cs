namespace Velsatec.Application.Service.Common
{
    /// <summary>
    /// 程序与升级服务之间的消息（一条JSON一行）
    /// </summary>
    public class ComMessage
    {
        /// <summary>
        /// 发送请求的程序名；服务的回答带着提问者的程序名
        /// </summary>
        public string AppName { get; set; }

        public MessageType MessageType { get; set; }

        /// <summary>
        /// 服务的回答；请求中为null
        /// </summary>
        public ComMessageEventArgs EventArgs { get; set; }
    }

    /// <summary>
    /// 服务回答的内容
    /// </summary>
    public class ComMessageEventArgs
    {
        public UpdateResult Result { get; set; }

        /// <summary>
        /// 进度，0到1
        /// </summary>
        public double Progress { get; set; }

        /// <summary>
        /// 错误信息；Updatable时为PrepareUpdateInfo的JSON
        /// </summary>
        public string Exception { get; set; }
    }

    /// <summary>
    /// 请求类型
    /// </summary>
    public enum MessageType
    {
        SoftwareCheckUpdate,
        PrepareUpdate,
        BeginUpdate,
        ExitProcessCount
    }

    /// <summary>
    /// 回答类型
    /// </summary>
    public enum UpdateResult
    {
        Progress,
        Updatable,
        NetworkUnavailable,
        NetworkError,
        DownloaderComplete
    }

    /// <summary>
    /// 支持的软件
    /// </summary>
    public static class SupportSoftware
    {
        /// <summary>
        /// 升级服务的名字，也是它的进程名
        /// </summary>
        public const string VelsatecService = "VelsatecService";
    }
}
