/*
 * Parses key=value lines into pairs in file order; both the configuration and the language code
 * use it.
 */
using System.Collections.Generic;
using System.IO;

namespace Sytazo.IO.Configuration
{
    /// <summary>
    /// 读取 key=value 行的文件。
    /// </summary>
    internal static class IniFile
    {
        /// <summary>
        /// 按文件中的顺序返回各行的键值；文件不存在时为空。
        /// </summary>
        public static List<KeyValuePair<string, string>> Read(string path)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return pairs;
            foreach (var line in File.ReadAllLines(path))
            {
                var index = line.IndexOf('=');
                // Lines without '=' or starting with it are skipped. Only the key is trimmed, so
                // "Title = Hi" gives "Title" and " Hi", and duplicate keys are all kept.
                if (index > 0)
                    pairs.Add(new KeyValuePair<string, string>(line.Substring(0, index).Trim(), line.Substring(index + 1)));
            }
            return pairs;
        }
    }
}
