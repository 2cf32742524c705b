/*
 * Copies an image chosen in the editor into the data folder's Temp folder under a fresh name and
 * records the copy's absolute path in the configuration key for its kind.
 */
using System;
using System.IO;

namespace Sytazo.EasiSign.Utils.Storage
{
    /// <summary>
    /// 编辑器的图片存储：图片复制到 Temp 文件夹，副本路径写入配置
    /// </summary>
    public class EditorStorage
    {
        /// <summary>
        /// 复制图片（相对程序文件夹的路径或绝对路径）到 AppDataTempFolderPath，并将副本路径存入该种类的配置键
        /// </summary>
        public void SaveImage(string path, ImageCatchType type)
        {
            var config = EditorServiceManager.AppConfigService;
            // Path.Combine returns path unchanged when it is already absolute; a relative path is
            // resolved from the program folder.
            var source = Path.Combine(config.AppStartDir, path);
            // 副本名不含 "Temp"，签到程序以 LastIndexOf("Temp") 重定位路径
            var copy = Path.Combine(Directory.CreateDirectory(config.AppDataTempFolderPath).FullName,
                Guid.NewGuid().ToString("N") + Path.GetExtension(source));
            // The new name is 32 hex digits plus the source's extension, so a.png becomes
            // <guid>.png. Hex digits cannot spell Temp, so the relocation search always finds the
            // folder name.
            File.Copy(source, copy, true);
            switch (type)
            {
                case ImageCatchType.ContentBackground:
                    // A content background is stored as both the current and the default
                    // background.
                    config.EasiSignConfigurator.SetString(config.ContentBackgroundString, copy);
                    config.EasiSignConfigurator.SetString(config.DefaultContentBackgroundString, copy);
                    break;
                case ImageCatchType.SingleCover:
                    config.EasiSignConfigurator.SetString(config.SingleCoverString, copy);
                    break;
                case ImageCatchType.DoubleCover:
                    config.EasiSignConfigurator.SetString(config.DoubleCoverString, copy);
                    break;
                case ImageCatchType.SingleContent:
                    config.EasiSignConfigurator.SetString(config.SinglePageContentString, copy);
                    break;
                case ImageCatchType.DoubleContent:
                    config.EasiSignConfigurator.SetString(config.DoublePageContentString, copy);
                    break;
            }
        }
    }
}
