/*
 * Holds the current language's texts. The language list comes from LanguageConfigFile, and
 * SetCurrentCulture loads the chosen language's file into a fresh dictionary that Lang.Get reads.
 * Until both paths are set, the list is empty and no texts load.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sytazo.IO.Configuration
{
    /// <summary>
    /// 语言管理：LanguageConfigFile 以 name=显示名 行列出各语言，各语言的文本是 CultureDirectory 中 &lt;name&gt;.ini 的 key=value 行。
    /// </summary>
    public static class CultureManager
    {
        #region 属性

        /// <summary>
        /// 存放各语言文件的目录。
        /// </summary>
        public static string CultureDirectory { get; set; }

        /// <summary>
        /// 列出各语言的文件（Lang.ini）。
        /// </summary>
        public static string LanguageConfigFile { get; set; }

        /// <summary>
        /// LanguageConfigFile 列出的语言（名称，显示名），按文件中的顺序。
        /// </summary>
        public static List<KeyValuePair<string, string>> Cultures => IniFile.Read(LanguageConfigFile);

        /// <summary>
        /// 当前语言的文本。
        /// </summary>
        internal static Dictionary<string, string> Texts { get; private set; } = new Dictionary<string, string>();

        #endregion

        /// <summary>
        /// 切换到指定语言；名称为空或未列出时使用列出的第一种语言。
        /// </summary>
        public static void SetCurrentCulture(string name)
        {
            // The language list is re-read from disk on each call.
            var cultures = Cultures.Select(p => p.Key).ToList();
            if (!cultures.Contains(name))
                name = cultures.FirstOrDefault();
            var texts = new Dictionary<string, string>();
            // When no languages are listed, name stays null and the texts stay empty.
            if (name != null)
                foreach (var pair in IniFile.Read(Path.Combine(CultureDirectory, name + ".ini")))
                    texts[pair.Key] = pair.Value;
            // The dictionary is replaced only after it is filled, so readers never see a
            // half-loaded language.
            Texts = texts;
        }
    }
}
