/*
 * Reads named settings for the framework through one shared ConfigManager, which wraps the
 * appSettings value in a ConfigItem whatever section is asked for.
 */
using System.Configuration;

namespace Valnelin.SpreadsheetWEB.Framework.ConfigHelper
{
    public class ConfigManager
    {
        public enum ConfigItemSection { App }

        private static readonly ConfigManager instance = new ConfigManager();

        public static ConfigManager Instance()
        {
            return instance;
        }

        // App items are the appSettings of the host's config file.
        public ConfigItem GetSingleConfigItem(ConfigItemSection section, string name)
        {
            // A key that is not present gives a ConfigItem whose ConfigValue is null, not a null
            // item.
            return new ConfigItem { ConfigValue = ConfigurationManager.AppSettings[name] };
        }
    }

    public class ConfigItem
    {
        public string ConfigValue { get; set; }
    }
}
