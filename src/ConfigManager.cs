/*
 * Keeps an AppConfig in a JSON file at a given path. The constructor creates the folder and a
 * default file if they are missing, LoadConfig deserializes the file, and SaveConfig overwrites it
 * whole.
 */
namespace ObreRia
{
    using System.IO;
    using Newtonsoft.Json;

    public class ConfigManager
    {
        private string configFilePath;

        public ConfigManager(string filePath)
        {
            configFilePath = filePath;
            EnsureConfigFileExists();
        }

        public AppConfig LoadConfig()
        {
            // The file can be deleted after construction; in that case a default config is written
            // again and returned.
            if (File.Exists(configFilePath))
            {
                string json = File.ReadAllText(configFilePath);
                // JSON keys map onto property names, and keys missing from the file leave those
                // properties null.
                return JsonConvert.DeserializeObject<AppConfig>(json);
            }
            else
            {
                AppConfig config = new AppConfig();
                SaveConfig(config);
                return config;
            }
        }

        public void SaveConfig(AppConfig config)
        {
            string json = JsonConvert.SerializeObject(config, Formatting.Indented);
            File.WriteAllText(configFilePath, json);
        }

        private void EnsureConfigFileExists()
        {
            // GetFullPath comes first so that a bare file name still resolves to a folder, the
            // current directory.
            string directory = Path.GetDirectoryName(Path.GetFullPath(configFilePath));
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            if (!File.Exists(configFilePath))
            {
                SaveConfig(new AppConfig()); // Automatically creates and saves the default config
            }
        }
    }
}
