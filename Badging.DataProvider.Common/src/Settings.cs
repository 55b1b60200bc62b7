using System.Configuration;

namespace Badging.DataProvider.Common
{
    /// <summary>
    /// User settings of the badging screens: the printer badges go to and the last camera used.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultPrinter
        {
            get => (string)this[nameof(DefaultPrinter)];
            set => this[nameof(DefaultPrinter)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastDevice
        {
            get => (string)this[nameof(LastDevice)];
            set => this[nameof(LastDevice)] = value;
        }
    }
}
