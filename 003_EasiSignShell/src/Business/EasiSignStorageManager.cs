/*
 * Deletes files under the app data Temp folder that neither the signing configuration nor the
 * signed-page list still points to. ClearUnusedResources wraps the work so that any exception,
 * such as a missing Temp folder, is logged rather than thrown. A failure part way through leaves
 * the files deleted so far removed. ClearUnusedFiles collects the configured image paths and the
 * page image paths, rebases them onto the current data folder and then deletes every other file in
 * Temp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EasiSign.Foundation.Services;
using Sytazo.EasiSign.Utils;
using Sytazo.IO.Log;

namespace EasiSign.Business
{
    /// <summary>
    /// 签到程序的存储管理
    /// </summary>
    public static class EasiSignStorageManager
    {
        /// <summary>
        /// 删除 Temp 目录下配置和签名页列表文件都未引用的文件
        /// </summary>
        public static void ClearUnusedResources()
        {
            try
            {
                ClearUnusedFiles();
            }
            catch (Exception e)
            {
                LogService.WriteError(e);
            }
        }

        private static void ClearUnusedFiles()
        {
            var config = EditorServiceManager.AppConfigService;
            var paths = new[] { config.ContentBackgroundString, config.DefaultContentBackgroundString, config.SingleCoverString, config.DoubleCoverString, config.SinglePageContentString, config.DoublePageContentString }
                .Select(key => config.EasiSignConfigurator.GetString(key, null)).ToList();
            if (File.Exists(PageList.FilePath))
            {
                // Load replaces the shared PageList.Pages list with the file's contents. Without a
                // file, whatever Pages already holds is used.
                PageList.Load();
            }
            paths.AddRange(PageList.Pages.SelectMany(page => new[] { page.ImagePath, page.NormalImagePath }));
            //与 App 一样按 "Temp" 重定位到当前数据文件夹（未重定位的编辑器路径仍指向本文件夹的副本）
            var used = new HashSet<string>(paths.Where(path => path != null && path.Contains("Temp"))
                .Select(path => Path.GetFullPath(Path.Combine(config.AppDataFolderPath, path.Substring(path.LastIndexOf("Temp", StringComparison.Ordinal))))), StringComparer.OrdinalIgnoreCase)
            {
                // The list file is kept even when it sits under Temp.
                Path.GetFullPath(PageList.FilePath)
            };
            // SearchOption.AllDirectories also checks files in Temp's subfolders, but folders
            // themselves are never removed.
            foreach (var file in Directory.GetFiles(config.AppDataTempFolderPath, "*", SearchOption.AllDirectories))
            {
                if (!used.Contains(Path.GetFullPath(file)))
                {
                    File.Delete(file);
                }
            }
        }
    }
}
