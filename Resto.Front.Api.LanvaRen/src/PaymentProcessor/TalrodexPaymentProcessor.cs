/*
 * Registers a card payment system with the front API when the host starts, and carries out
 * payments and refunds through the payment service manager. StartAsync registers this instance and
 * keeps the returned registration in a composite disposable that StopAsync disposes. Pay and
 * ReturnPayment build a PaymentData from the sum, a localized description, the order id and the
 * payment type id, then call the manager's Pay or Refund. Their silent variants call them with no
 * view manager. CanPaySilently reads the context's custom data as PaymentAdditionalData. Failures
 * reach the caller as PaymentActionFailedException, and other exception types are wrapped with
 * their message.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Polly;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.LanvaRen.Extensions;
using Resto.Front.Api.LanvaRen.PaymentService;
using Resto.Front.Api.LanvaRen.PaymentService.Models;
using Resto.Front.Api.LanvaRen.PaymentService.TerminalSelector;
using Resto.Front.Api.LanvaRen.PaymentProcessor.Contracts;
using Resto.Front.Api.LanvaRen.Resources;
using Resto.Front.Api.UI;
using System.Reactive.Disposables;

namespace Resto.Front.Api.LanvaRen.PaymentProcessor
{
    // Processor class implements IPaymentProcessor interface. It's one of the forms of plugin design pattern.

    // This class provides the following functionality:
    // 1. Registering the payment in RMS system.
    // 2. Charge cards, and proccess refunds for debit and credit cards.
    // *****************************

    // Класс Processor реализует интерфейс IPaymentProcessor. Как правило, это первое, с чего начинается плагин.

    // Этот класс реализуют следующую функциональность:
    // 1. Регистрирует платеж в системе RMS.
    // 2. Выполняет списание и возврат средств по платежам дебетовыми и кредитными картами
    internal class TalrodexPaymentProcessor : IPaymentProcessor, IHostedService
    {
        /// <summary>
        /// Used as both PaymentSystemKey and PaymentSystemName, so changing it changes the key the
        /// payment system is registered under.
        /// </summary>
        public const string PaymentName = "TalrodexPay";
        private readonly IPaymentServiceManager _paymentServiceManager;
        /// <summary>
        /// Holds the payment system registration from StartAsync. After StopAsync disposes it,
        /// anything added later is disposed at once, so registration only lasts between one start
        /// and one stop.
        /// </summary>
        private readonly CompositeDisposable _subscriptions = new CompositeDisposable();

        public TalrodexPaymentProcessor(IPaymentServiceManager paymentServiceManager)
        {
            _paymentServiceManager = paymentServiceManager;
        }
        
        /// <inheritdoc />
        public Task StartAsync(CancellationToken cancellationToken)
        {
            // Registers this instance as the handler for its payment system. The returned
            // registration is kept so that StopAsync can undo it.
            _subscriptions.Add(
                PluginContext.Operations.RegisterPaymentSystem(this,
                    false,
                    default(FiscalPaymentTypeGroup)));
            
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public Task StopAsync(CancellationToken cancellationToken)
        {
            _subscriptions.Dispose();
            return Task.CompletedTask;
        }
        public void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            //Nothing to do. We only need custom data in CanPaySilently.
        }

        /// <summary>
        /// Returns true only when an order id is given, that order exists, and the custom data
        /// deserializes with SilentPay set to true. Any exception is logged and leaves the result
        /// false. This includes the ArgumentException from GetCustomData when deserialization
        /// fails.
        /// </summary>
        public bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context)
        {
            PluginLog.StartMethod(PluginContext.Log, "CanPaySilently");

            var result = false;

            try
            {
                // A missing order id or unknown order gives false straight away, before the custom
                // data is read.
                if (!orderId.HasValue)
                {
                    return false;
                }

                var order = PluginContext.Operations.TryGetOrderById(orderId.Value);
                if (order == null)
                {
                    return false;
                }

                // GetCustomData returns null when there is no custom data, and the
                // null-conditional turns that into false rather than an exception.
                result = GetCustomData(context)?.SilentPay == true;
            }
            catch (Exception ex)
            {
                PluginLog.DebugError(PluginContext.Log, ex.Message, ex);
            }
            
            PluginLog.DebugInfo(PluginContext.Log, $"Result: {result}");
            PluginLog.FinishMethod(PluginContext.Log);
            return result;
        }

        public void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
            IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {

            PluginLog.StartMethod(PluginContext.Log);

            try
            {
                // The description is the Language.PaymentDescription template filled with the
                // order number. The order id and the payment item's type id go with the sum to the
                // manager.
                var paymentData = new PaymentData(sum, string.Format(Language.PaymentDescription, order.Number), order.Id, paymentItem.Type.Id);

                // The terminal selector is built from the given view manager. PaySilently passes
                // null here.
                _paymentServiceManager.Pay(paymentData, transactionId, new TerminalUISelector(viewManager));
            }
            catch (PaymentActionFailedException ex)
            {
                PluginLog.DebugError(PluginContext.Log, "Payment failed", ex);
                throw;
            }
            catch (Exception ex)
            {
                PluginLog.DebugError(PluginContext.Log, "Payment failed", ex);
                // Any other failure is wrapped, with its message placed into
                // ErrorMessages.PaymentFailed, so callers only ever see
                // PaymentActionFailedException from this method.
                throw new PaymentActionFailedException(string.Format(ErrorMessages.PaymentFailed, ex.Message), false);
            }

            PluginLog.FinishMethod(PluginContext.Log);
        }

        public void PaySilently(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
            IReceiptPrinter printer, IPaymentDataContext context)
        {
            PluginLog.StartMethod(PluginContext.Log);
            PluginLog.DebugInfo(PluginContext.Log, $"Order Id: {order.Id}");
            try
            {
                // A charge is made only for an external item that has not yet been processed
                // externally. In every other case this method returns without paying.
                if (paymentItem.IsExternal && !paymentItem.IsProcessedExternally)
                {
                    // Passes PluginContext.Operations as the operation service and null as the
                    // view manager, because the silent path gets neither.
                    Pay(sum, order, paymentItem, transactionId, pointOfSale, cashier, PluginContext.Operations, printer, null, context);
                }
            }
            catch (PaymentActionFailedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                PluginLog.DebugError(PluginContext.Log, "Silent pay failed", ex);
                throw new PaymentActionFailedException(ex.Message, false);
            }
            finally
            {

                PluginLog.FinishMethod(PluginContext.Log);
            }
        }

        /// <summary>
        /// Returns null when the context has no custom data, and throws ArgumentException when the
        /// text is present but TryDeserialize gives null. For example, an empty string yields null
        /// and a non-empty string that does not parse throws.
        /// </summary>
        private PaymentAdditionalData GetCustomData(IPaymentDataContext context)
        {
            PluginLog.StartMethod(PluginContext.Log);

            var customDataString = context.GetCustomData();
            if (string.IsNullOrEmpty(customDataString))
            {
                PluginLog.DebugInfo(PluginContext.Log, "PaymentAdditionalData doesn't exist.");
                PluginLog.FinishMethod(PluginContext.Log);

                return null;
            }

            PluginLog.DebugInfo(PluginContext.Log, "CustomData: " + customDataString);

            var paymentAdditionalData = customDataString?.TryDeserialize<PaymentAdditionalData>();
            if (paymentAdditionalData == null)
            {
                throw new ArgumentException("PaymentAdditionalData deserialising failed");
            }

            PluginLog.FinishMethod(PluginContext.Log);
            return paymentAdditionalData;
        }

        public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale,
            IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            // Do nothing
        }

        public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale,
            IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
        {
            // Do nothing
        }

        public void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService,
            IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            // Do nothing
        }

        public void OnPaymentDeleting(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService,
            IReceiptPrinter printer,
            IViewManager viewManager, IPaymentDataContext context)
        {
            // Do nothing
        }

        /// <summary>
        /// Always returns true for every order and payment item.
        /// </summary>
        public bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService,
            IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            return true;
        }

        public void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
            IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            PluginLog.StartMethod(PluginContext.Log);
            // The order is looked up only to check that it exists. Its absence fails the return
            // before any refund is attempted.
            if (!TryGetOrder(orderId, out var order))
            {
                throw new PaymentActionFailedException(string.Format(ErrorMessages.ReturnFailedOrderMissing, orderId), false);
            }

            try
            {
                // The description is the Language.ReturnDescription template filled with the order
                // id and the sum. It is logged before the refund call.
                var description = string.Format(Language.ReturnDescription, orderId, sum);
                PluginLog.DebugInfo(PluginContext.Log, description);

                // orderId.Value cannot fail here because TryGetOrder returns true only when
                // orderId has a value.
                var refundData = new PaymentData(sum, description, orderId.Value, paymentTypeId);
                _paymentServiceManager.Refund(refundData, transactionId);
            }
            catch (PaymentActionFailedException ex)
            {
                PluginLog.DebugError(PluginContext.Log, "Return failed", ex);
                throw;
            }
            catch (Exception e)
            {
                // Other exceptions are wrapped with their message, without the error log written
                // for PaymentActionFailedException.
                throw new PaymentActionFailedException(e.Message, false);
            }
            finally
            {
                PluginLog.FinishMethod(PluginContext.Log);
            }
        }

        private bool TryGetOrder(Guid? orderId, out IOrder order)
        {
            PluginLog.StartMethod(PluginContext.Log);
            // The out parameter is assigned first so that it is null on every false return.
            order = null;
            if (!orderId.HasValue)
            {
                return false;
            }

            order = PluginContext.Operations.TryGetOrderById(orderId.Value);
            return order != null;
        }

        public void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
            IReceiptPrinter printer, IPaymentDataContext context)
        {
            PluginLog.StartMethod(PluginContext.Log);
            PluginLog.DebugInfo(PluginContext.Log, $"Order Id: {orderId}");
            try
            {
                // Delegates to ReturnPayment with a null view manager. That method already wraps
                // non-payment exceptions, so the catch below handles little beyond them.
                ReturnPayment(sum, orderId, paymentTypeId, transactionId, pointOfSale, cashier, printer, null, context);
            }
            catch (PaymentActionFailedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                PluginLog.DebugError(PluginContext.Log, "Silent refund failed", ex);
                throw new PaymentActionFailedException(ex.Message, false);
            }
            finally
            {
                PluginLog.FinishMethod(PluginContext.Log);
            }
        }

        public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier,
            IReceiptPrinter printer, IViewManager viewManager)
        {
            PluginLog.StartMethod(PluginContext.Log);
            // Refunds without an order are rejected every time with NotSupportedException, after
            // only the start of the method has been logged.
            throw new NotSupportedException();
        }

        public string PaymentSystemKey => PaymentName;

        public string PaymentSystemName => PaymentName;
    }
}
