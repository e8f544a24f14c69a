using System.Threading.Tasks;
using PrinterDriverORIGIN.Models;
using Newtonsoft.Json;

namespace PrinterDriverORIGIN.Interfaces
{
    public interface IQueryRunner
    {
        /// <summary>
        /// Send query the org API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query"></param>
        /// <param name="variables"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        Task<T> SendQuery<T>(string query, object variables, string accessToken) where T : class, new();
    }
}
