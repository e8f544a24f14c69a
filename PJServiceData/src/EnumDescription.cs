/// <summary>
/// Pairs an integer id with a name; defaults to 0 and an empty string.
/// </summary>
public class EnumDescription
{
    public EnumDescription() : this(0, string.Empty) { }

    public EnumDescription(int id, string name)
    {
        Id = id;
        Name = name;
    }

    public int Id { get; set; }

    public string Name { get; set; }
}
