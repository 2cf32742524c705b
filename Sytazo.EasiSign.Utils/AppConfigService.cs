/*
 * Holds settings shared by the editor and the sign-in program: fixed key names for the
 * configuration file, folder paths, a cached Configurator for the ini file in the data folder, and
 * the interface language. The data-folder paths and the Configurator are recomputed from
 * AppDataFolderPath on each access, so setting that folder redirects all later reads and writes.
 * Language handling relies on InitializeLanguage having pointed CultureManager at the language
 * files first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Sytazo.IO.Configuration;

namespace Sytazo.EasiSign.Utils
{
    /// <summary>
    /// 编辑器与签到程序共用的配置服务：配置键名、路径、配置文件与界面语言
    /// </summary>
    public class AppConfigService : INotifyPropertyChanged
    {
        #region Fields

        private string _appDataFolderPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EasiSign");

        private Configurator _easiSignConfigurator;

        /// <summary>
        /// The file path the cached configurator was built from; when it differs from
        /// ConfigFilePath, the getter builds a new configurator.
        /// </summary>
        private string _easiSignConfiguratorPath;

        #endregion

        #region 配置键名

        /// <summary>
        /// These names are the keys in the ini file; renaming one makes values saved under the old
        /// name unreachable.
        /// </summary>
        public string PwdString { get; } = "Password";
        public string ContentBackgroundString { get; } = "ContentBackground";
        public string DefaultContentBackgroundString { get; } = "DefaultContentBackground";
        public string DoubleCoverString { get; } = "DoubleCover";
        public string SingleCoverString { get; } = "SingleCover";
        public string DoublePageContentString { get; } = "DoublePageContent";
        public string SinglePageContentString { get; } = "SinglePageContent";
        public string LanguageString { get; } = "Language";
        public string NewestListString { get; } = "NewestList";
        public string TitleString { get; } = "Title";
        public string TitleFontFamilyString { get; } = "TitleFontFamily";
        public string TitleFontSizeString { get; } = "TitleFontSize";
        public string TitleFontWeightString { get; } = "TitleFontWeight";
        public string TitleForegroundString { get; } = "TitleForeground";
        public string IsNextTimeNotShowString { get; } = "IsNextTimeNotShow";

        /// <summary>
        /// 签到程序以字面量 "ShowingMode"、"Double" 读回显示模式
        /// </summary>
        public string ShowingModeString { get; } = "ShowingMode";
        public string SingleModeString { get; } = "Single";
        public string DoubleModeString { get; } = "Double";

        #endregion

        #region 路径

        /// <summary>
        /// 程序所在文件夹
        /// </summary>
        public string AppStartDir
        {
            get { return AppDomain.CurrentDomain.SetupInformation.ApplicationBase; }
        }

        /// <summary>
        /// 数据文件夹，默认为用户的应用数据文件夹下的 EasiSign；签到程序将其设为程序所在文件夹
        /// </summary>
        public string AppDataFolderPath
        {
            get { return _appDataFolderPath; }
            set { _appDataFolderPath = value; }
        }

        /// <summary>
        /// 图片等临时数据的文件夹：AppDataFolderPath\Temp
        /// </summary>
        public string AppDataTempFolderPath
        {
            get { return Path.Combine(AppDataFolderPath, "Temp"); }
        }

        /// <summary>
        /// 签到页的存储文件夹：AppDataFolderPath\Temp\Storage，读取时创建
        /// </summary>
        public string AppStoragePath
        {
            // Directory.CreateDirectory does nothing when the folder already exists, and FullName
            // makes the result an absolute path.
            get { return Directory.CreateDirectory(Path.Combine(AppDataTempFolderPath, "Storage")).FullName; }
        }

        /// <summary>
        /// 当前数据文件夹下的 EasiSign.ini
        /// </summary>
        internal string ConfigFilePath
        {
            get { return Path.Combine(AppDataFolderPath, "EasiSign.ini"); }
        }

        #endregion

        #region 配置与语言

        /// <summary>
        /// 当前数据文件夹下 EasiSign.ini 的配置器；数据文件夹改变后换用新文件夹的配置
        /// </summary>
        public Configurator EasiSignConfigurator
        {
            get
            {
                // For example, after AppDataFolderPath is set to the program folder,
                // ConfigFilePath changes, so a new Configurator loads that folder's file. The old
                // instance is dropped, but its values were already written to the old file by each
                // Set.
                if (_easiSignConfigurator == null || _easiSignConfiguratorPath != ConfigFilePath)
                {
                    _easiSignConfiguratorPath = ConfigFilePath;
                    _easiSignConfigurator = new Configurator(_easiSignConfiguratorPath);
                }
                return _easiSignConfigurator;
            }
        }

        /// <summary>
        /// 界面语言：设置时存入配置、切换语言，并通知 PropertyChanged 与 LanguageChanged
        /// </summary>
        public string AppLang
        {
            get
            {
                // 尚未保存语言时，使用中的是 Lang.ini 列出的第一种语言
                var lang = EasiSignConfigurator.GetString(LanguageString, string.Empty);
                // Falls back to the first key in Lang.ini, or to an empty string when none is
                // listed; nothing is saved in that case.
                return string.IsNullOrEmpty(lang) ? Languages.Select(p => p.Key).FirstOrDefault() ?? string.Empty : lang;
            }
            set
            {
                // The value is saved first, then the culture switches and both notifications fire,
                // so handlers that read AppLang see the new value.
                EasiSignConfigurator.SetString(LanguageString, value);
                CultureManager.SetCurrentCulture(value);
                OnPropertyChanged("AppLang");
                LanguageChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Lang.ini 列出的语言（名称，显示名），供设置窗口的语言框使用
        /// </summary>
        public IList<KeyValuePair<string, string>> Languages
        {
            // Re-read from Lang.ini on every access through CultureManager.Cultures.
            get { return CultureManager.Cultures; }
        }

        /// <summary>
        /// 语言改变时发生，参数为新语言
        /// </summary>
        public event Action<string> LanguageChanged;

        /// <summary>
        /// 以程序文件夹下的 Resources\Lang 初始化语言，语言取自 AppLang
        /// </summary>
        public void InitializeLanguage()
        {
            var directory = Path.Combine(AppStartDir, "Resources", "Lang");
            // Both paths must be set before AppLang is evaluated below, because its fallback reads
            // the language list from LanguageConfigFile.
            CultureManager.CultureDirectory = directory;
            CultureManager.LanguageConfigFile = Path.Combine(directory, "Lang.ini");
            // Inside SetCurrentCulture, an unsaved or unlisted language ends up as the first
            // listed one.
            CultureManager.SetCurrentCulture(AppLang);
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
