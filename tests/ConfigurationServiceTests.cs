using System.IO;
using Clients.Method.Models;
using Plugin.App.Services.Configs;
using Xunit;

namespace Plugin.Tests
{
    public class ConfigurationServiceTests
    {
        [Fact]
        public void Get_WithNothingStored_GivesTheDefault()
        {
            using var host = new TestIntegrationService();

            var config = new UiConfigurationService(host, TestCache.Create(), TestLogger.Create()).Get();

            // An empty configs directory gives the default config, whose DarkMode is true.
            Assert.True(config.DarkMode);
        }

        [Fact]
        public void Save_ThenGet_GivesWhatWasSaved_AlsoToANewCache()
        {
            using var host = new TestIntegrationService();
            var service = new MethodConfigurationService(host, TestCache.Create(), TestLogger.Create());
            // Get is called before Save, so the saved value has to replace what Get already
            // loaded.
            service.Get();

            service.Save(new MethodConfig { Server = "http://127.0.0.1:1/", Key = "k", MtdRef = "m", Sector = 5 });

            Assert.Equal("k", service.Get().Key);
            // A new cache over the same directory makes Get read the saved file rather than the
            // first service's cache.
            var reread = new MethodConfigurationService(host, TestCache.Create(), TestLogger.Create()).Get();
            Assert.Equal(5, reread.Sector);
            Assert.Equal("http://127.0.0.1:1/", reread.Server);
        }

        [Fact]
        public void Get_WithOnlyTheBaseFile_ReadsIt_AndAnUnreadableSavedFileFallsBackToIt()
        {
            using var host = new TestIntegrationService();
            // With no ui_config.xml, Get reads base.ui_config.xml instead of giving the default.
            File.WriteAllText(Path.Combine(host.Directory, "base.ui_config.xml"),
                "<?xml version=\"1.0\"?><UiConfig><DarkMode>false</DarkMode></UiConfig>");

            Assert.False(new UiConfigurationService(host, TestCache.Create(), TestLogger.Create()).Get().DarkMode);

            // An unreadable ui_config.xml falls back to the base file, so DarkMode stays false
            // rather than becoming the default true.
            File.WriteAllText(Path.Combine(host.Directory, "ui_config.xml"), "not xml");
            Assert.False(new UiConfigurationService(host, TestCache.Create(), TestLogger.Create()).Get().DarkMode);
        }

        [Fact]
        public void Get_WithUnreadableFiles_GivesTheDefault()
        {
            using var host = new TestIntegrationService();
            // Both files are unreadable, one being unclosed XML with a non-boolean value and the
            // other empty, so Get ends at the default.
            File.WriteAllText(Path.Combine(host.Directory, "ui_config.xml"), "<UiConfig><DarkMode>maybe</DarkMode>");
            File.WriteAllText(Path.Combine(host.Directory, "base.ui_config.xml"), "");

            Assert.True(new UiConfigurationService(host, TestCache.Create(), TestLogger.Create()).Get().DarkMode);
        }
    }
}
