using System;
using System.Threading;
using System.Threading.Tasks;

namespace Polly
{
    /// <summary>
    /// Extensions for PolicyBuilder.
    /// </summary>
    public static class PolicyBuilderExtensions
    {
        /// <summary>
        /// Specifies an additional exception type to be handled, expressed as inner exception of any level.
        /// </summary>
        /// <typeparam name="TException">The type of the inner exception to handle.</typeparam>
        /// <param name="policyBuider">The policy builder.</param>
        /// <returns></returns>
        public static PolicyBuilder OrInnerException<TException>(this PolicyBuilder policyBuider)
            where TException: Exception
        {
            // Matches when the thrown exception or any exception in its InnerException chain is a
            // TException, so a wrapped failure is handled as if thrown directly.
            return policyBuider.Or<Exception>(ex =>
            {
                // A do-while checks the outer exception itself before walking inward; the chain
                // ends where InnerException is null.
                do
                {
                    if (ex is TException)
                        return true;
                    ex = ex.InnerException;
                }
                while (ex != null);
                return false;
            });
        }

        /// <summary>
        /// Builds a <see cref="Policy"/> that will retry forever, waiting between retries.
        /// </summary>
        /// <param name="policyBuilder">The policy builder.</param>
        /// <param name="sleepDuration">The duration to wait before each retry.</param>
        /// <param name="token">The cancellation token that ends the wait.</param>
        /// <returns></returns>
        public static Policy RetryForever(this PolicyBuilder policyBuilder, TimeSpan sleepDuration, CancellationToken token)
        {
            // The wait runs synchronously on the retrying thread before the next attempt.
            return RetrySyntax.RetryForever(policyBuilder, ex =>
            {
                // WaitOne returns early once the token is cancelled; the cancellation then throws
                // OperationCanceledException, so retrying stops here.
                token.WaitHandle.WaitOne(sleepDuration);
                token.ThrowIfCancellationRequested();
            });
        }

        /// <summary>
        /// Builds an <see cref="AsyncPolicy"/> that will retry forever, waiting between retries.
        /// </summary>
        /// <param name="policyBuilder">The policy builder.</param>
        /// <param name="sleepDuration">The duration to wait before each retry.</param>
        /// <param name="token">The cancellation token that ends the wait.</param>
        /// <returns></returns>
        public static AsyncPolicy RetryForeverAsync(this PolicyBuilder policyBuilder, TimeSpan sleepDuration, CancellationToken token)
        {
            // Task.Delay with a cancelled token throws TaskCanceledException from the retry
            // callback instead of returning quietly as the synchronous wait does.
            return AsyncRetrySyntax.RetryForeverAsync(policyBuilder, ex => Task.Delay(sleepDuration, token));
        }

        /// <summary>
        /// Builds an <see cref="AsyncPolicy"/> that will retry forever, waiting between retries.
        /// </summary>
        /// <param name="policyBuilder">The policy builder.</param>
        /// <param name="onRetry">The on retry.</param>
        /// <param name="sleepDuration">The duration to wait before each retry.</param>
        /// <param name="token">The cancellation token that ends the wait.</param>
        /// <returns></returns>
        public static AsyncPolicy RetryForeverAsync(this PolicyBuilder policyBuilder, Action onRetry, TimeSpan sleepDuration, CancellationToken token)
        {
            return AsyncRetrySyntax.RetryForeverAsync(policyBuilder, async ex =>
            {
                // Awaits the pause without blocking a thread; cancellation ends it with
                // TaskCanceledException, so neither the callback nor another attempt follows.
                await Task.Delay(sleepDuration, token);
                // Skips the callback if the token is cancelled just as the pause ends.
                if (!token.IsCancellationRequested)
                {
                    onRetry();
                }
            });
        }
    }
}
