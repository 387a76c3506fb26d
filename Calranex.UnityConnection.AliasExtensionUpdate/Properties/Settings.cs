using System.Configuration;

namespace Calranex.UnityConnection.AliasExtensionUpdate.Properties
{
    /// <summary>
    /// The user's settings, kept between runs.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings DefaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return DefaultInstance; }
        }

        /// <summary>
        /// The folder the export page last wrote its CSV file to.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastSelectedCSVFolderLocation
        {
            get { return (string)this["LastSelectedCSVFolderLocation"]; }
            set { this["LastSelectedCSVFolderLocation"] = value; }
        }
    }
}
