/*
 * Uploads layer-override CSVs and model files and fetches a CSV as JSON, all asynchronously with
 * an access token.
 */
using Firebase.Storage;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System.Threading.Tasks;

namespace ZaldeRio.Interfaces
{
    public interface IUploadService
    {
        /// <summary>
        /// The caller supplies a FirebaseStorageReference here. The two on-premise methods take a
        /// local file path instead.
        /// </summary>
        Task<GenericAPIResponse<bool>> Upload(FirebaseStorageReference storage, UploadPerLayerCsv uploadData, string accessToken);
        Task<GenericAPIResponse<GetUserLayerOverridesAsJson>> GetCsvAsJson(LayerOverridesAsJsonRequest file, string accessToken);
        Task<GenericAPIResponse<bool>> uploadOnPremiseLayerOverrides(string filePath, string materialId, string accessToken);
        Task<GenericAPIResponse<bool>> uploadOnPremiseModel(string filePath, bool rawMesh, string modelId, string contentType, string accessToken);
    }
}
