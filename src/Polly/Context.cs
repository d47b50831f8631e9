namespace Polly
{
    /// <summary>
    /// The context of one execution through a policy.
    /// </summary>
    public class Context
    {
    }
}
