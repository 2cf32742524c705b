/*
 * Holds the application's local settings and web connection settings, and reads and writes them as
 * one JSON document. The parameterless constructor uses Param.json in the program's base
 * directory, and the other constructor takes any path. Construction loads the file if it exists,
 * so settings are ready as soon as the object is built. Save writes the current AppParam and
 * WebParam values back to the same path.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json;
using Velsatec.Application.Service.Common.Update_;

namespace Velsatec.Application.Service.Common
{
    /// <summary>
    /// 本地配置文件
    /// </summary>
    public class AppParam
    {
        public string InstallPath { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
    }

    /// <summary>
    /// 参数类
    /// </summary>
    public class WebParam
    {
        public string ServerUri { get; set; }
        public string ServerUpdate { get; set; }
        public string Uid { get; set; }
        public string PlatForm { get; set; }
        public string VersionCode { get; set; }
        public string DeviceMac { get; set; }
        public int TimeOut { get; set; }
    }

    /// <summary>
    /// 参数接口
    /// </summary>
    public interface IParam
    {
        AppParam AppParam { get; }
        WebParam WebParam { get; }

        /// <summary>
        /// 保存到本地配置文件
        /// </summary>
        void Save();
    }

    /// <summary>
    /// 参数：读自本地配置文件（默认为程序目录下的Param.json）
    /// </summary>
    public class Param : IParam
    {
        private readonly string _path;

        public AppParam AppParam { get; set; } = new AppParam();
        /// <summary>
        /// TimeOut starts at 30000 and keeps that value when the loaded JSON has no TimeOut entry.
        /// </summary>
        public WebParam WebParam { get; set; } = new WebParam { TimeOut = 30000 };

        public Param() : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Param.json"))
        {
        }

        public Param(string path)
        {
            _path = path;
            if (File.Exists(path))
            {
                // PopulateObject fills this existing instance in place, so any key missing from
                // the file leaves the default set by the property initialisers.
                JsonConvert.PopulateObject(File.ReadAllText(path), this);
            }
        }

        public void Save()
        {
            // The file is overwritten as a whole with indented JSON holding the AppParam and
            // WebParam properties; the private _path field is not written.
            File.WriteAllText(_path, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }
}
