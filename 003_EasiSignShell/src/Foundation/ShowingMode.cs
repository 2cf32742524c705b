/*
 * The two display modes; Single is 0 and Double is 1.
 */
namespace EasiSign.Foundation.Services
{
    /// <summary>
    /// 签到本的显示模式（单页或双页）。
    /// </summary>
    public enum ShowingMode
    {
        Single = 0,
        Double = 1,
    }
}
