namespace Polly
{
    /// <summary>
    /// Transient exception handling policies that can be applied to delegates returning executions for user-defined exceptions.
    /// </summary>
    public abstract partial class Policy<TResult> : PolicyBase<TResult>, ISyncPolicy<TResult>
    {
    }
}
