using System;
using Polly.Retry;

namespace Polly
{
    /// <summary>
    /// Fluent API for defining a retry policy.
    /// </summary>
    public static class RetrySyntax
    {
        /// <summary>
        /// Builds a <see cref="RetryPolicy"/> that will retry forever, calling <paramref name="onRetry"/> on each retry with the handled exception.
        /// </summary>
        /// <param name="policyBuilder">The policy builder.</param>
        /// <param name="onRetry">The action to call on each retry.</param>
        /// <returns>The policy instance.</returns>
        public static RetryPolicy RetryForever(this PolicyBuilder policyBuilder, Action<Exception> onRetry)
        {
            return new RetryPolicy(policyBuilder, onRetry);
        }
    }
}
