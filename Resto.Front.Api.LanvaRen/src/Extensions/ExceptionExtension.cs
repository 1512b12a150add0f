using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Main;

namespace Resto.Front.Api.LanvaRen.Extensions
{
    internal static class ExceptionExtension
    {
        /// <summary>
        /// Rethrows the specified aggregate exception on the main thread.
        /// </summary>
        /// <param name="aggregateException">The aggregate exception.</param>
        private static void RethrowExceptionToMainThread(AggregateException aggregateException)
        {
            if (aggregateException == null)
            {
                return;
            }

            // GetBaseException unwraps nested aggregates, and capturing keeps the original stack
            // trace for the rethrow.
            var edi = ExceptionDispatchInfo.Capture(aggregateException.GetBaseException());
            MainSynchronizationContext.Post(ex => ((ExceptionDispatchInfo) ex).Throw(), edi);
        }

        /// <summary>
        /// Rethrows the task's exception on the main thread.
        /// </summary>
        /// <param name="task">The task.</param>
        internal static void RethrowExceptionToMainThread(this Task task)
        {
            // Runs only for faulted tasks; cancelled or completed tasks rethrow nothing.
            task.ContinueWith(
                failedTask => RethrowExceptionToMainThread(failedTask.Exception),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
