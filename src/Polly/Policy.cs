using System;
using System.Threading;
using Polly.Bulkhead;

namespace Polly
{
    /// <summary>
    /// A transient fault handling policy that can be applied to delegates.
    /// </summary>
    public abstract class Policy
    {
        /// <summary>
        /// Specifies the type of exception that this policy can handle.
        /// </summary>
        /// <typeparam name="TException">The type of the exception to handle.</typeparam>
        /// <returns>The policy builder.</returns>
        public static PolicyBuilder Handle<TException>() where TException : Exception
        {
            return new PolicyBuilder(exception => exception is TException);
        }

        /// <summary>
        /// Builds a bulkhead policy that limits the number of concurrent executions to <paramref name="maxParallelization"/>.
        /// </summary>
        /// <typeparam name="TResult">The type of return values this policy will handle.</typeparam>
        /// <param name="maxParallelization">The maximum number of concurrent executions.</param>
        /// <returns>The bulkhead policy.</returns>
        public static BulkheadPolicy<TResult> Bulkhead<TResult>(int maxParallelization)
        {
            return new BulkheadPolicy<TResult>(maxParallelization);
        }

        /// <summary>
        /// Executes the specified action within the policy.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <param name="cancellationToken">The cancellation token passed on to the action.</param>
        public void Execute(Action<CancellationToken> action, CancellationToken cancellationToken)
        {
            Implementation<object>(ct =>
            {
                action(ct);
                return null;
            }, cancellationToken);
        }

        /// <summary>
        /// Executes the specified action within the policy and returns the result.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="action">The action to perform.</param>
        /// <param name="cancellationToken">The cancellation token passed on to the action.</param>
        /// <returns>The value returned by the action.</returns>
        public TResult Execute<TResult>(Func<CancellationToken, TResult> action, CancellationToken cancellationToken)
        {
            return Implementation(action, cancellationToken);
        }

        /// <summary>
        /// Defines the implementation of the policy for synchronous executions.
        /// </summary>
        protected abstract TResult Implementation<TResult>(Func<CancellationToken, TResult> action, CancellationToken cancellationToken);
    }
}
