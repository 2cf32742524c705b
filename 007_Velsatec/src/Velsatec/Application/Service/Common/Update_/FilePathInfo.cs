/*
 * Works out the folders and files used during an update, all under the install path taken from the
 * settings. The folders for the old and new versions are named after their version codes and must
 * lie inside the install folder. The package file and its extraction folder are both named after
 * the last segment of the download URL.
 */
using System;
using System.IO;
using Velsatec.Application.Service.Common;

namespace Velsatec.Application.Service.Common.Update_
{
    /// <summary>
    /// FilePathInfo类
    /// </summary>
    public class FilePathInfo
    {
        /// <summary>
        /// 安装路径
        /// </summary>
        public string InstallPath { get; set; }

        /// <summary>
        /// 源包路径
        /// </summary>
        public string OriginPackagePath { get; set; }
        /// <summary>
        /// 目标包路径
        /// </summary>
        public string TargetPackagePath { get; set; }
        /// <summary>
        /// 升级包下载路径
        /// </summary>
        public string UpdatePackagePath { get; set; }
        /// <summary>
        /// 升级包文件夹路径
        /// </summary>
        public string UpdatePackageFolderPath { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="param">参数类Param</param>
        /// <param name="updateInfo">升级信息类UpdateInfo</param>
        public FilePathInfo(IParam param,UpdateInfo updateInfo)
        {
            InstallPath = param.AppParam.InstallPath;
            
            OriginPackagePath = CombineWithinInstallPath(InstallPath, updateInfo.OriginVersionCode);
            TargetPackagePath = CombineWithinInstallPath(InstallPath, updateInfo.TargetVersionCode);
            // For a URL ending in "/pkg/v2.zip", the package is saved as "v2.zip" in the install
            // folder.
            UpdatePackagePath = Path.Combine(InstallPath, Path.GetFileName(updateInfo.DownloadUrl));
            // With that same URL, the extraction folder is named "v2", which is the file name
            // without its extension.
            UpdatePackageFolderPath = Path.Combine(InstallPath, Path.GetFileNameWithoutExtension(updateInfo.DownloadUrl));
        }

        private static string CombineWithinInstallPath(string basePath, string name)
        {
            var combined = Path.Combine(basePath, name);
            // An empty base path resolves to the current directory. The trailing separator stops
            // "C:\App" from matching a path such as "C:\App2\x".
            var baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(combined);
            // For example, the name "..\x" under "C:\App" resolves to "C:\x", which fails this
            // case-insensitive prefix test and throws.
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Path is outside the install folder.", "name");
            }
            // The combined path is returned as built, not in its resolved full form.
            return combined;
        }
    }
}
