using System;

namespace Polly
{
    /// <summary>
    /// The outcome of one execution of a delegate that a policy handled.
    /// </summary>
    /// <typeparam name="TResult">The type of the delegate's return value.</typeparam>
    public class DelegateResult<TResult>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateResult{TResult}"/> class for a handled exception.
        /// </summary>
        /// <param name="exception">The exception the delegate threw.</param>
        public DelegateResult(Exception exception)
        {
            Exception = exception;
        }

        /// <summary>
        /// Gets the exception the delegate threw.
        /// </summary>
        public Exception Exception { get; }
    }
}
