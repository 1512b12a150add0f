/*
 * Exposes the plugin's application settings as properties that read the settings store on every
 * access. It clamps the status-check interval and persists the default terminal id as soon as it
 * is set.
 */
namespace Resto.Front.Api.LanvaRen.Services.Cfg
{
	internal class SettingsService
	{
		internal bool IsSandbox => Properties.Settings.Default.IsSandbox;
		internal bool PreferDefaultPaymentService => Properties.Settings.Default.PreferDefaultPaymentService;
		internal bool ForcedDefaultPaymentService => Properties.Settings.Default.ForcedDefaultPaymentService;
		internal string Currency => Properties.Settings.Default.Currency;
		internal bool IncludeQr => Properties.Settings.Default.IncludeQr;
		internal int PaymentTimeoutMs => Properties.Settings.Default.PaymentTimeoutMs;
		internal string RedirectUrl => Properties.Settings.Default.RedirectUrl;
		internal string ProfileId => Properties.Settings.Default.ProfileId;
		internal string RefreshToken => Properties.Settings.Default.RefreshToken;
		internal int PaymentStatusCheckIntervalMs
		{
			get
			{
				// The value is clamped to 500–2000 ms: 300 gives 500, 5000 gives 2000, and 1000
				// stays 1000.
				if (Properties.Settings.Default.PaymentStatusCheckIntervalMs < 500)
					return 500;

				if (Properties.Settings.Default.PaymentStatusCheckIntervalMs > 2000)
					return 2000;

				return Properties.Settings.Default.PaymentStatusCheckIntervalMs;
			}
		}

		internal bool Actualize => Properties.Settings.Default.Actualize;

		internal static string DefaultTerminalId
		{
			get => Properties.Settings.Default.DefaultTerminalId;
			set
			{
				// This property is static and saves right after assignment, so a new id is written
				// to the store without a separate Save call.
				Properties.Settings.Default.DefaultTerminalId = value;
				Properties.Settings.Default.Save();
			}
		}
	}
}
