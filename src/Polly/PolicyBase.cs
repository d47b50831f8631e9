namespace Polly
{
    /// <summary>
    /// The base of the policies that handle results of the parameterised type TResult.
    /// </summary>
    /// <typeparam name="TResult">The type of return values this policy will handle.</typeparam>
    public abstract class PolicyBase<TResult>
    {
    }
}
