/// <summary>
/// Attribute taking a type argument; its constructor stores nothing.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(System.Type type)
    {
    }
}
