using System;

namespace Polly.Caching
{
    /// <summary>
    /// Defines the <see cref="TimeSpan"/> (or <see cref="SlidingTtl"/>) after which an item, once placed in cache, expires and is evicted.
    /// </summary>
    public partial struct Ttl
    {
        /// <summary>
        /// The timespan for which this cache-item remains valid.
        /// </summary>
        public TimeSpan Timespan;

        /// <summary>
        /// Whether <see cref="Timespan"/> is to be treated as a sliding expiration rather than a fixed one.
        /// </summary>
        public bool SlidingExpiration;

        /// <summary>
        /// Initializes a new instance of the <see cref="Ttl" /> struct.
        /// </summary>
        /// <param name="timeSpan">The time span.</param>
        public Ttl(TimeSpan timeSpan) : this(timeSpan, false) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Ttl"/> struct.
        /// </summary>
        /// <param name="timeSpan">The time span.</param>
        /// <param name="slidingExpiration">If <c>true</c>, <paramref name="timeSpan"/> is to be treated as a sliding expiration.</param>
        public Ttl(TimeSpan timeSpan, bool slidingExpiration)
        {
            // No range check is applied, so zero or negative spans are stored as given.
            Timespan = timeSpan;
            // When false, the item expires a fixed span after being placed in cache; when true,
            // the span is to be treated as sliding rather than fixed.
            SlidingExpiration = slidingExpiration;
        }
    }
}
