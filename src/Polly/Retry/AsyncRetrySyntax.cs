using System;
using System.Threading.Tasks;
using Polly.Retry;

namespace Polly
{
    /// <summary>
    /// Fluent API for defining an asynchronous retry policy.
    /// </summary>
    public static class AsyncRetrySyntax
    {
        /// <summary>
        /// Builds an <see cref="AsyncRetryPolicy"/> that will retry forever, awaiting <paramref name="onRetryAsync"/> on each retry with the handled exception.
        /// </summary>
        /// <param name="policyBuilder">The policy builder.</param>
        /// <param name="onRetryAsync">The action to await on each retry.</param>
        /// <returns>The policy instance.</returns>
        public static AsyncRetryPolicy RetryForeverAsync(this PolicyBuilder policyBuilder, Func<Exception, Task> onRetryAsync)
        {
            return new AsyncRetryPolicy(policyBuilder, onRetryAsync);
        }
    }
}
