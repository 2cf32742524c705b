/*
 * Exports a runnable sign-in program by copying the program folder, the current configuration file
 * and the Temp image folder into one target folder.
 */
using System.IO;

namespace Sytazo.EasiSign.Utils
{
    /// <summary>
    /// 导出签到程序
    /// </summary>
    public static class EasiSignCreator
    {
        /// <summary>
        /// 在文件夹中写入可运行的签到程序：程序文件夹的文件（EasiSign.Editor.exe 除外，否则签到程序会自行退出）、
        /// 配置文件与 Temp 中的图片。文件夹为空（对话框已取消）时不做任何事。
        /// </summary>
        public static void CreateEasiSign(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }
            var config = EditorServiceManager.AppConfigService;
            CopyFolder(config.AppStartDir, folder);
            // The export uses the same layout as the data folder, with the ini file and Temp side
            // by side, which matches the sign-in program using its own folder as its data folder.
            // Overwrite replaces any ini copied from the program folder, and a missing
            // configuration file makes File.Copy throw.
            File.Copy(config.ConfigFilePath, Path.Combine(folder, "EasiSign.ini"), true);
            if (Directory.Exists(config.AppDataTempFolderPath))
            {
                CopyFolder(config.AppDataTempFolderPath, Path.Combine(folder, "Temp"));
            }
        }

        private static void CopyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
            {
                var name = Path.GetFileName(file);
                if (name != "EasiSign.Editor.exe")
                {
                    File.Copy(file, Path.Combine(target, name), true);
                }
            }
            foreach (var directory in Directory.GetDirectories(source))
            {
                CopyFolder(directory, Path.Combine(target, Path.GetFileName(directory)));
            }
        }
    }
}
