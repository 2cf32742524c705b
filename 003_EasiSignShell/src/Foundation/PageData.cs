/*
 * Holds the signed pages and stores them as XML through one shared XmlSerializer. FilePath is
 * worked out again on every access from the configured list name, so Save and Load follow any
 * change to that setting. Save overwrites the file with Pages. Load swaps in a new list object, so
 * anything still holding the old list keeps showing the old pages.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Sytazo.EasiSign.Utils;

namespace EasiSign.Foundation.Services
{
    /// <summary>
    /// 一页签名：ImagePath 为显示时的整页图片，NormalImagePath 为仅有笔迹的图片。
    /// </summary>
    public class PageData
    {
        public string ImagePath { get; set; }

        public string NormalImagePath { get; set; }
    }

    /// <summary>
    /// 已签名页的列表，保存为 AppStoragePath 下的 ArrayOfPageData 文件（不含 WPF 类型）。
    /// </summary>
    public static class PageList
    {
        /// <summary>
        /// Creating a serializer is costly, so one static instance serves every Save and Load.
        /// </summary>
        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(List<PageData>));

        /// <summary>
        /// 已签名的页
        /// </summary>
        public static List<PageData> Pages { get; private set; } = new List<PageData>();

        /// <summary>
        /// 列表文件：AppStoragePath 下 NewestListString 所存的文件名，默认 list1.xml
        /// </summary>
        public static string FilePath
        {
            get
            {
                var config = EditorServiceManager.AppConfigService;
                // If no list name is stored, the file is "list1.xml" in AppStoragePath.
                return Path.Combine(config.AppStoragePath, config.EasiSignConfigurator.GetString(config.NewestListString, "list1.xml"));
            }
        }

        /// <summary>
        /// 写入列表文件
        /// </summary>
        public static void Save()
        {
            // File.Create truncates an existing list, so the file always holds exactly the current
            // Pages.
            using (var stream = File.Create(FilePath))
            {
                _serializer.Serialize(stream, Pages);
            }
        }

        /// <summary>
        /// 从列表文件读回各页
        /// </summary>
        public static void Load()
        {
            using (var stream = File.OpenRead(FilePath))
            {
                // This assigns a new list rather than filling the existing one.
                Pages = (List<PageData>)_serializer.Deserialize(stream);
            }
        }
    }
}
