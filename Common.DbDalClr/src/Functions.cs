/// <summary>
/// Container class with two empty nested classes, Managed and Unmanaged, holding no members.
/// </summary>
internal class Functions
{
    public class Managed
    {
        // Methods
        public Managed()
        {
        }

    }

    public class Unmanaged
    {
        // Methods
        public Unmanaged()
        {
        }

    }

}
