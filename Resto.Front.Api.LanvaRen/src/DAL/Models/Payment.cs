using System;
using System.ComponentModel.DataAnnotations;

namespace Resto.Front.Api.LanvaRen.DAL.Models
{
  /// <summary>
  /// Class with payment data
  /// </summary>
  internal class Payment
  {
    /// <summary>
    /// Id payment
    /// </summary>
    [Key]
    public Guid? Id { get; set; }
    
    /// <summary>
    /// Order Id
    /// </summary>
    public Guid OrderId { get; set; }
    
    /// <summary>
    /// Transaction Id
    /// </summary>
    public Guid TransactionId { get; set; }
    
    /// <summary>
    /// Internal Id
    /// </summary>
    public Guid? InternalId { get; set; }

    /// <summary>
    /// Payment Id
    /// </summary>
    public string PaymentId { get; set; }
    
    /// <summary>
    /// Payment Status
    /// </summary>
    public string PaymentStatus { get; set; }
    
    /// <summary>
    /// Is payment success
    /// </summary>
    public bool IsSuccess { get; set; }
  }
}
