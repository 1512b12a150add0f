/*
 * Runs card-terminal payments and refunds through the injected Mollie API clients, reading
 * currency, profile, redirect URL and test mode from SettingsService on each call. Pay creates a
 * point-of-sale payment and wraps its id in CreatedPaymentData, which GetPaymentStatus and Refund
 * take back; Refund returns CreatedRefundData, which GetRefundStatus polls. GetTerminals lists the
 * profile's active terminals for picking a terminalId. Every API call blocks on .Result, so the
 * caller's thread waits and client failures surface as AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mollie.Api.Client.Abstract;
using Mollie.Api.Models;
using Mollie.Api.Models.Payment.Request;
using Mollie.Api.Models.Refund.Request;
using Resto.Front.Api.LanvaRen.Extensions;
using Resto.Front.Api.LanvaRen.PaymentService.Models;
using Resto.Front.Api.LanvaRen.Services.Cfg;

namespace Resto.Front.Api.LanvaRen.PaymentService.MolliePayment
{
	// ReSharper disable once UnusedMember.Global
	// ReSharper disable once UnusedType.Global
	internal class MolliePaymentService : IPaymentService, IPaymentServiceInfo
	{
		private readonly IPaymentClient _paymentClient;

		private readonly IRefundClient _refundClient;

		private readonly ITerminalClient _terminalClient;

		private readonly SettingsService _settingsService;

		public bool IsDefault => false;

		/// <summary>
		/// False because PaySilently and ReturnSilently only throw NotSupportedException.
		/// </summary>
		public bool CanPaySilently => false;

		public string ServiceName => "Mollie Local Fallback";

		public MolliePaymentService(IPaymentClient paymentClient, IRefundClient refundClient, ITerminalClient terminalClient, SettingsService settingsService)
		{
			_paymentClient = paymentClient;
			_refundClient = refundClient;
			_settingsService = settingsService;
			_terminalClient = terminalClient;
		}

		public string GetPaymentStatus(CreatedPaymentData paymentIds)
		{
			PluginContext.Log.StartMethod();
			var result = _paymentClient.GetPaymentAsync(paymentIds.PaymentId, _settingsService.IsSandbox).Result;
			PluginContext.Log.DebugInfo($"Payment {paymentIds.PaymentId} status: {result.Status}");
			PluginContext.Log.FinishMethod();

			return result.Status;
		}

		/// <summary>
		/// Reports availability for any payment type and terminal, including null arguments.
		/// </summary>
		public bool IsAvailable(Guid? paymentTypeId, string terminalId = null)
		{
			return true;
		}

		public CreatedPaymentData Pay(PaymentData data, string terminalId)
		{
			PluginContext.Log.StartMethod();

			// Method "pointofsale" routes the payment to the terminal named by terminalId;
			// Testmode follows IsSandbox, the same flag GetPaymentStatus passes when reading the
			// payment back.
			var request = new PaymentRequest
			{
				Amount = new Amount(_settingsService.Currency, data.Amount),
				Description = data.Description,
				Metadata = data.Metadata,
				RedirectUrl = _settingsService.RedirectUrl,
				ProfileId = _settingsService.ProfileId,
				Method = "pointofsale",
				TerminalId = terminalId,
				Testmode = _settingsService.IsSandbox
			};

			PluginContext.Log.DebugInfo("Payment request", request);

			var result = _paymentClient.CreatePaymentAsync(request, _settingsService.IncludeQr).Result;

			PluginContext.Log.DebugInfo("CreatePayment response", result);

			PluginContext.Log.FinishMethod();
			// Only the provider id is kept and InternalId stays null, so a Refund built from this
			// object also carries a null InternalId unless the caller sets one.
			return new CreatedPaymentData(default, result.Id);
		}

		public void PaySilently()
		{
			throw new NotSupportedException();
		}

		public CreatedRefundData Refund(PaymentData data, CreatedPaymentData paymentIds)
		{
			PluginContext.Log.StartMethod();

			var request = new RefundRequest
			{
				Amount = new Amount(_settingsService.Currency, data.Amount),
				Description = data.Description,
				Metadata = data.Metadata,
				Testmode = _settingsService.IsSandbox,
			};

			// The amount comes from data, not from the original payment, and the payment id from
			// paymentIds.
			var result = _refundClient.CreatePaymentRefundAsync(paymentIds.PaymentId, request).Result;

			PluginContext.Log.FinishMethod();
			// PaymentId and Status are taken from the refund response, while InternalId is carried
			// over from the payment.
			return new CreatedRefundData(paymentIds.InternalId, result.PaymentId, result.Id, result.Status);
		}

		public string GetRefundStatus(CreatedRefundData data)
		{
			PluginContext.Log.StartMethod();

			// Both ids from the earlier Refund result are needed to look up the refund.
			var res = _refundClient.GetPaymentRefundAsync(data.PaymentId, data.RefundId, _settingsService.IsSandbox).Result;
			PluginContext.Log.DebugInfo($"Payment: {data.PaymentId}, Refund: {data.RefundId}, Result: {res}");

			PluginContext.Log.FinishMethod();
			return res.Status;
		}

		public string ReturnSilently()
		{
			throw new NotSupportedException();
		}

		public IEnumerable<MollieTerminalData> GetTerminals()
		{
			PluginContext.Log.StartMethod();
			
			var result = _terminalClient.GetTerminalListAsync(null, null, _settingsService.ProfileId, _settingsService.IsSandbox).Result;

			PluginContext.Log.DebugInfo($"Terminals: {result}");
			
			// Terminals with any status other than "active" are dropped; ToList materialises the
			// result before the method end is logged.
			var list =  result.Items.Where(t => t.Status == "active").Select(t =>
						new MollieTerminalData(t.Id, t.Brand, t.Model, t.SerialNumber, t.Description)
							).ToList();
			PluginContext.Log.FinishMethod();
			return list;
		}
	}
}
