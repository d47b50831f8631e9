using System;
using System.Collections.Generic;

namespace Polly
{
    /// <summary>
    /// Builder class that holds the exceptions a policy handles.
    /// </summary>
    public class PolicyBuilder
    {
        private readonly List<Func<Exception, bool>> _exceptionPredicates = new List<Func<Exception, bool>>();

        internal PolicyBuilder(Func<Exception, bool> exceptionPredicate)
        {
            _exceptionPredicates.Add(exceptionPredicate);
        }

        /// <summary>
        /// Specifies an additional exception type to be handled, when the predicate accepts it.
        /// </summary>
        /// <typeparam name="TException">The type of the exception to handle.</typeparam>
        /// <param name="exceptionPredicate">The predicate that filters the exceptions to handle.</param>
        /// <returns>The policy builder.</returns>
        public PolicyBuilder Or<TException>(Func<TException, bool> exceptionPredicate) where TException : Exception
        {
            _exceptionPredicates.Add(exception => exception is TException typed && exceptionPredicate(typed));
            return this;
        }

        /// <summary>
        /// Tells whether one of the builder's predicates accepts the exception.
        /// </summary>
        internal bool Handles(Exception exception)
        {
            return _exceptionPredicates.Exists(predicate => predicate(exception));
        }
    }
}
