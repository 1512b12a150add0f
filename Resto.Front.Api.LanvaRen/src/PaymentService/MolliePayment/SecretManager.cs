/*
 * Supplies a bearer token for the Mollie clients, caching the access token got from the configured
 * refresh token and redirect URL. A new token is fetched when none is cached or the stored expiry
 * has passed; _expireTime starts at DateTime.MinValue so the first call always fetches.
 */
using System;
using Mollie.Api.Client.Abstract;
using Mollie.Api.Framework.Authentication.Abstract;
using Mollie.Api.Models.Connect.Request;
using Resto.Front.Api.LanvaRen.Services.Cfg;

namespace Resto.Front.Api.LanvaRen.PaymentService.MolliePayment
{
	internal class SecretManager : IMollieSecretManager
	{
		private readonly IConnectClient _connectClient;
		private readonly SettingsService _settings;

		private string _accessToken;
		private DateTime _expireTime;

		public SecretManager(IConnectClient connectClient, SettingsService settings)
		{
			_connectClient = connectClient;
			_settings = settings;
			_expireTime = DateTime.MinValue;
		}

		public string GetBearerToken()
		{
			if (string.IsNullOrEmpty(_accessToken) || _expireTime < DateTime.Now)
			{
				var response = _connectClient.GetAccessTokenAsync(new TokenRequest(_settings.RefreshToken,_settings.RedirectUrl)).Result;

				_accessToken = response.AccessToken;
				// ExpiresIn counts seconds; for example 3600 sets the expiry one hour after now,
				// in local time.
				_expireTime = DateTime.Now.AddSeconds(response.ExpiresIn);
			}

			return _accessToken;
		}
	}
}
