/*
 * Runs the retry, wrapped retry, bulkhead and time-to-live features once each, using the first
 * command-line argument as the name or "World" when there is none, and prints what each one
 * produced.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Polly;
using Polly.Caching;
using Polly.Extensions;

var name = args.Length > 0 ? args[0] : "World";
var pause = TimeSpan.FromMilliseconds(100);
var token = CancellationToken.None;

var tries = 0;
// Handle<ArgumentException> alone would not match the thrown InvalidOperationException;
// OrInnerException adds a match on its inner TimeoutException, so tries 1 and 2 are retried after
// a pause and try 3 returns the greeting.
var retry = Policy.Handle<ArgumentException>().OrInnerException<TimeoutException>().RetryForever(pause, token);
var greeting = retry.Execute((string who, CancellationToken ct) =>
    ++tries < 3 ? throw new InvalidOperationException("wrapped", new TimeoutException()) : $"Hello, {who}!", name, token);
Console.WriteLine($"RetryForever: {greeting} after {tries} tries");

var asyncTries = 0;
var onRetries = 0;
// The inner policy handles only ArgumentException, so each failing try passes through it; the
// outer policy matches the inner TimeoutException, reruns the whole inner execution and counts
// each rerun in onRetries.
var outer = Policy.Handle<ArgumentException>().OrInnerException<TimeoutException>().RetryForeverAsync(() => onRetries++, pause, token);
var inner = Policy.Handle<ArgumentException>().RetryForeverAsync(pause, token);
var reply = await outer.ExecuteWrappedAsync((string who, CancellationToken ct) =>
    ++asyncTries < 3 ? throw new InvalidOperationException("wrapped", new TimeoutException()) : Task.FromResult($"Welcome back, {who}!"), inner, name, token);
Console.WriteLine($"RetryForeverAsync, wrapped: {reply} (onRetry ran {onRetries} times)");

var bulkhead = Policy.Bulkhead<int>(2);
int running = 0, most = 0;
var lengths = await Task.WhenAll(Enumerable.Range(1, 4).Select(i => Task.Run(() => bulkhead.Execute(ct =>
{
    var now = Interlocked.Increment(ref running);
    // Interlocked gives each execution its own count, but the read, compare and write on most
    // needs the lock.
    lock (bulkhead)
    {
        most = Math.Max(most, now);
    }
    Thread.Sleep(200);
    Interlocked.Decrement(ref running);
    // Task.WhenAll keeps the input order, so "World" gives 5, 10, 15 and 20.
    return name.Length * i;
}, token))));
bulkhead.Dispose();
Console.WriteLine($"Bulkhead(2): returned {string.Join(", ", lengths)}; at most {most} of 4 ran at once");

var fixedTtl = new Ttl(TimeSpan.FromMinutes(name.Length));
var slidingTtl = new Ttl(TimeSpan.FromMinutes(name.Length), true);
Console.WriteLine($"Ttl: {fixedTtl.Timespan} sliding={fixedTtl.SlidingExpiration}; {slidingTtl.Timespan} sliding={slidingTtl.SlidingExpiration}");
