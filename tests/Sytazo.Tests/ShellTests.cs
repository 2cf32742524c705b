/*
 * Exercises the sign-in program's page list file and its resource clean-up against the shared
 * AppConfigService. PageList.Pages and the config are static, so each test first clears the list
 * and moves the data folder to a new path under the temp folder.
 */
using System;
using System.IO;
using System.Xml;
using EasiSign.Business;
using EasiSign.Foundation.Services;
using Sytazo.EasiSign.Utils;
using Xunit;

// The shell and the editor share one AppConfigService, whose data folder the tests repoint.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sytazo.Tests
{
    /// <summary>
    /// The sign-in program's page list and clean-up (no WPF: App and the brushes stay unloaded).
    /// </summary>
    public class ShellTests
    {
        /// <summary>
        /// The shell makes its own folder the data folder; a fresh folder stands for it.
        /// </summary>
        private static AppConfigService UseNewDataFolder()
        {
            // Only the path is set here; no folder is created.
            var config = EditorServiceManager.AppConfigService;
            config.AppDataFolderPath = Path.Combine(Path.GetTempPath(), "sytazo-" + Guid.NewGuid().ToString("N"));
            // The page list is static, so pages left by another test would otherwise be saved too.
            PageList.Pages.Clear();
            return config;
        }

        private static string Write(string folder, string name)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, name);
            return path;
        }

        [Fact]
        public void PageListFileHasTheLayoutAppRebasesAndReadsBack()
        {
            var config = UseNewDataFolder();
            // The newest-list setting names the file that Save writes: list7.xml in the storage
            // folder.
            config.EasiSignConfigurator.SetString(config.NewestListString, "list7.xml");
            var page = new PageData { ImagePath = Path.Combine(config.AppStoragePath, "a.png"), NormalImagePath = Path.Combine(config.AppStoragePath, "a_ink.png") };
            PageList.Pages.Add(page);
            PageList.Save();

            // What App.UpdateImagePathInList reads on a reopen.
            var xml = new XmlDocument();
            xml.Load(Path.Combine(config.AppStoragePath, "list7.xml"));
            // The checked layout: a root ArrayOfPageData holding exactly one PageData element,
            // whose ImagePath and NormalImagePath children carry the paths as text.
            var element = (XmlElement)Assert.Single(xml.SelectSingleNode("ArrayOfPageData").ChildNodes);
            Assert.Equal("PageData", element.Name);
            Assert.Equal(page.ImagePath, element["ImagePath"].InnerText);
            Assert.Equal(page.NormalImagePath, element["NormalImagePath"].InnerText);

            // Clearing first makes sure the single page afterwards came from the file and not from
            // memory.
            PageList.Pages.Clear();
            PageList.Load();
            var read = Assert.Single(PageList.Pages);
            Assert.Equal(page.ImagePath, read.ImagePath);
            Assert.Equal(page.NormalImagePath, read.NormalImagePath);
        }

        [Fact]
        public void ClearUnusedResourcesKeepsWhatConfigurationAndListNameOnly()
        {
            var config = UseNewDataFolder();
            var storage = config.AppStoragePath;
            var cover = Write(config.AppDataTempFolderPath, "cover.png");
            var unused = Write(config.AppDataTempFolderPath, "old.png");
            var signed = Write(storage, "page.png");
            var ink = Write(storage, "page_ink.png");
            var stray = Write(storage, "stray.png");
            // The editor's path of the cover, as exported, not yet re-based onto this folder.
            config.EasiSignConfigurator.SetString(config.SingleCoverString, Path.Combine(Path.GetTempPath(), "editor", "Temp", "cover.png"));
            // The literal "null" is stored for the double cover, and no file is given for it.
            config.EasiSignConfigurator.SetString(config.DoubleCoverString, "null");
            PageList.Pages.Add(new PageData { ImagePath = signed, NormalImagePath = ink });
            PageList.Save();
            // With the in-memory list emptied, page.png and page_ink.png can only be kept through
            // the saved list file.
            PageList.Pages.Clear();

            EasiSignStorageManager.ClearUnusedResources();

            // Expected to survive: the cover named by the configuration, the listed page and its
            // ink, the list file and EasiSign.ini. Expected to go: the unused temp picture and the
            // unlisted storage picture.
            Assert.True(File.Exists(cover));
            Assert.True(File.Exists(signed));
            Assert.True(File.Exists(ink));
            Assert.True(File.Exists(PageList.FilePath));
            Assert.False(File.Exists(unused));
            Assert.False(File.Exists(stray));
            Assert.True(File.Exists(Path.Combine(config.AppDataFolderPath, "EasiSign.ini")));
        }
    }
}
