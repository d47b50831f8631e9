/*
 * Tests the retry-forever policies that take a pause and a cancellation token. The tests check
 * that handled exceptions are retried after pauses until a try succeeds and that cancelling the
 * policy's token ends the loop. They also check that an unhandled exception escapes at once and
 * that the retry callback runs once per retry. The last test checks that OrInnerException matches
 * a TimeoutException nested two levels down but not an unrelated inner exception.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Polly.Tests
{
    public class RetryTests
    {
        private static readonly TimeSpan Pause = TimeSpan.FromMilliseconds(50);
        /// <summary>
        /// Counts tries across retries; xUnit builds a new class instance for each test, so each
        /// test starts from zero unless it resets the count itself.
        /// </summary>
        private int _tries;

        /// <summary>
        /// Throws TimeoutException on tries 1 and 2 and returns 3 on the third.
        /// </summary>
        private int FailTwice(CancellationToken ct) => ++_tries < 3 ? throw new TimeoutException() : _tries;

        private async Task<int> FailTwiceAsync(CancellationToken ct)
        {
            // After the yield the method completes asynchronously, so the exception reaches the
            // policy through the returned task.
            await Task.Yield();
            return FailTwice(ct);
        }

        [Fact]
        public void RetryForever_ReturnsOnThirdTryAfterPauses()
        {
            var watch = Stopwatch.StartNew();
            Assert.Equal(3, Policy.Handle<TimeoutException>().RetryForever(Pause, CancellationToken.None).Execute(FailTwice, CancellationToken.None));
            // Two 50 ms pauses come before the third try, so about 100 ms must pass; the check
            // asks for at least 90.
            Assert.True(watch.ElapsedMilliseconds >= 90);
        }

        [Fact]
        public void RetryForever_CancellingTokenEndsExecution()
        {
            using var cts = new CancellationTokenSource();
            // The delegate cancels the policy's own token, not the one passed to Execute; the test
            // expects OperationCanceledException after one try, not a second try ten minutes
            // later.
            var policy = Policy.Handle<TimeoutException>().RetryForever(TimeSpan.FromMinutes(10), cts.Token);
            Assert.Throws<OperationCanceledException>(() => policy.Execute(ct =>
            {
                cts.Cancel();
                return ++_tries == 1 ? throw new TimeoutException() : _tries;
            }, CancellationToken.None));
            Assert.Equal(1, _tries);
        }

        [Fact]
        public async Task RetryForeverAsync_ReturnsOnThirdTryAfterPauses()
        {
            var watch = Stopwatch.StartNew();
            Assert.Equal(3, await Policy.Handle<TimeoutException>().RetryForeverAsync(Pause, CancellationToken.None).ExecuteAsync(FailTwiceAsync, CancellationToken.None));
            Assert.True(watch.ElapsedMilliseconds >= 90);
        }

        [Fact]
        public async Task RetryForeverAsync_UnhandledExceptionPropagatesOnFirstTry()
        {
            var policy = Policy.Handle<TimeoutException>().RetryForeverAsync(Pause, CancellationToken.None);
            await Assert.ThrowsAsync<InvalidOperationException>(() => policy.ExecuteAsync(ct => ++_tries == 1 ? throw new InvalidOperationException() : Task.FromResult(_tries), CancellationToken.None));
        }

        [Fact]
        public async Task RetryForeverAsync_CancelledTokenThrowsFromPause()
        {
            // The policy's token is cancelled from the start, yet the test still expects one try
            // to run before TaskCanceledException.
            var policy = Policy.Handle<TimeoutException>().RetryForeverAsync(Pause, new CancellationToken(true));
            await Assert.ThrowsAsync<TaskCanceledException>(() => policy.ExecuteAsync(async ct =>
            {
                await FailTwiceAsync(ct);
            }, CancellationToken.None));
            Assert.Equal(1, _tries);
        }

        [Fact]
        public async Task RetryForeverAsyncWithCallback_RunsOnRetryOncePerRetryUntilCancelled()
        {
            var retries = 0;
            var policy = Policy.Handle<TimeoutException>().RetryForeverAsync(() => retries++, TimeSpan.Zero, CancellationToken.None);
            Assert.Equal(3, await policy.ExecuteAsync(FailTwiceAsync, CancellationToken.None));
            // Two failing tries mean two retries, so the callback runs twice.
            Assert.Equal(2, retries);

            _tries = 0;
            var cancelled = Policy.Handle<TimeoutException>().RetryForeverAsync(() => retries++, Pause, new CancellationToken(true));
            await Assert.ThrowsAsync<TaskCanceledException>(() => cancelled.ExecuteAsync(FailTwiceAsync, CancellationToken.None));
            // With the cancelled token the first try fails and the callback does not run again,
            // leaving retries at 2.
            Assert.Equal((1, 2), (_tries, retries));
        }

        [Fact]
        public void OrInnerException_RetriesOnlyAnExceptionHoldingIt()
        {
            var policy = Policy.Handle<ArgumentException>().OrInnerException<TimeoutException>().RetryForever(TimeSpan.Zero, CancellationToken.None);
            var nested = new Exception("outer", new Exception("middle", new TimeoutException()));
            // The TimeoutException sits two levels below the thrown exception and is still
            // retried, so try 2 returns 2.
            Assert.Equal(2, policy.Execute(ct => ++_tries == 1 ? throw nested : _tries, CancellationToken.None));

            // An exception no predicate accepts propagates on the first try.
            _tries = 0;
            var plain = new Exception("outer", new InvalidOperationException());
            // Assert.Same checks that the very exception thrown by the delegate escapes, not a
            // wrapper around it.
            Assert.Same(plain, Assert.Throws<Exception>(() => policy.Execute(ct => ++_tries == 1 ? throw plain : _tries, CancellationToken.None)));
        }
    }
}
