using System;

namespace Polly.Bulkhead
{
    /// <summary>
    /// A policy that limits the maximum number of concurrent executions of delegates governed by the policy.
    /// Available in generic- or non-generic-type flavours.
    /// </summary>
    /// <typeparam name="TResult">The type of the results this policy will handle.</typeparam>
    public partial class BulkheadPolicy<TResult> : Policy<TResult>, IBulkheadPolicy<TResult>, IDisposable
    {
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Runs the shared disposal path with managed cleanup enabled, as this is an explicit
            // call rather than finalization.
            this.Dispose(true);
            // Skips finalization because disposal has already happened here.
            GC.SuppressFinalize(this);
        }
    }
}
