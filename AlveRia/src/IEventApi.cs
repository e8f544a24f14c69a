namespace AlveRia
{
    /// <summary>
    /// Marks the service object whose events an EventBinding publishes.
    /// </summary>
    public interface IEventApi
    {
    }
}
