/*
 * Declares the plug-in's settings on .NET's ApplicationSettingsBase. Each property reads its value
 * by name from the settings store and falls back to its DefaultSettingValue when the store has
 * none. All settings are application-scoped and read-only except DefaultTerminalId, which is
 * user-scoped and writable.
 */
using System.Configuration;

namespace Resto.Front.Api.LanvaRen.Properties
{
    /// <summary>
    /// The plug-in's settings with their defaults; read through Services.Cfg.SettingsService.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single shared instance so that reads and writes from several
        /// threads are serialized.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting, DefaultSettingValue("True")]
        public bool IsSandbox => (bool)this[nameof(IsSandbox)];

        [ApplicationScopedSetting, DefaultSettingValue("True")]
        public bool PreferDefaultPaymentService => (bool)this[nameof(PreferDefaultPaymentService)];

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool ForcedDefaultPaymentService => (bool)this[nameof(ForcedDefaultPaymentService)];

        [ApplicationScopedSetting, DefaultSettingValue("EUR")]
        public string Currency => (string)this[nameof(Currency)];

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool IncludeQr => (bool)this[nameof(IncludeQr)];

        /// <summary>
        /// In milliseconds; the default 60000 is 60 seconds.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("60000")]
        public int PaymentTimeoutMs => (int)this[nameof(PaymentTimeoutMs)];

        /// <summary>
        /// RedirectUrl, ProfileId and RefreshToken default to empty strings, not null.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string RedirectUrl => (string)this[nameof(RedirectUrl)];

        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string ProfileId => (string)this[nameof(ProfileId)];

        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string RefreshToken => (string)this[nameof(RefreshToken)];

        /// <summary>
        /// In milliseconds; the default waits one second between checks.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("1000")]
        public int PaymentStatusCheckIntervalMs => (int)this[nameof(PaymentStatusCheckIntervalMs)];

        [ApplicationScopedSetting, DefaultSettingValue("True")]
        public bool Actualize => (bool)this[nameof(Actualize)];

        /// <summary>
        /// User scope is what makes the setter below legal. A value set through it persists beyond
        /// the process only when Save is called on the settings.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string DefaultTerminalId
        {
            get => (string)this[nameof(DefaultTerminalId)];
            set => this[nameof(DefaultTerminalId)] = value;
        }
    }
}
