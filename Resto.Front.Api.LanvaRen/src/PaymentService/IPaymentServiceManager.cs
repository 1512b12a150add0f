/*
 * Coordinates payments by transaction id rather than handing back provider ids. Pay asks a
 * terminal selector which terminal to use. The silent calls take only an amount and text.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api.LanvaRen.PaymentService.Models;
using Resto.Front.Api.LanvaRen.PaymentService.TerminalSelector;

namespace Resto.Front.Api.LanvaRen.PaymentService
{
  internal interface IPaymentServiceManager: IPaymentServiceInfo
  {
    IEnumerable<MollieTerminalData> GetTerminals();

    void Pay(PaymentData data, Guid transactionId, ITerminalSelector terminalSelector);

    void PaySilently(decimal amount, string description, string metadata = null);

    void Refund(PaymentData data, Guid transactionId);

    void ReturnSilently();
  }
}
