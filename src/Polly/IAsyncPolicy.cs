namespace Polly
{
    /// <summary>
    /// An asynchronous policy that can be applied to delegates returning a value of type TResult.
    /// </summary>
    /// <typeparam name="TResult">The type of return values this policy will handle.</typeparam>
    public interface IAsyncPolicy<TResult>
    {
    }
}
