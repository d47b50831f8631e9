using System;
using System.Threading;
using System.Threading.Tasks;

namespace Polly.Retry
{
    /// <summary>
    /// A policy that can be used to retry asynchronous actions.
    /// </summary>
    public class AsyncRetryPolicy : AsyncPolicy
    {
        private readonly PolicyBuilder _policyBuilder;
        private readonly Func<Exception, Task> _onRetryAsync;

        internal AsyncRetryPolicy(PolicyBuilder policyBuilder, Func<Exception, Task> onRetryAsync)
        {
            _policyBuilder = policyBuilder;
            _onRetryAsync = onRetryAsync;
        }

        /// <summary>
        /// Runs the action until it returns, awaiting the retry callback after each handled exception.
        /// </summary>
        protected override async Task<TResult> ImplementationAsync<TResult>(Func<CancellationToken, Task<TResult>> action, CancellationToken cancellationToken)
        {
            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    return await action(cancellationToken).ConfigureAwait(false);
                }
                catch (Exception exception) when (_policyBuilder.Handles(exception))
                {
                    await _onRetryAsync(exception).ConfigureAwait(false);
                }
            }
        }
    }
}
