/*
 * Keeps a key/value file in memory: the constructor loads it through IniFile, reads convert the
 * stored string to the requested type, and every write rewrites the whole file. One lock guards
 * both the dictionary and the file write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sytazo.IO.Configuration
{
    /// <summary>
    /// 配置器：在一个文件中保存 key=value 行，每次设置都写回文件。
    /// </summary>
    public class Configurator
    {
        private readonly string _filePath;
        private readonly Dictionary<string, string> _values;
        private readonly object _lock = new object();

        public Configurator(string filePath)
        {
            _filePath = filePath;
            _values = new Dictionary<string, string>();
            // When a key appears more than once in the file, the last value wins.
            foreach (var pair in IniFile.Read(filePath))
                _values[pair.Key] = pair.Value;
        }

        #region 读取

        /// <summary>
        /// 读取并转换为 T；键不存在或无法转换时返回默认值。
        /// </summary>
        public T Get<T>(string key, T defaultValue)
        {
            string value;
            lock (_lock)
                if (!_values.TryGetValue(key, out value))
                    return defaultValue;
            try
            {
                // Convert.ChangeType uses the current culture; for int, "42" becomes 42, while
                // "abc" throws and the default value is returned.
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public string GetString(string key, string defaultValue) => Get(key, defaultValue);

        #endregion

        #region 写入

        public void SetString(string key, string value) => Set(key, value);

        public void SetInt32(string key, int value) => Set(key, value.ToString());

        private void Set(string key, string value)
        {
            lock (_lock)
            {
                _values[key] = value;
                var folder = Path.GetDirectoryName(Path.GetFullPath(_filePath));
                Directory.CreateDirectory(folder);
                // The whole dictionary is written in its enumeration order; the folder is created
                // first so the first save into a new data folder succeeds.
                File.WriteAllLines(_filePath, _values.Select(p => p.Key + "=" + p.Value));
            }
        }

        #endregion
    }
}
