/*
 * Checks that constructing a ConfigManager creates the folder and a default file, that saved
 * values are read back by a new manager on the same path, and that a bare file name also loads.
 */
using System;
using System.IO;
using Xunit;

namespace ObreRia.Tests
{
    public class ConfigManagerTests
    {
        [Fact]
        public void MakesFolderAndDefaultFileThenKeepsSettings()
        {
            // A fresh GUID folder keeps runs apart and makes the constructor create the missing
            // ObreRia folder.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "ObreRia", "config.json");

            ConfigManager manager = new ConfigManager(path);
            Assert.True(File.Exists(path));
            Assert.Null(manager.LoadConfig().AuthToken);

            manager.SaveConfig(new AppConfig { AuthToken = "token", OrgID = "org", LastPortNum = "5080" });
            AppConfig config = new ConfigManager(path).LoadConfig();
            Assert.Equal("token", config.AuthToken);
            Assert.Equal("org", config.OrgID);
            Assert.Equal("5080", config.LastPortNum);

            string bareName = Guid.NewGuid() + ".json";
            Assert.Null(new ConfigManager(bareName).LoadConfig().AuthToken);
            File.Delete(bareName);
        }
    }
}
