/*
 * Tests language lookup and the ini-backed configuration, each against files made in a fresh temp
 * folder. The culture test repoints the static CultureManager paths before choosing a culture, so
 * that shared state stays pointed at its folder.
 */
using System;
using System.IO;
using Sytazo.IO.Configuration;
using Xunit;

namespace Sytazo.Tests
{
    public class FoundationTests
    {
        [Theory]
        [InlineData("en-US", "Greeting", "Hello")]
        [InlineData("", "Greeting", "你好")]
        [InlineData("xx-XX", "Greeting", "你好")]
        [InlineData("en-US", "Missing.Key", "Missing.Key")]
        public void Lang_GivesTheChosenCulturesText_FirstCultureForEmptyOrUnknownName_KeyWhenMissing(string culture, string key, string expected)
        {
            var folder = TempFolder.New();
            // Lang.ini lists zh-CN first, so the empty and the unknown culture names both expect
            // zh-CN's text.
            File.WriteAllLines(Path.Combine(folder, "Lang.ini"), new[] { "zh-CN=中文", "en-US=English" });
            File.WriteAllLines(Path.Combine(folder, "zh-CN.ini"), new[] { "Greeting=你好" });
            File.WriteAllLines(Path.Combine(folder, "en-US.ini"), new[] { "Greeting=Hello" });
            CultureManager.CultureDirectory = folder;
            CultureManager.LanguageConfigFile = Path.Combine(folder, "Lang.ini");

            CultureManager.SetCurrentCulture(culture);

            // A key absent from the chosen culture's file is expected back unchanged.
            Assert.Equal(expected, Lang.Get(key));
        }

        [Fact]
        public void Configurator_ValuesSetSurviveIntoANewInstance_MissingKeyGivesDefault()
        {
            // The "sub" folder does not exist yet, so the writes are expected to create it.
            var file = Path.Combine(TempFolder.New(), "sub", "EasiSign.ini");
            var configurator = new Configurator(file);
            configurator.SetString("ShowingMode", "Single");
            configurator.SetInt32("CameraInterval", 500);

            // A second instance reads only the file, so matching values show that the writes
            // reached disk.
            var reopened = new Configurator(file);

            Assert.Equal("Single", reopened.Get("ShowingMode", "Double"));
            Assert.Equal(500, reopened.Get("CameraInterval", 0));
            Assert.Null(reopened.Get("key", (string)null));
            Assert.Equal("list1.xml", reopened.GetString("NewestList", "list1.xml"));
        }
    }
}
