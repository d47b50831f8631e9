using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Polly.Extensions
{
    /// <summary>
    /// Extensions for policies.
    /// </summary>
    public static class PolicyExtensions
    {
        /// <summary>
        /// Executes the specified action with the policy with a typed input parameter.
        /// </summary>
        /// <typeparam name="TInputType">The type of the input parameter</typeparam>
        /// <param name="policy">The policy.</param>
        /// <param name="action">The action.</param>
        /// <param name="param">The parameter.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        [DebuggerHidden]
        public static void Execute<TInputType>(this Policy policy, Action<TInputType, CancellationToken> action, TInputType param, CancellationToken cancellationToken)
        {
            if (policy == null)
            {
                throw new ArgumentNullException(nameof(policy));
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            // The closure captures param so the policy sees a plain token-taking delegate; the
            // token the policy passes is forwarded to the action in place of the caller's token.
            policy.Execute(ct => action(param, ct), cancellationToken);
        }
        /// <summary>
        /// Executes the specified action with the policy with a typed input parameter.
        /// </summary>
        /// <typeparam name="TInputType">The type of the input parameter</typeparam>
        /// <typeparam name="TReturnType">The type of the action return value</typeparam>
        /// <param name="policy">The policy.</param>
        /// <param name="action">The action.</param>
        /// <param name="param">The parameter.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        [DebuggerHidden]
        public static TReturnType Execute<TInputType, TReturnType>(this Policy policy, Func<TInputType, CancellationToken, TReturnType> action, TInputType param, CancellationToken cancellationToken)
        {
            if (policy == null)
            {
                throw new ArgumentNullException(nameof(policy));
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            // Same wrapping as the void overload; the action's result is returned through the
            // policy.
            return policy.Execute(ct => action(param, ct), cancellationToken);
        }
        /// <summary>
        /// Executes the specified action with the policy with a typed input parameter.
        /// </summary>
        /// <typeparam name="TInputType">The type of the input parameter</typeparam>
        /// <param name="policy">The policy.</param>
        /// <param name="action">The action.</param>
        /// <param name="param">The parameter.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        [DebuggerHidden]
        public static Task ExecuteAsync<TInputType>(this AsyncPolicy policy, Func<TInputType, CancellationToken, Task> action, TInputType param, CancellationToken cancellationToken)
        {
            if (policy == null)
            {
                throw new ArgumentNullException(nameof(policy));
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            // The returned task is the policy's own, so retries and faults surface when it is
            // awaited, not at this call.
            return policy.ExecuteAsync(ct => action(param, ct), cancellationToken);
        }
        /// <summary>
        /// Executes the specified action with the policy with a typed input parameter.
        /// </summary>
        /// <typeparam name="TInputType">The type of the input parameter</typeparam>
        /// <typeparam name="TReturnType">The type of the action return value</typeparam>
        /// <param name="policy">The policy.</param>
        /// <param name="action">The action.</param>
        /// <param name="param">The parameter.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        [DebuggerHidden]
        public static Task<TReturnType> ExecuteAsync<TInputType, TReturnType>(this AsyncPolicy policy, Func<TInputType, CancellationToken, Task<TReturnType>> action, TInputType param, CancellationToken cancellationToken)
        {
            if (policy == null)
            {
                throw new ArgumentNullException(nameof(policy));
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            // Same as the untyped async overload, with the action's result carried through the
            // policy's task.
            return policy.ExecuteAsync(ct => action(param, ct), cancellationToken);
        }
        /// <summary>
        /// Executes the specified action with the combined policy with a typed input parameter.
        /// </summary>
        /// <typeparam name="TInputType">The type of the input parameter</typeparam>
        /// <typeparam name="TReturnType">The type of the action return value</typeparam>
        /// <param name="policy">The policy.</param>
        /// <param name="action">The action.</param>
        /// <param name="wrappedPolicy">The wrapped policy.</param>
        /// <param name="param">The parameter.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        [DebuggerHidden]
        public static Task<TReturnType> ExecuteWrappedAsync<TInputType, TReturnType>(this AsyncPolicy policy, Func<TInputType, CancellationToken, Task<TReturnType>> action, AsyncPolicy wrappedPolicy, TInputType param, CancellationToken cancellationToken)
        {
            if (policy == null)
            {
                throw new ArgumentNullException(nameof(policy));
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            // The outer policy guards the whole inner execution, so each outer retry runs the
            // wrapped policy again from the start. The token the outer policy passes is handed to
            // the inner execution, so the outer policy can cancel it.
            return policy.ExecuteAsync(ct => ExecuteWrappedPolicyImpl((action, wrappedPolicy, param, ct)), cancellationToken);
        }

        /// <summary>
        /// Takes its arguments as one tuple so that a single value can be checked and passed to the
        /// outer policy's delegate.
        /// </summary>
        [DebuggerHidden]
        private static Task<TReturnType> ExecuteWrappedPolicyImpl<TInputType, TReturnType>((Func<TInputType, CancellationToken, Task<TReturnType>> Action, AsyncPolicy Policy, TInputType Param, CancellationToken CancellationToken) input)
        {
            // A tuple is a value type and never null; this compares against the all-default tuple,
            // which only occurs when every element is null or default.
            if (input.Equals(default((Func<TInputType, CancellationToken, Task<TReturnType>> Action, AsyncPolicy Policy, TInputType Param, CancellationToken CancellationToken))))
            {
                throw new ArgumentNullException(nameof(input));
            }
            // Checked again here because the public caller never validates wrappedPolicy, and this
            // method could be reached with other arguments.
            if (input.Action == null)
            {
                throw new ArgumentNullException(nameof(input.Action));
            }
            if (input.Policy == null)
            {
                throw new ArgumentNullException(nameof(input.Policy));
            }
            // The inner policy runs the action with the stored param, forwarding whatever token it
            // passes to the action.
            return input.Policy.ExecuteAsync(ct => input.Action(input.Param, ct), input.CancellationToken);
        }
    }
}
