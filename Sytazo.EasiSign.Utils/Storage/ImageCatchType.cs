/*
 * Image kinds, each mapped by EditorStorage.SaveImage to its own configuration key.
 */
namespace Sytazo.EasiSign.Utils.Storage
{
    /// <summary>
    /// 编辑器保存的图片种类
    /// </summary>
    public enum ImageCatchType
    {
        ContentBackground,
        SingleCover,
        DoubleCover,
        SingleContent,
        DoubleContent
    }
}
