using System;
using System.Data.Entity;
using System.Linq;
using Resto.Front.Api.LanvaRen.DAL.Models;

namespace Resto.Front.Api.LanvaRen.DAL
{
  /// <summary>
  /// Methods for work with the Storage
  /// </summary>
  internal sealed class Storage: IStorage
  {
    public Storage()
    {
    }

    /// <summary>
    /// Initialize DBContext
    /// </summary>
    private PluginDbContext GetDataContext()
    {
      return new PluginDbContext();
    }
    
    /// <summary>
    /// Save or Update
    /// </summary>
    public void SaveOrUpdate(Payment payment)
    {
      // A fresh context is opened per call, so no entities are tracked across calls.
      using (var ctx = GetDataContext())
      {
        var currentPayment =
          ctx.Payments.FirstOrDefault(p => p.Id == payment.Id);

        // A null or unknown Id inserts a new row under a new Guid. The caller's object is given
        // that Id, so saving it again updates the row.
        if (currentPayment == null)
        {
          payment.Id = Guid.NewGuid();
          ctx.Payments.Add(payment);
        }
        else
        {
          // Update only public instance properties
          UpdateEntity(ref currentPayment, ref payment);
        }
        
        // One SaveChanges commits either the insert or the copied values.
        ctx.SaveChanges();
      }
    }

    /// <summary>
    /// Return Payment by TransactionId
    /// </summary>
    public Payment GetPaymentByTransactionId(Guid TransactionId)
    {
      using (var ctx = GetDataContext())
      {
        // The lookup returns the first match or null, with no ordering. The entity is detached
        // once the context is disposed.
        return ctx.Payments.FirstOrDefault(p => p.TransactionId == TransactionId);
      }
    }
    
    /// <summary>
    /// Update only public instance properties
    /// </summary>
    /// <param name="originalEntity">Entity</param>
    /// <param name="newEntity">New values</param>
    /// <typeparam name="TEntity">Type of entity</typeparam>
    private void UpdateEntity<TEntity>(ref TEntity originalEntity, ref TEntity newEntity)
    {
      // DeclaredOnly skips inherited properties. The key Id is copied too, but it always equals
      // the found row's Id.
      var propList = typeof(TEntity).GetProperties(System.Reflection.BindingFlags.DeclaredOnly |
                                                   System.Reflection.BindingFlags.Public |
                                                   System.Reflection.BindingFlags.Instance);

      foreach (var p in propList)
      {
        // Every value, including nulls, overwrites the stored one. A partially filled payment
        // therefore clears fields.
        var val = p.GetValue(newEntity);
        p.SetValue(originalEntity, val);
      }
    }
  }
}
