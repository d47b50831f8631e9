using System;

namespace Polly.Bulkhead
{
    /// <summary>
    /// A bulkhead isolation policy that can be applied to delegates.
    /// </summary>
    public partial class BulkheadPolicy<TResult> : Policy<TResult>, IBulkheadPolicy<TResult>, IDisposable
    {
        /// <summary>
        /// Disposes of the <see cref="BulkheadPolicy{TResult}"/>.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
