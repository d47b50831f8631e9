using System;
using System.Threading;
using System.Threading.Tasks;

namespace Polly
{
    /// <summary>
    /// A transient fault handling policy that can be applied to asynchronous delegates.
    /// </summary>
    public abstract class AsyncPolicy
    {
        /// <summary>
        /// Executes the specified asynchronous action within the policy.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <param name="cancellationToken">The cancellation token passed on to the action.</param>
        /// <returns>A task that completes when the execution ends.</returns>
        public Task ExecuteAsync(Func<CancellationToken, Task> action, CancellationToken cancellationToken)
        {
            return ImplementationAsync<object>(async ct =>
            {
                await action(ct).ConfigureAwait(false);
                return null;
            }, cancellationToken);
        }

        /// <summary>
        /// Executes the specified asynchronous action within the policy and returns the result.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="action">The action to perform.</param>
        /// <param name="cancellationToken">The cancellation token passed on to the action.</param>
        /// <returns>A task holding the value returned by the action.</returns>
        public Task<TResult> ExecuteAsync<TResult>(Func<CancellationToken, Task<TResult>> action, CancellationToken cancellationToken)
        {
            return ImplementationAsync(action, cancellationToken);
        }

        /// <summary>
        /// Defines the implementation of the policy for asynchronous executions.
        /// </summary>
        protected abstract Task<TResult> ImplementationAsync<TResult>(Func<CancellationToken, Task<TResult>> action, CancellationToken cancellationToken);
    }
}
