/*
 * Checks that a two-slot bulkhead lets only two of four threads into the delegate at once and
 * returns each thread's value. It also checks that the bulkhead refuses executions once it is
 * disposed.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace Polly.Tests
{
    public class BulkheadTests
    {
        [Fact]
        public void Bulkhead_RunsNoMoreThanTwoOfFourAtOnceAndRefusesAfterDispose()
        {
            var policy = Policy.Bulkhead<int>(2);
            var running = 0;
            var results = new int[4];
            using (var gate = new ManualResetEventSlim())
            {
                // Each thread writes only its own element of results, indexed by its own i.
                var threads = Enumerable.Range(0, 4).Select(i => new Thread(() => results[i] = policy.Execute(ct =>
                {
                    Interlocked.Increment(ref running);
                    gate.Wait();
                    Interlocked.Decrement(ref running);
                    return i + 1;
                }, CancellationToken.None))).ToArray();
                Array.ForEach(threads, thread => thread.Start());
                // Two executions block at the gate and two wait for a slot, so all four threads block.
                Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref running) == 2 && threads.All(thread => thread.ThreadState == ThreadState.WaitSleepJoin), TimeSpan.FromSeconds(30)));
                // Opening the gate lets the two running executions finish, which frees the slots
                // for the two waiting threads.
                gate.Set();
                Array.ForEach(threads, thread => thread.Join());
            }
            Assert.Equal(new[] { 1, 2, 3, 4 }, results);

            // All threads have joined by this point, and the next Execute is expected to throw
            // ObjectDisposedException.
            policy.Dispose();
            Assert.Throws<ObjectDisposedException>(() => policy.Execute(ct => 0, CancellationToken.None));
        }
    }
}
