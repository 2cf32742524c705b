namespace Sytazo.Platform
{
    /// <summary>
    /// 表示授权类型。
    /// </summary>
    public enum AuthFunctionLevel
    {
        /// <summary>
        /// 免费的。
        /// </summary>
        Free,
        /// <summary>
        /// 专业版。
        /// </summary>
        Professional,//专业
    }

    /// <summary>
    /// 表示激活的结果。
    /// </summary>
    public enum ActivationResult
    {
        /// <summary>
        /// 未尝试过激活。
        /// </summary>
        NotDoneYet, // 未尝试过激活
        /// <summary>
        /// 激活成功。
        /// </summary>
        Succeeded, // 激活成功
        /// <summary>
        /// 激活失败，错误原因来自客户端。
        /// </summary>
        FailedByClient, // 激活失败，错误原因来自客户端
        /// <summary>
        /// 激活失败，错误原因来自服务器。
        /// </summary>
        FailedByServer, // 激活失败，错误原因来自服务器
        /// <summary>
        /// 激活失败，错误原因来自其他原因。
        /// </summary>
        FailedByOtherReason, // 激活失败，其他错误原因
    }
}
