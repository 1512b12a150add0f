using Resto.Front.Api.LanvaRen.DAL.Models;
using System;

namespace Resto.Front.Api.LanvaRen.DAL
{
  /// <summary>
  /// Methods for work with the Storage
  /// </summary>
  internal interface IStorage
  {
    /// <summary>
    /// Return Payment by TransactionId
    /// </summary>
    Payment GetPaymentByTransactionId(Guid TransactionId);

    /// <summary>
    /// Save or Update
    /// </summary>
    void SaveOrUpdate(Payment entity);
  }
}
