using System;
using Polly.Utilities;

namespace Polly.Retry
{
    /// <summary>
    /// A policy that can be used to retry actions.
    /// </summary>
    public partial class RetryPolicy : Policy, IRetryPolicy
    {
        /// <summary>
        /// Empty callback with the retry delegate's parameter shape; invoking it on each retry does
        /// nothing.
        /// </summary>
        private void onRetry<TResult>(DelegateResult<TResult> outcome, TimeSpan timespan, int retryCount, Context ctx)
        {

        }
    }
}
