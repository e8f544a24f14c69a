/// <summary>
/// Groups two empty nested classes, Managed and Unmanaged, under one name.
/// </summary>
class Functions
{
    public class Managed
    {
    }
    public class Unmanaged
    {
    }
}
