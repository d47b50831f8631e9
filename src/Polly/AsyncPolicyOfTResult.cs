namespace Polly
{
    /// <summary>
    /// A transient fault handling policy that can be applied to asynchronous delegates.
    /// </summary>
    public abstract partial class AsyncPolicy<TResult> : PolicyBase<TResult>, IAsyncPolicy<TResult>
    {
    }
}
