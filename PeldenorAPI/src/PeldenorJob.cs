using System.Threading.Tasks;

namespace PeldenorAPI
{
    /// <summary>
    /// The engine job registered with the API, which CancelCurrentJob stops.
    /// </summary>
    public interface PeldenorJob
    {
        Task<bool> Cancel();
    }
}
