/*
 * Adds a model asynchronously, given its collection, file name and path, volume, owner, storage
 * ids and token, and returns a wrapped string.
 */
using ZaldeRio.Models;
using System.Threading.Tasks;

namespace ZaldeRio.Interfaces
{
    public interface IModelService
    {
        Task<GenericAPIResponse<string>> AddModelAsync(string collectionId, string fileName, string filePath, float volume, string owner, string firebaseId, string bucketName, string accessToken);
    }
}
