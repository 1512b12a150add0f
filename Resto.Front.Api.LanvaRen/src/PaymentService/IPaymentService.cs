/*
 * A single payment provider. Pay and Refund return id objects that are passed back to the status
 * methods to poll the result. IsAvailable is checked per payment type and, optionally, per
 * terminal.
 */
using System.Collections.Generic;
using Resto.Front.Api.LanvaRen.PaymentService.Models;

namespace Resto.Front.Api.LanvaRen.PaymentService
{
  internal interface IPaymentService : IPaymentServiceInfo
  {
    string ServiceName { get; }

    bool IsDefault { get; }

    bool IsAvailable(System.Guid? paymentTypeId, string terminalId = null);

    CreatedPaymentData Pay(PaymentData data, string terminalId);

    string GetPaymentStatus(CreatedPaymentData paymentIds);

    CreatedRefundData Refund(PaymentData data, CreatedPaymentData paymentIds);

    string GetRefundStatus(CreatedRefundData data);

    IEnumerable<MollieTerminalData> GetTerminals();
  }

  internal interface IPaymentServiceInfo
  {
    bool CanPaySilently { get; }
  }
}
