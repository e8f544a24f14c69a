/*
 * Sends a query with variables and returns a wrapped T. addAuth defaults to true, and T must be a
 * class with a parameterless constructor.
 */
using ZaldeRio.Models;
using System.Threading.Tasks;

namespace ZaldeRio.Interfaces
{
    public interface IQueryRunner
    {
        Task<GenericAPIResponse<T>> SendQueryAsync<T>(string query, object variables, string accessToken, bool addAuth = true) where T : class, new();
    }
}
