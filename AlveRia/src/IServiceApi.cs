/*
 * Services expose asynchronous metrics and health-check calls, each yielding a string.
 */
using System.Threading.Tasks;

namespace AlveRia
{
    public interface IServiceApi
    {
        Task<string> GetMetrics();
        Task<string> RunHealthCheck();
    }
}
