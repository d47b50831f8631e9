using System;
using System.Threading;

namespace Polly.Bulkhead
{
    /// <summary>
    /// A bulkhead isolation policy that can be applied to delegates.
    /// </summary>
    public partial class BulkheadPolicy<TResult> : Policy<TResult>, IBulkheadPolicy<TResult>, IDisposable
    {
        private readonly SemaphoreSlim _maxParallelizationSemaphore;

        internal BulkheadPolicy(int maxParallelization)
        {
            _maxParallelizationSemaphore = new SemaphoreSlim(maxParallelization, maxParallelization);
        }

        /// <summary>
        /// Runs the action once a slot is free, so that no more than the maximum run at once.
        /// </summary>
        protected override TResult Implementation(Func<CancellationToken, TResult> action, CancellationToken cancellationToken)
        {
            _maxParallelizationSemaphore.Wait(cancellationToken);
            try
            {
                return action(cancellationToken);
            }
            finally
            {
                _maxParallelizationSemaphore.Release();
            }
        }

        /// <summary>
        /// Disposes of the <see cref="BulkheadPolicy{TResult}"/>'s semaphore when <paramref name="disposing"/> is <c>true</c>.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _maxParallelizationSemaphore.Dispose();
            }
        }
    }
}
