/*
 * Tests the editor side: storing the encrypted password, copying pictures into the data folder's
 * temp, building the program package, switching languages and creating the storage folder. Each
 * test points the static EditorServiceManager.AppConfigService at a fresh data folder. Results are
 * read back through a separate Configurator on EasiSign.ini, so a value counts only once it is on
 * disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sytazo.EasiSign.Utils;
using Sytazo.EasiSign.Utils.Storage;
using Sytazo.IO.Configuration;
using Xunit;

namespace Sytazo.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// Points the shared configuration at a fresh data folder, never the user's own.
        /// </summary>
        private static AppConfigService UseNewDataFolder()
        {
            // Shared static instance; the new data folder holds for every later use in the test
            // run.
            var config = EditorServiceManager.AppConfigService;
            config.AppDataFolderPath = Path.Combine(Path.GetTempPath(), "sytazo-" + Guid.NewGuid().ToString("N"));
            return config;
        }

        private static Configurator StoredConfiguration(AppConfigService config)
        {
            // A new Configurator reads the file afresh instead of the in-memory configuration.
            return new Configurator(Path.Combine(config.AppDataFolderPath, "EasiSign.ini"));
        }

        private static string Picture()
        {
            // A unique name in the temp folder, so tests never share or overwrite a picture.
            var path = Path.Combine(Path.GetTempPath(), "sytazo-" + Guid.NewGuid().ToString("N") + ".png");
            // The tests compare this content byte for byte and never read it as an image.
            File.WriteAllBytes(path, new byte[] { 137, 80, 78, 71, 1, 2, 3 });
            return path;
        }

        [Fact]
        public void LotteryPasswordComesBackWithTheStoredKey()
        {
            var config = UseNewDataFolder();
            // The key is stored beside the password, and decryption below takes it from the file,
            // not from EncryptHelper.Key.
            config.EasiSignConfigurator.SetString("key", EncryptHelper.Key);
            config.EasiSignConfigurator.SetString(config.PwdString, EncryptHelper.EncryptString("123456", EncryptHelper.Key));
            var stored = StoredConfiguration(config);
            // The stored value is expected to differ from the plain text.
            Assert.NotEqual("123456", stored.Get(config.PwdString, "null"));
            Assert.Equal("123456", EncryptHelper.DecryptString(stored.Get(config.PwdString, "null"), stored.Get("key", (string)null)));
        }

        [Fact]
        public void SaveImageCopiesIntoTempAndStoresTheCopyUnderTheTypesKeys()
        {
            var config = UseNewDataFolder();
            var picture = Picture();
            // ContentBackground is expected under two keys, ContentBackgroundString and
            // DefaultContentBackgroundString, with the same copied path.
            EditorServiceManager.EditorStorage.SaveImage(picture, ImageCatchType.ContentBackground);
            // Templates give paths relative to the application folder.
            EditorServiceManager.EditorStorage.SaveImage(Path.Combine("Resources", "Lang", "Lang.ini"), ImageCatchType.DoubleContent);
            var stored = StoredConfiguration(config);
            var background = stored.Get(config.ContentBackgroundString, (string)null);
            Assert.Equal(background, stored.Get(config.DefaultContentBackgroundString, (string)null));
            Assert.Equal(config.AppDataTempFolderPath, Path.GetDirectoryName(background));
            // The copy lies directly in the data folder's temp and matches the source byte for
            // byte.
            Assert.Equal(File.ReadAllBytes(picture), File.ReadAllBytes(background));
            var content = stored.Get(config.DoublePageContentString, (string)null);
            Assert.Equal(config.AppDataTempFolderPath, Path.GetDirectoryName(content));
            // The relative path is resolved against AppStartDir, so the copy holds the
            // application's own Lang.ini text.
            Assert.Equal(File.ReadAllText(Path.Combine(config.AppStartDir, "Resources", "Lang", "Lang.ini")), File.ReadAllText(content));
            // Only the saved types' keys are written; the single cover key stays unset.
            Assert.Null(stored.Get(config.SingleCoverString, (string)null));
        }

        [Fact]
        public void CreateEasiSignWritesProgramWithoutEditorConfigurationAndPictures()
        {
            var config = UseNewDataFolder();
            EditorServiceManager.EditorStorage.SaveImage(Picture(), ImageCatchType.SingleCover);
            var copy = config.EasiSignConfigurator.Get(config.SingleCoverString, (string)null);
            // A file with the editor's name is put into the application folder so that its
            // exclusion can be checked; the finally block deletes it.
            var editor = Path.Combine(config.AppStartDir, "EasiSign.Editor.exe");
            var package = Path.Combine(Path.GetTempPath(), "sytazo-" + Guid.NewGuid().ToString("N"));
            File.WriteAllText(editor, "editor");
            try
            {
                // An empty target is expected to return without throwing.
                EasiSignCreator.CreateEasiSign(string.Empty);
                EasiSignCreator.CreateEasiSign(package);
                Assert.True(File.Exists(Path.Combine(package, "Sytazo.EasiSign.Utils.dll")));
                Assert.True(File.Exists(Path.Combine(package, "Resources", "Lang", "zh-CN.ini")));
                Assert.False(File.Exists(Path.Combine(package, "EasiSign.Editor.exe")));
                // The package carries the same EasiSign.ini text as the data folder.
                Assert.Equal(File.ReadAllText(Path.Combine(config.AppDataFolderPath, "EasiSign.ini")), File.ReadAllText(Path.Combine(package, "EasiSign.ini")));
                // The cover copy is expected inside the package, at the part of its path from the
                // last "Temp" onward.
                Assert.True(File.Exists(Path.Combine(package, copy.Substring(copy.LastIndexOf("Temp", StringComparison.Ordinal)))));
            }
            finally
            {
                File.Delete(editor);
                Directory.Delete(package, true);
            }
        }

        [Fact]
        public void AppLangStoresSwitchesTextsAndRaisesLanguageChanged()
        {
            var config = UseNewDataFolder();
            // With no language stored yet, the texts are Chinese and AppLang is zh-CN.
            config.InitializeLanguage();
            Assert.Equal("是", Lang.Get("EasiSign.Editor.Yes"));
            Assert.Equal(new[] { "zh-CN", "en-US" }, config.Languages.Select(language => language.Key));
            Assert.Equal("zh-CN", config.AppLang);
            string changed = null;
            var properties = new List<string>();
            Action<string> onChanged = language => changed = language;
            config.LanguageChanged += onChanged;
            config.PropertyChanged += (sender, e) => properties.Add(e.PropertyName);
            try
            {
                config.AppLang = "en-US";
            }
            finally
            {
                // The config is static, so the handler is removed even if the setter throws,
                // keeping it from firing in later tests.
                config.LanguageChanged -= onChanged;
            }
            Assert.Equal("en-US", changed);
            Assert.Contains("AppLang", properties);
            Assert.Equal("Yes", Lang.Get("EasiSign.Editor.Yes"));
            // The new language is written to the data folder's EasiSign.ini.
            Assert.Equal("en-US", StoredConfiguration(config).GetString(config.LanguageString, ""));
        }

        [Fact]
        public void AppStoragePathExistsOnceReadUnderTemp()
        {
            var config = UseNewDataFolder();
            // Reading the property makes the folder exist, directly under AppDataTempFolderPath.
            var storage = config.AppStoragePath;
            Assert.True(Directory.Exists(storage));
            Assert.Equal(config.AppDataTempFolderPath, Path.GetDirectoryName(storage));
        }
    }
}
