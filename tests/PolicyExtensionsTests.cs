/*
 * Tests the Polly.Extensions overloads that pass one extra argument to the delegate along with a
 * cancellation token. The tests check that the argument and token reach the delegate and that its
 * result comes back. They also check that ExecuteWrappedAsync runs the inner policy inside each
 * outer try and hands it the token the outer policy supplies. Finally, they check that null
 * arguments are rejected. Both shared policies retry TimeoutException with no pause and a token
 * that never cancels, so a delegate that does not throw runs once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Polly.Extensions;
using Xunit;

namespace Polly.Tests
{
    public class PolicyExtensionsTests
    {
        /// <summary>
        /// Never cancelled; its token serves only as a recognisable value that each delegate
        /// compares with the token it receives.
        /// </summary>
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private readonly Policy _policy = Policy.Handle<TimeoutException>().RetryForever(TimeSpan.Zero, CancellationToken.None);
        private readonly AsyncPolicy _asyncPolicy = Policy.Handle<TimeoutException>().RetryForeverAsync(TimeSpan.Zero, CancellationToken.None);
        /// <summary>
        /// Set by the delegates that return nothing, so the tests can see what those delegates
        /// received.
        /// </summary>
        private string _seen;

        [Fact]
        public void Execute_PassesParameterAndTokenAndReturnsValue()
        {
            // The delegate keeps the name only when the token it gets equals the one passed in, so
            // a different token leaves null.
            _policy.Execute((string name, CancellationToken ct) => _seen = ct == _cts.Token ? name : null, "Ada", _cts.Token);
            Assert.Equal("Ada", _seen);
            Assert.Equal("Ada!", _policy.Execute((string name, CancellationToken ct) => ct == _cts.Token ? name + "!" : null, "Ada", _cts.Token));
        }

        [Fact]
        public async Task ExecuteAsync_PassesParameterAndTokenAndReturnsValue()
        {
            await _asyncPolicy.ExecuteAsync((string name, CancellationToken ct) =>
            {
                _seen = ct == _cts.Token ? name : null;
                return Task.CompletedTask;
            }, "Ada", _cts.Token);
            Assert.Equal("Ada", _seen);
            Assert.Equal("Ada!", await _asyncPolicy.ExecuteAsync((string name, CancellationToken ct) => Task.FromResult(ct == _cts.Token ? name + "!" : null), "Ada", _cts.Token));
        }

        [Fact]
        public async Task ExecuteWrappedAsync_OuterRetryRunsTheWholeInnerExecutionAgain()
        {
            int tries = 0, innerRetries = 0, outerRetries = 0;
            var inner = Policy.Handle<InvalidOperationException>().RetryForeverAsync(() => innerRetries++, TimeSpan.Zero, CancellationToken.None);
            var outer = Policy.Handle<TimeoutException>().RetryForeverAsync(() => outerRetries++, TimeSpan.Zero, CancellationToken.None);
            // Try 1 throws InvalidOperationException, which the inner policy retries. Try 2 throws
            // TimeoutException, which the inner policy does not handle, so the outer policy
            // retries and reruns the inner execution. Try 3 returns "Ada3".
            var result = await outer.ExecuteWrappedAsync((string name, CancellationToken ct) =>
                ++tries == 1 ? throw new InvalidOperationException() : tries == 2 ? throw new TimeoutException() : Task.FromResult(name + tries), inner, "Ada", CancellationToken.None);
            Assert.Equal("Ada3", result);
            Assert.Equal((1, 1), (innerRetries, outerRetries));
        }

        [Fact]
        public async Task ExecuteWrappedAsync_InnerExecutionGetsTheOuterPolicysToken()
        {
            var outer = new OwnTokenPolicy();
            // The delegate returns true only when it receives the token OwnTokenPolicy
            // substitutes, not the CancellationToken.None given to ExecuteWrappedAsync.
            Assert.True(await outer.ExecuteWrappedAsync((int p, CancellationToken ct) => Task.FromResult(ct == outer.Source.Token), _asyncPolicy, 1, CancellationToken.None));
        }

        /// <summary>
        /// Runs the action under a token of its own, as a timeout policy does.
        /// </summary>
        private class OwnTokenPolicy : AsyncPolicy
        {
            /// <summary>
            /// Never cancelled; the test only compares its token.
            /// </summary>
            internal readonly CancellationTokenSource Source = new CancellationTokenSource();

            protected override Task<TResult> ImplementationAsync<TResult>(Func<CancellationToken, Task<TResult>> action, CancellationToken cancellationToken) => action(Source.Token);
        }

        [Fact]
        public async Task NullArgumentsThrowArgumentNullException()
        {
            // Each pair checks that a null policy and a null action are each rejected by parameter
            // name, across the void and value-returning, sync and async overloads.
            Assert.Throws<ArgumentNullException>("policy", () => PolicyExtensions.Execute<int>(null, (p, ct) => { }, 1, CancellationToken.None));
            Assert.Throws<ArgumentNullException>("action", () => _policy.Execute<int>(null, 1, CancellationToken.None));
            Assert.Throws<ArgumentNullException>("policy", () => PolicyExtensions.Execute<int, int>(null, (p, ct) => p, 1, CancellationToken.None));
            Assert.Throws<ArgumentNullException>("action", () => _policy.Execute<int, int>(null, 1, CancellationToken.None));
            await Assert.ThrowsAsync<ArgumentNullException>("policy", () => PolicyExtensions.ExecuteAsync<int>(null, (p, ct) => Task.CompletedTask, 1, CancellationToken.None));
            await Assert.ThrowsAsync<ArgumentNullException>("action", () => _asyncPolicy.ExecuteAsync<int>(null, 1, CancellationToken.None));
            await Assert.ThrowsAsync<ArgumentNullException>("policy", () => PolicyExtensions.ExecuteAsync<int, int>(null, (p, ct) => Task.FromResult(p), 1, CancellationToken.None));
            await Assert.ThrowsAsync<ArgumentNullException>("action", () => _asyncPolicy.ExecuteAsync<int, int>(null, 1, CancellationToken.None));
            // The call is not awaited here, so the test expects the ArgumentNullException to be
            // carried by the returned task rather than thrown at the call.
            var pending = _asyncPolicy.ExecuteWrappedAsync((int p, CancellationToken ct) => Task.FromResult(p), null, 1, CancellationToken.None);
            await Assert.ThrowsAsync<ArgumentNullException>(() => pending);
        }
    }
}
