/// <summary>
/// Creates one instance on the first GetInstance call and returns that instance afterwards; it
/// holds no state.
/// </summary>
internal sealed class SharedInstanceHolder
{
    private static SharedInstanceHolder instance;
    
    private SharedInstanceHolder()
    {
    }
    
    internal static SharedInstanceHolder GetInstance()
    {
        return (instance = (instance == null) ? new SharedInstanceHolder(): instance);
    }
}
