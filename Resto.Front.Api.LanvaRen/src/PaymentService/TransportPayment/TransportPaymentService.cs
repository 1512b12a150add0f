/*
 * Connects the front's payment calls to cloud transport routes, and keeps a per-payment
 * TransactionState keyed by payment id. Pay registers that state, and the webhook registered in
 * the constructor stores each pushed status in it. GetPaymentStatus returns a pushed status once
 * and otherwise polls the cloud. After the threshold it asks for a single actualize, if settings
 * allow. Every status query first drops states older than the payment timeout plus the threshold.
 * Refunds and terminal listing are plain request/response calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.LanvaRen.Extensions;
using Resto.Front.Api.LanvaRen.PaymentService.Models;
using Resto.Front.Api.LanvaRen.Resources;
using Resto.Front.Api.LanvaRen.Services.Cfg;
using Resto.Front.Api.CloudApi.Client;
using Transport.PaymentService.Contracts.FrontPlugin.FromFront;
using ToFront = Transport.PaymentService.Contracts.FrontPlugin.ToFront;

namespace Resto.Front.Api.LanvaRen.PaymentService.TransportPayment;

/// <summary>
/// Payment service that delegates all operations to the cloud-hosted transport middleware.
/// Receives payment status notifications through webhook events and requests the status when none has arrived.
/// When no event has arrived after the threshold, requests a single actualize call as fallback.
/// </summary>
internal class TransportPaymentService : IPaymentService, IPaymentServiceInfo
{
    /// <summary>
    /// Written by the webhook callback and read by status polling. The volatile fields make each
    /// side see the other's latest write without locking. StartTime is fixed when the state is
    /// created, by Pay or by the webhook, whichever comes first.
    /// </summary>
    private sealed class TransactionState
    {
        public volatile string PushedStatus;
        public volatile bool ActualizeUsed;
        public readonly DateTime StartTime = DateTime.UtcNow;
    }

    /// <summary>
    /// Used as the delay before an actualize request, and added to the payment timeout to set the
    /// cleanup age.
    /// </summary>
    private const int ActualizeThresholdMs = 10000;
    private const string ExternalCloudServiceName = "CloudApiIn";
    private const string OperationName = ToFront.RouteNames.PaymentsExternalWebhook;
    private readonly SettingsService _settingsService;
    private readonly CloudApiClient _cloudTransportClient;
    private readonly ConcurrentDictionary<Guid, TransactionState> _transactionStates = new();

    public bool IsDefault => true;
    public bool CanPaySilently => false;
    public string ServiceName => "Transport middleware";

    public TransportPaymentService(SettingsService settingsService, CloudApiClient cloudApiClient)
    {
        _settingsService = settingsService;
        _cloudTransportClient = cloudApiClient;
        // Registration happens once per instance. From then on, webhook calls for this operation
        // name reach ExternalWebhook.
        PluginContext.Operations.RegisterExternalOperation<string, string>(ExternalCloudServiceName, OperationName, ExternalWebhook);
    }

    private string ExternalWebhook((string OriginPayload, string ExternalPluginProcessHash, int TimeoutMilliseconds, Guid OperationId) callbackArgs)
    {
        PluginLog.StartMethod(PluginContext.Log);
        
        // A payload that fails to deserialize or carries no payment is logged and ignored. It
        // leaves no state behind.
        var response = callbackArgs.OriginPayload.TryDeserialize<GetPaymentResponse>();
        if (response?.Payment == null)
        {
            PluginLog.DebugWarn(PluginContext.Log, "Received empty or invalid webhook payload");
            return string.Empty;
        }

        PluginLog.DebugInfo(PluginContext.Log, $"Received webhook for payment {response.Payment.Id}, status: {response.Payment.StatusText}");
        // GetOrAdd lets a webhook that arrives before Pay registered the payment still create the
        // state. A later push overwrites a status that has not yet been read.
        var state = _transactionStates.GetOrAdd(response.Payment.Id, _ => new TransactionState());
        state.PushedStatus = response.Payment.StatusText;
        
        PluginLog.FinishMethod(PluginContext.Log);
        return string.Empty;
    }

    /// <summary>
    /// Returns IsAlive from the check. A null response or any exception gives false. A reported
    /// error is only logged and does not change the result.
    /// </summary>
    public bool IsAvailable(Guid? paymentTypeId, string terminalId = null)
    {
        PluginLog.StartMethod(PluginContext.Log);
        var request = new CheckAliveRequest(paymentTypeId, terminalId);
        try
        {
            var response = _cloudTransportClient.Call<CheckAliveRequest, CheckAliveResponse>(RouteNames.CheckAlive, request);
            if (response != null && !string.IsNullOrEmpty(response.Error))
            {
                PluginLog.DebugError(PluginContext.Log, string.Format(ErrorMessages.TransportServiceError, response.Error));
            }
            PluginLog.FinishMethod(PluginContext.Log);
            return response?.IsAlive ?? false;
        }
        catch (Exception ex)
        {
            PluginLog.DebugError(PluginContext.Log, ex.Message, ex);
            return false;
        }
    }

    public CreatedPaymentData Pay(PaymentData data, string terminalId)
    {
        PluginLog.StartMethod(PluginContext.Log);
        
        var request = new CreatePaymentRequest(
            data.OrderId, 
            data.PaymentTypeId, 
            data.Amount,
            _settingsService.Currency,
            null,
            data.Description,
            terminalId
        );

        var response = _cloudTransportClient.Call<CreatePaymentRequest, CreatePaymentResponse>(RouteNames.CreatePayment, request);
        
        // An external error that comes with a payment is only logged here, and the payment is
        // returned to the caller; without a payment the call fails, as Refund does.
        if (response != null && !string.IsNullOrEmpty(response.ExternalError))
        {
            PluginLog.DebugError(PluginContext.Log, response.ExternalError);
        }

        // A missing response and a response without a payment both end here, with whatever
        // external error text is available.
        if (response?.Payment == null)
        {
            throw new PaymentActionFailedException(string.Format(ErrorMessages.PaymentFailed, response?.ExternalError), false);
        }

        // Registers the payment so its start time counts toward the actualize threshold and
        // cleanup.
        _transactionStates.GetOrAdd(response.Payment.Id, _ => new TransactionState());

        PluginLog.FinishMethod(PluginContext.Log);
        return new CreatedPaymentData(response!.Payment.Id, response.Payment.ExternalId);
    }

    /// <summary>
    /// Requires the internal id. A pushed status takes priority over a cloud query.
    /// </summary>
    public string GetPaymentStatus(CreatedPaymentData paymentIds)
    {
        PluginLog.StartMethod(PluginContext.Log);
        if (!paymentIds.InternalId.HasValue)
        {
            throw new ArgumentException(ErrorMessages.InternalPaymentIdNull);
        }

        // Cleanup runs before the lookup. A payment older than the cutoff therefore loses its
        // state and falls back to plain polling, with no actualize.
        CleanupStaleStates();

        var paymentId = paymentIds.InternalId.Value;

        // The pushed status is cleared once read, so each push is returned a single time and the
        // next call polls the cloud again.
        if (_transactionStates.TryGetValue(paymentId, out var state) && state.PushedStatus != null)
        {
            var pushedStatus = state.PushedStatus;
            state.PushedStatus = null;
            PluginLog.DebugInfo(PluginContext.Log, $"Payment {paymentId} status from push: {pushedStatus}");
            PluginLog.FinishMethod(PluginContext.Log);
            return pushedStatus;
        }

        bool shouldActualize = false;
        
        // Actualize is requested at most once per payment and only when state exists. Example: the
        // payment started at t0 and is queried at t0+12000 ms. Since 12000 ≥ 10000, actualize is
        // sent and ActualizeUsed is set. A query at t0+15000 then sends false.
        if (_settingsService.Actualize && state != null && !state.ActualizeUsed)
        {
            var timeSinceStart = (DateTime.UtcNow - state.StartTime).TotalMilliseconds;
            if (timeSinceStart >= ActualizeThresholdMs)
            {
                shouldActualize = true;
                state.ActualizeUsed = true;
                PluginLog.DebugInfo(PluginContext.Log, $"Payment {paymentId}: triggering actualize after {timeSinceStart:0}ms");
            }
        }

        // A cloud query is made whenever no push was waiting. The actualize flag only changes what
        // the cloud is asked to do.
        var request = new GetPaymentRequest(paymentId, shouldActualize);
        var response = _cloudTransportClient.Call<GetPaymentRequest, GetPaymentResponse>(RouteNames.GetPaymentInfo, request);
        
        PluginLog.DebugInfo(PluginContext.Log, "Response", response);
        PluginLog.FinishMethod(PluginContext.Log);
        return response!.Payment.StatusText;
    }

    public CreatedRefundData Refund(PaymentData data, CreatedPaymentData paymentIds)
    {
        PluginLog.StartMethod(PluginContext.Log);
        // This check raises ArgumentNullException, while GetPaymentStatus raises ArgumentException
        // for the same condition.
        if (!paymentIds.InternalId.HasValue)
        {
            throw new ArgumentNullException(ErrorMessages.InternalPaymentIdNull);
        }

        var request = new CreateRefundRequest(
            paymentIds.InternalId.Value,
            data.Amount,
            _settingsService.Currency);

        var response = _cloudTransportClient.Call<CreateRefundRequest, RefundResponse>(RouteNames.RefundPayment, request);

        // Unlike Pay, any external error on a refund is thrown, not just logged.
        if (response != null && !string.IsNullOrEmpty(response.ExternalError))
        {
            PluginLog.DebugError(PluginContext.Log, response.ExternalError);
            throw new PaymentActionFailedException(response.ExternalError, false);
        }

        PluginLog.FinishMethod(PluginContext.Log);
        return new CreatedRefundData(paymentIds.InternalId, response!.PaymentExternalId, response.RefundExternalId, response.RefundStatusText);
    }

    public string GetRefundStatus(CreatedRefundData data)
    {
        PluginLog.StartMethod(PluginContext.Log);

        // The refund is looked up by the payment's internal id together with the refund id
        // returned by Refund.
        var request = new GetRefundRequest(data.InternalId!.Value, data.RefundId);
        var response = _cloudTransportClient.Call<GetRefundRequest, RefundResponse>(RouteNames.GetRefundInfo, request);

        PluginLog.FinishMethod(PluginContext.Log);
        return response!.RefundStatusText;
    }

    public IEnumerable<MollieTerminalData> GetTerminals()
    {
        PluginLog.StartMethod(PluginContext.Log);
        // The listing route takes no request body.
        var response = _cloudTransportClient.Call<object, ListTerminalsResponse>(RouteNames.ListTerminals, null);
        // ToList materializes the terminals. Callers such as the selector count and index the
        // sequence, and this keeps those repeated enumerations from triggering new cloud calls.
        var terminals = response!.Terminals.Select(t => new MollieTerminalData(t.Id, t.Brand, t.Model, t.SerialNumber, t.Description)).ToList();
        PluginLog.FinishMethod(PluginContext.Log);
        return terminals;
    }

    /// <summary>
    /// Removes states older than PaymentTimeoutMs plus the threshold. For example, a 60000 ms
    /// timeout gives a 70000 ms cutoff.
    /// </summary>
    private void CleanupStaleStates()
    {
        var timeoutMs = _settingsService.PaymentTimeoutMs + ActualizeThresholdMs;
        var now = DateTime.UtcNow;

        // Keys is taken as a snapshot. TryGetValue skips entries removed by another caller between
        // the snapshot and the check.
        foreach (var key in _transactionStates.Keys)
        {
            if (_transactionStates.TryGetValue(key, out var state))
            {
                if ((now - state.StartTime).TotalMilliseconds > timeoutMs)
                {
                    _transactionStates.TryRemove(key, out _);
                }
            }
        }
    }
}
