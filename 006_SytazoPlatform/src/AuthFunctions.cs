/*
 * Gives UI features an AuthFunctionLevel in two independent ways: an attached property set on
 * elements, defaulting to Free, and a process-wide name-to-level dictionary.
 * AuthLevelToVisibilityConverter reads the dictionary when it is bound to a string.
 */
using System.Collections.Generic;
using System.Windows;

namespace Sytazo.Platform
{
    /// <summary>
    /// 管理授权功能信息。
    /// </summary>
    public static class AuthFunctions
    {
        public static readonly DependencyProperty AuthLevelProperty =
            DependencyProperty.RegisterAttached("AuthLevel", typeof(AuthFunctionLevel), typeof(AuthFunctions),
                new PropertyMetadata(AuthFunctionLevel.Free));

        #region Attached Properties

        public static void SetAuthLevel(DependencyObject element, AuthFunctionLevel value)
        {
            element.SetValue(AuthLevelProperty, value);
        }

        public static AuthFunctionLevel GetAuthLevel(DependencyObject element)
        {
            return (AuthFunctionLevel)element.GetValue(AuthLevelProperty);
        }

        #endregion

        #region Functions Dictionary

        /// <summary>
        /// Shared static map. SetLevel overwrites an existing key rather than throwing on a
        /// duplicate.
        /// </summary>
        private static readonly Dictionary<string, AuthFunctionLevel> AuthFunctionLevelDictionary = new Dictionary<string, AuthFunctionLevel>();

        public static void SetLevel(string key, AuthFunctionLevel value)
        {
            AuthFunctionLevelDictionary[key] = value;
        }

        public static AuthFunctionLevel GetLevel(string key)
        {
            // Unknown names fall back to Free instead of throwing. A null key throws
            // ArgumentNullException from the dictionary.
            if (AuthFunctionLevelDictionary.ContainsKey(key))
                return AuthFunctionLevelDictionary[key];
            return AuthFunctionLevel.Free;
        }

        #endregion
    }
}
