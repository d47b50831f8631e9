namespace Polly
{
    /// <summary>
    /// Transient exception handling policies that can be applied to delegates returning <see cref="Task{TResult}"/> which return executions for user-defined exceptions.
    /// </summary>
    public abstract partial class AsyncPolicy<TResult> : PolicyBase<TResult>, IAsyncPolicy<TResult>
    {
    }
}
