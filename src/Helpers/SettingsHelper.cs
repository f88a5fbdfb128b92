/*
 * Writes one appSettings entry into the executable's own config file: a missing key is added, and
 * an existing key has its value overwritten. The file is saved and the section refreshed, so later
 * ConfigurationManager.AppSettings reads see the new value.
 */
using System.Configuration;

namespace CymeLio.Helpers
{
    internal class SettingsHelper
    {
        public static void AddUpdateAppSettings(string key, string value)
        {
            var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var settings = configFile.AppSettings.Settings;
            // The indexer returns null for a key that is absent, and that case takes the Add
            // branch.
            if (settings[key] == null)
            {
                settings.Add(key, value);
            }
            else
            {
                settings[key].Value = value;
            }
            configFile.Save(ConfigurationSaveMode.Modified);
            // Without this refresh the cached section would still return the old value until
            // restart.
            ConfigurationManager.RefreshSection(configFile.AppSettings.SectionInformation.Name);
        }
    }
}
