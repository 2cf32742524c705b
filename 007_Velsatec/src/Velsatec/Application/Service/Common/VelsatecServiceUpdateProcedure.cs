/*
 * Runs an update in three stages: ask the server for a newer version, download and unpack the
 * package, then lay the new files over a copy of the current version's folder and save the new
 * version number. Update chains the stages, reports progress between them and turns every
 * exception into false. The public stages can also be called one by one in that order, passing on
 * the UpdateInfo and FilePathInfo that each stage returns.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Velsatec.Application.Service.Common.Update_;
using Velsatec.Application.Service.Common.Update_.DownloadTools;
using Velsatec.Application.Service.Common.Zip;

namespace Velsatec.Application.Service.Common
{
    /// <summary>
    /// 升级流程：查询、下载解压、安装
    /// </summary>
    public static class VelsatecServiceUpdateProcedure
    {
        /// <summary>
        /// 按本地配置文件的参数升级
        /// </summary>
        /// <returns>已升级返回true</returns>
        public static bool Update()
        {
            return Update(new Param());
        }

        /// <summary>
        /// 升级：没有新版本、网络不可用、下载失败或配置有误时返回false
        /// </summary>
        /// <param name="param">参数</param>
        /// <param name="progress">进度回调（0到1）</param>
        public static bool Update(IParam param, Action<double> progress = null)
        {
            try
            {
                var updateInfo = GetUpdateInfo(param);
                if (updateInfo == null)
                {
                    return false;
                }
                // Progress marks are 0.25 after the query, 0.75 after download and unpacking, and
                // 1 after install.
                progress?.Invoke(0.25);
                var filePathInfo = Prepare(param, updateInfo);
                if (filePathInfo == null)
                {
                    return false;
                }
                progress?.Invoke(0.75);
                Install(param, updateInfo, filePathInfo);
                progress?.Invoke(1);
                return true;
            }
            catch (Exception)
            {
                // An exception from any stage ends the update with false, including a WebException
                // from the query.
                return false;
            }
        }

        /// <summary>
        /// 向升级服务器查询比本地版本新的版本
        /// </summary>
        /// <returns>升级信息；没有新版本时为null。服务器不可达时抛出WebException</returns>
        public static UpdateInfo GetUpdateInfo(IParam param)
        {
            // Both values are escaped; for example, an app name "My App" is sent as app=My%20App.
            var request = WebRequest.Create(param.WebParam.ServerUpdate + "?app=" + Uri.EscapeDataString(param.AppParam.AppName)
                                            + "&version=" + Uri.EscapeDataString(param.AppParam.AppVersion));
            if (param.WebParam.TimeOut > 0)
            {
                request.Timeout = param.WebParam.TimeOut;
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                var json = reader.ReadToEnd();
                // An empty or whitespace body means there is no newer version; a body holding the
                // JSON literal null also yields null.
                return string.IsNullOrWhiteSpace(json) ? null : json.ToObject<UpdateInfo>();
            }
        }

        /// <summary>
        /// 下载升级包（续传）并解压
        /// </summary>
        /// <returns>路径信息；下载失败时为null</returns>
        public static FilePathInfo Prepare(IParam param, UpdateInfo updateInfo)
        {
            var filePathInfo = new FilePathInfo(param, updateInfo);
            if (!HttpWebRequestTool.Download(updateInfo.DownloadUrl, filePathInfo.UpdatePackagePath))
            {
                return null;
            }
            // The package is unzipped into a folder of its own, which Install later copies from
            // and then deletes.
            ZipCorporation.DeCompressionZip(filePathInfo.UpdatePackagePath, filePathInfo.UpdatePackageFolderPath);
            // 完整的包不留下：再次准备时续传会请求包末尾之后的范围而失败
            File.Delete(filePathInfo.UpdatePackagePath);
            return filePathInfo;
        }

        /// <summary>
        /// 安装：源版本目录复制到目标版本目录，解压的文件覆盖其上，参数改为目标版本并保存
        /// </summary>
        public static void Install(IParam param, UpdateInfo updateInfo, FilePathInfo filePathInfo)
        {
            // The current version is copied first, then the unpacked files with overwrite, so
            // files missing from the package keep their current copies and files in it replace
            // them.
            CopyFolder(filePathInfo.OriginPackagePath, filePathInfo.TargetPackagePath);
            CopyFolder(filePathInfo.UpdatePackageFolderPath, filePathInfo.TargetPackagePath);
            Directory.Delete(filePathInfo.UpdatePackageFolderPath, true);
            // The version is changed and saved only after all copying has succeeded, so an earlier
            // failure leaves the stored version as it was.
            param.AppParam.AppVersion = updateInfo.TargetVersionCode;
            param.Save();
        }

        /// <summary>
        /// Recursive copy that overwrites existing files and also creates empty subfolders.
        /// </summary>
        private static void CopyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
            foreach (var folder in Directory.GetDirectories(source))
            {
                CopyFolder(folder, Path.Combine(target, Path.GetFileName(folder)));
            }
        }
    }
}
