using System;
using System.Threading;

namespace Polly
{
    /// <summary>
    /// A transient fault handling policy that can be applied to delegates and returning a value of the parameterised type TResult.
    /// </summary>
    /// <typeparam name="TResult">The type of return values this policy will handle.</typeparam>
    public abstract partial class Policy<TResult> : PolicyBase<TResult>, ISyncPolicy<TResult>
    {
        /// <summary>
        /// Executes the specified action within the policy and returns the result.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <param name="cancellationToken">The cancellation token passed on to the action.</param>
        /// <returns>The value returned by the action.</returns>
        public TResult Execute(Func<CancellationToken, TResult> action, CancellationToken cancellationToken)
        {
            return Implementation(action, cancellationToken);
        }

        /// <summary>
        /// Defines the implementation of the policy for synchronous executions returning TResult.
        /// </summary>
        protected abstract TResult Implementation(Func<CancellationToken, TResult> action, CancellationToken cancellationToken);
    }
}
