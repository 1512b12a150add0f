/*
 * Routes payments and refunds to one of several injected payment services and records each payment
 * in storage. Pay picks a service for the payment type, pays through a terminal chosen by the
 * caller's selector, saves a Payment record, then polls the service until the status is final or a
 * configured deadline passes. Refund depends on that record: it finds it by transaction id and
 * passes its stored ids back to the service. Settings decide whether default services are required
 * or only preferred when picking a service. Silent payment and return are not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.LanvaRen.DAL;
using Resto.Front.Api.LanvaRen.DAL.Models;
using Resto.Front.Api.LanvaRen.Extensions;
using Resto.Front.Api.LanvaRen.PaymentProcessor;
using Resto.Front.Api.LanvaRen.PaymentService.Models;
using Resto.Front.Api.LanvaRen.PaymentService.TerminalSelector;
using Resto.Front.Api.LanvaRen.Services.Cfg;

namespace Resto.Front.Api.LanvaRen.PaymentService
{
    internal class PaymentServiceManager: IPaymentServiceManager, IPaymentServiceInfo
    {
        private readonly IEnumerable<IPaymentService> services;
        private readonly SettingsService settingsService;
        private readonly IStorage _storage;

        public PaymentServiceManager(IEnumerable<IPaymentService> services, SettingsService settingsService, IStorage storage) {
            this.services = services;
            this.settingsService = settingsService;
            _storage = storage;
        }

        /// <summary>
        /// Kept false to match PaySilently and ReturnSilently, which both throw
        /// NotSupportedException.
        /// </summary>
        public bool CanPaySilently => false;

        public void Pay(PaymentData data, Guid transactionId, ITerminalSelector terminalSelector)
        {
            PluginContext.Log.StartMethod(nameof(Pay));
            var service = GetAvailableService(data.PaymentTypeId);
            var terminals = service.GetTerminals();
            // The selector picks one terminal from the list the chosen service reports.
            var paymentData = service.Pay(data, terminalSelector.GetTerminal(terminals));
            var payment = new Payment {
                OrderId = data.OrderId,
                PaymentId = paymentData.PaymentId,
                InternalId = paymentData.InternalId,
                TransactionId = transactionId
            };
            // Saved before polling, so a record exists for this transaction id even if polling
            // later throws.
            _storage.SaveOrUpdate(payment);

            // The deadline is fixed once, before the loop, so the time spent in status calls and
            // sleeps counts against it.
            var timeout = GetTimeout();
            PluginContext.Log.DebugInfo($"Payment status check. Start: {DateTime.Now}, timeot: {timeout}");
            // A do-while always checks the status at least once, even when PaymentTimeoutMs is
            // zero.
            do
            {
                var status = service.GetPaymentStatus(paymentData);
                // Storage is written only when the reported status differs from the stored one, so
                // repeated polls of an unchanged status cause no writes.
                if (status != payment.PaymentStatus) {
                    payment.PaymentStatus = status;
                    _storage.SaveOrUpdate(payment);
                }

                if (IsPaymentSuccess(status)) {
                    payment.IsSuccess = true;
                    _storage.SaveOrUpdate(payment);
                    PluginContext.Log.FinishMethod(nameof(Pay));
                    return;
                }

                // A final failure status throws at once; the record keeps that status and
                // IsSuccess is not set.
                if (IsPaymentFailed(status)) {
                    throw new PaymentActionFailedException(string.Format(Resources.ErrorMessages.PaymentStatusFailed, status));
                }

                // The loop sleeps before each deadline check. For example, a 60000 ms timeout and
                // a 2000 ms interval give about 30 checks, fewer if the status calls are slow.
                Thread.Sleep(settingsService.PaymentStatusCheckIntervalMs);
            } while (timeout > DateTime.Now);
            // Reached only when no final status arrived before the deadline.
            throw new PaymentActionFailedException(Resources.ErrorMessages.PaymentActionTimeout);
        }

        private DateTime GetTimeout() {
            return DateTime.Now.AddMilliseconds(settingsService.PaymentTimeoutMs);
        }

        private static bool IsPaymentSuccess(string paymentStatus) {
            return paymentStatus == "paid";
        }

        private static bool IsPaymentFailed(string paymentStatus) {
            return paymentStatus == "failed" ||
                   paymentStatus == "expired" ||
                   paymentStatus == "canceled";
        }

        public void PaySilently(decimal amount, string description, string metadata = null)
        {
            throw new NotSupportedException();
        }

        public void Refund(PaymentData data, Guid transactionId)
        {
            PluginContext.Log.StartMethod(nameof(Refund));
            // Only payments saved by Pay under the same transaction id can be refunded; otherwise
            // this throws before any service is called.
            var existingPayment = _storage.GetPaymentByTransactionId(transactionId)
                                    ?? throw new PaymentActionFailedException(string.Format(Resources.ErrorMessages.ReturnFailedPaymentId, transactionId));
            var service = GetAvailableService(data.PaymentTypeId);
            // The service gets back the internal id and payment id that Pay stored for this
            // transaction.
            var refund = service.Refund(data, new CreatedPaymentData(existingPayment.InternalId, existingPayment.PaymentId));
            
            // Only a "failed" refund status throws; any other status is logged and treated as
            // done.
            if (IsRefundFailed(refund.Status)) {
                throw new PaymentActionFailedException(string.Format(Resources.ErrorMessages.RefundFailed, refund.Status));
            }
            PluginContext.Log.DebugInfo(string.Format(Resources.ErrorMessages.RefundStatus, refund.Status));
            PluginContext.Log.FinishMethod(nameof(Refund));
        }
        
        private bool IsRefundFailed(string refundStatus) {
            return refundStatus == "failed";
        }

        public void ReturnSilently()
        {
            throw new NotSupportedException();
        }
        
        public IEnumerable<MollieTerminalData> GetTerminals()
        {
            // The payment type is looked up by name; if no type matches, a null id is passed on to
            // IsAvailable.
            var paymentTypeId = PluginContext.Operations.GetPaymentTypes().FirstOrDefault(p => p.Name == TalrodexPaymentProcessor.PaymentName)?.Id;
            return GetAvailableService(paymentTypeId).GetTerminals();
        }

        private IPaymentService GetAvailableService(Guid? paymentTypeId) {
            PluginContext.Log.StartMethod(nameof(GetAvailableService));
            var suitableServices = services;
            PluginContext.Log.DebugInfo("Services", suitableServices);
            PluginContext.Log.DebugInfo(nameof(settingsService.ForcedDefaultPaymentService), settingsService.ForcedDefaultPaymentService);
            // When forced, only default services are considered, so if none of them is available
            // the call ends with the unavailable error.
            if (settingsService.ForcedDefaultPaymentService) {
                suitableServices = suitableServices.Where(s => s.IsDefault);
            }
            PluginContext.Log.DebugInfo(nameof(settingsService.PreferDefaultPaymentService), settingsService.PreferDefaultPaymentService);
            if (settingsService.PreferDefaultPaymentService) {
                // OrderByDescending on a bool puts default services first; the sort is stable, so
                // the injected order is kept within each group.
                suitableServices = suitableServices.OrderByDescending(s => s.IsDefault);
            }

            PluginContext.Log.DebugInfo("Filtered services", suitableServices);

            // The filters are lazy, so IsAvailable runs inside FirstOrDefault here, and any
            // exception it throws is wrapped with its message.
            try
            {
                var service = suitableServices.FirstOrDefault(s => s.IsAvailable(paymentTypeId));
                if (service != null) {
                    PluginContext.Log.DebugInfo(new String('-', 20));
                    PluginContext.Log.DebugInfo("Selected service: " + service.ServiceName);
                    PluginContext.Log.DebugInfo(new String('-', 20));
                    PluginContext.Log.FinishMethod(nameof(GetAvailableService));
                    return service;
                }
            }
            catch (Exception e) {
                throw new PaymentActionFailedException(Resources.ErrorMessages.PaymentServiceUnavailable + ", Reason: " + e.Message);
            }
            
            // Reached when no service reports itself available for the payment type.
            throw new PaymentActionFailedException(Resources.ErrorMessages.PaymentServiceUnavailable);
        }
    }
}
