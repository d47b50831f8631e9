namespace Polly
{
    /// <summary>
    /// A transient fault handling policy that can be applied to delegates and returning a value of the parameterised type TResult.
    /// </summary>
    /// <typeparam name="TResult">The type of return values this policy will handle.</typeparam>
    public abstract partial class Policy<TResult> : PolicyBase<TResult>, ISyncPolicy<TResult>
    {
    }
}
