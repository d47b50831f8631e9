/*
 * Checks that a Ttl keeps the span it was given and that its expiration is fixed unless the second
 * argument is true.
 */
using System;
using Polly.Caching;
using Xunit;

namespace Polly.Tests
{
    public class TtlTests
    {
        [Fact]
        public void Ttl_IsFixedOrSlidingAndKeepsItsSpan()
        {
            var span = TimeSpan.FromMinutes(5);
            Assert.Equal((span, false), (new Ttl(span).Timespan, new Ttl(span).SlidingExpiration));
            Assert.Equal((span, true), (new Ttl(span, true).Timespan, new Ttl(span, true).SlidingExpiration));
        }
    }
}
