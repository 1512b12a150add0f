/*
 * A LINQ to SQL context over a SQL CE connection that stores payments and reads or upserts rows of
 * any mapped entity type. Every operation runs through one of the two ExecuteDatabaseOperation
 * wrappers, which log the original exception and throw a plain Exception carrying only the
 * localized message. The generic upsert matches rows by Equals and copies every declared public
 * property except Id. The Payment upsert matches by TransactionId and changes only two status
 * fields, and both upserts end with SubmitChanges.
 */
using Resto.Front.Api.LanvaRen.DAL.Models;
using Resto.Front.Api.LanvaRen.Helpers;
using Resto.Front.Api.LanvaRen.Resources;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.SqlServerCe;
using System.Linq;
using System.Reflection;

namespace Resto.Front.Api.LanvaRen.DAL
{
    internal class TalrodexPaymentDbContext : DataContext
    {
        public TalrodexPaymentDbContext(SqlCeConnection fileOrServerOrConnection) : base(fileOrServerOrConnection)
        {
        }

        private Table<Payment> Payments => GetTable<Payment>();
        /// <summary>
        /// Read once per context instance, when the field initializer runs.
        /// </summary>
        private readonly ILog _log = PluginContext.Log;

        internal void SaveOrUpdate<T>(T entity) where T : class => ExecuteDatabaseOperation(() =>
        {
            var table = GetTable<T>();
            var row = table.FirstOrDefault(e => e.Equals(entity));
            if (row == null)
            {
                // If T has a property named Id, a fresh Guid replaces whatever Id the caller set;
                // types without one are inserted unchanged.
                typeof(T).GetProperty("Id")?.SetValue(entity, Guid.NewGuid());
                GetTable<T>().InsertOnSubmit(entity);
            }
            else
            {
                // DeclaredOnly skips inherited properties, and Id is left out so the stored row
                // keeps its key; values go onto the tracked row so SubmitChanges issues an update.
                foreach (var propertyInfo in typeof(T).GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public)
                    .Where(p => p.Name != "Id"))
                {
                    var propertyValue = propertyInfo.GetValue(entity);
                    propertyInfo.SetValue(row, propertyValue);
                }
            }

            SubmitChanges();
        });

        /// <summary>
        /// The predicate cannot be translated to SQL, so the rows are filtered in memory, read inside
        /// the wrapper below.
        /// </summary>
        internal IEnumerable<T> GetEntities<T>(Predicate<T> condition) where T : class =>
            ExecuteDatabaseOperation(() =>
            {
                var table = GetTable<T>();
                return table.AsEnumerable().Where(entity => condition(entity)).ToList();
            });

        public void SaveOrUpdate(Payment payment) => ExecuteDatabaseOperation(() =>
        {
            // The lookup has its own wrapper, so a failure inside it is logged there and again by
            // the outer wrapper.
            var entity = GetPaymentByTransactionId(payment.TransactionId);

            if (entity == null)
            {
                // Unlike the generic upsert, no Id is generated here; the payment is inserted as
                // given.
                Payments.InsertOnSubmit(payment);
            }
            else
            {
                // Only these two fields change; every other value on the incoming payment is
                // ignored for an existing row.
                entity.IsSuccess = payment.IsSuccess;
                entity.PaymentStatus = payment.PaymentStatus;
            }

            SubmitChanges();
        });

        /// <summary>
        /// Returns null when no payment has this TransactionId.
        /// </summary>
        public Payment GetPaymentByTransactionId(Guid transactionId) =>
            ExecuteDatabaseOperation(() => Payments.FirstOrDefault(p => p.TransactionId == transactionId));

        /// <summary>
        /// Compares against OrderId; the rows are read inside the wrapper, like GetEntities.
        /// </summary>
        public IEnumerable<Payment> GetPaymentByOrderId(Guid orderId) =>
           ExecuteDatabaseOperation(() => Payments.Where(p => p.OrderId == orderId).ToList());

        private void ExecuteDatabaseOperation(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception e)
            {
                _log.Error("Database operation failed.", e);
                // The caught exception is only logged, not attached, so callers see just the
                // message.
                throw new Exception(ErrorMessages.DatabaseOperationFailed);
            }
        }

        private T ExecuteDatabaseOperation<T>(Func<T> func)
        {
            try
            {
                return func.Invoke();
            }
            catch (Exception e)
            {
                _log.Error("Database operation failed.", e);
                throw new Exception(ErrorMessages.DatabaseOperationFailed);
            }
        }
    }
}
