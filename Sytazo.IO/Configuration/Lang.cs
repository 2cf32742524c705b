/*
 * Translates a key through the texts CultureManager loaded, so untranslated keys show as
 * themselves; a null key returns null.
 */
namespace Sytazo.IO.Configuration
{
    /// <summary>
    /// 多语言文本。
    /// </summary>
    public static class Lang
    {
        /// <summary>
        /// 返回当前语言中该键的文本；没有时返回键本身。
        /// </summary>
        public static string Get(string key)
        {
            return key != null && CultureManager.Texts.TryGetValue(key, out var text) ? text : key;
        }
    }
}
