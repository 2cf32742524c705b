/*
 * Posts usage records as JSON to a configured server and keeps failed records for a later retry.
 * PostFixedData builds one record and queues it in memory if the post fails. Save appends the
 * queue to a cache file, one record per line. PostCacheData later sends that file's whole content
 * in one request and empties the file only when the post succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Velsatec.Application.Service.Common.Update_;

namespace Velsatec.Application.Service.Common.UserAnalyze
{
    /// <summary>
    /// 用户统计：发送到WebParam.ServerUri；发送失败的数据排队，可存入缓存文件稍后再发
    /// </summary>
    public class LycheeShareUserAnalyze
    {
        #region 字段

        private readonly IParam _param;
        private readonly string _cacheFile;
        /// <summary>
        /// Records whose post failed; they live only in memory until Save writes them out.
        /// </summary>
        private readonly List<string> _queue = new List<string>();

        #endregion

        public LycheeShareUserAnalyze() : this(new Param())
        {
        }

        /// <param name="param">参数；缓存文件UserAnalyze.cache在安装目录（未设置时在程序目录）</param>
        public LycheeShareUserAnalyze(IParam param)
        {
            _param = param;
            _cacheFile = Path.Combine(string.IsNullOrEmpty(param.AppParam.InstallPath) ? AppDomain.CurrentDomain.BaseDirectory : param.AppParam.InstallPath,
                "UserAnalyze.cache");
        }

        /// <summary>
        /// 发送本机的固定数据（程序、版本、平台、用户、Mac）；发送失败时排队
        /// </summary>
        public void PostFixedData()
        {
            var webParam = _param.WebParam;
            webParam.VersionCode = _param.AppParam.AppVersion;
            webParam.DeviceMac = Mac.GetMac();
            // The anonymous type takes its property names from the member names, giving the keys
            // AppName, VersionCode, PlatForm, Uid, DeviceMac and Time.
            var data = new { _param.AppParam.AppName, webParam.VersionCode, webParam.PlatForm, webParam.Uid, webParam.DeviceMac, Time = DateTime.Now }.ToJsonString();
            if (!Post(data))
            {
                _queue.Add(data);
            }
        }

        /// <summary>
        /// 把队列写入缓存文件（一条一行）
        /// </summary>
        public void Save()
        {
            // Appends rather than overwrites, so unsent records saved by earlier runs are kept;
            // the file is created if it is missing.
            File.AppendAllLines(_cacheFile, _queue);
            _queue.Clear();
        }

        /// <summary>
        /// 发送缓存的数据；服务器收下后清空缓存文件
        /// </summary>
        public void PostCacheData()
        {
            if (!File.Exists(_cacheFile))
            {
                return;
            }
            var data = File.ReadAllText(_cacheFile);
            if (data.Length > 0 && Post(data))
            {
                // The file is truncated instead of deleted, leaving an empty file that the Length
                // check skips next time.
                File.WriteAllText(_cacheFile, string.Empty);
            }
        }

        private bool Post(string data)
        {
            try
            {
                var request = WebRequest.Create(_param.WebParam.ServerUri);
                request.Method = "POST";
                request.ContentType = "application/json";
                // Zero or a negative value leaves the request's default timeout in place.
                if (_param.WebParam.TimeOut > 0)
                {
                    request.Timeout = _param.WebParam.TimeOut;
                }
                var bytes = Encoding.UTF8.GetBytes(data);
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                request.GetResponse().Close();
                return true;
            }
            catch (Exception)
            {
                // Any failure counts as not sent, such as no network, a timeout, or an error
                // status that makes GetResponse throw.
                return false;
            }
        }
    }
}
