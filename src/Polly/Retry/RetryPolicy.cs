using System;
using System.Threading;

namespace Polly.Retry
{
    /// <summary>
    /// A policy that can be used to retry actions.
    /// </summary>
    public partial class RetryPolicy : Policy, IRetryPolicy
    {
        private readonly PolicyBuilder _policyBuilder;
        private readonly Action<Exception> _onRetry;

        internal RetryPolicy(PolicyBuilder policyBuilder, Action<Exception> onRetry)
        {
            _policyBuilder = policyBuilder;
            _onRetry = onRetry;
        }

        /// <summary>
        /// Runs the action until it returns, invoking the retry callback after each handled exception.
        /// </summary>
        protected override TResult Implementation<TResult>(Func<CancellationToken, TResult> action, CancellationToken cancellationToken)
        {
            var context = new Context();
            for (int retryCount = 1; ; retryCount++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    return action(cancellationToken);
                }
                catch (Exception exception) when (_policyBuilder.Handles(exception))
                {
                    onRetry(new DelegateResult<TResult>(exception), TimeSpan.Zero, retryCount, context);
                }
            }
        }

        /// <summary>
        /// The retry callback, invoked on each retry: hands the outcome's exception to the onRetry
        /// delegate that the policy was built with.
        /// </summary>
        private void onRetry<TResult>(DelegateResult<TResult> outcome, TimeSpan timespan, int retryCount, Context ctx)
        {
            _onRetry(outcome.Exception);
        }
    }
}
