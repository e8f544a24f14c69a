/*
 * A new model is added to a collection on the GraphQL backend, its slice-stack file is uploaded,
 * and the backend is then asked to process it; the new model id is the result. The P3 environment
 * setting picks the upload route: the local cloud uses the upload service, and otherwise the file
 * is streamed to Firebase Storage in the given bucket. The steps run in a fixed order because both
 * the upload path and the process mutation need the id returned by AddModel. A failure at any step
 * returns a Failed response and skips the steps after it.
 */
using Firebase.Storage;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Common.LoggerWrapper;

namespace ZaldeRio.Services
{
  public class ModelService : IModelService
  {
    private readonly IQueryRunner _graphqlService;
    private readonly IUploadService _uploadService;
    private readonly IEnvironmentService _environmentService;

    public ModelService(IQueryRunner graphqlQueryService, IUploadService uploadService, IEnvironmentService environmentService)
    {
      this._graphqlService = graphqlQueryService ?? throw new ArgumentNullException(nameof(graphqlQueryService));
      this._uploadService = uploadService ?? throw new ArgumentNullException(nameof(uploadService));
      this._environmentService = environmentService ?? throw new ArgumentNullException(nameof(environmentService));
    }

    /// <summary>
    /// firebaseId and bucketName are used only on the Firebase route. The model id that is returned
    /// comes from the AddModel response.
    /// </summary>
    public async Task<GenericAPIResponse<string>> AddModelAsync(
        string collectionId,
        string fileName,
        string filePath,
        float volume,
        string owner,
        string firebaseId,
        string bucketName,
        string accessToken)
    {
      // The flag is read once and used both to pick the query text and to pick the upload route,
      // so the two stay consistent within a call.
      var isUsingLocalCloud = _environmentService.GetEnvironmentModel(ConnectivityIssuer.P3).UseLocalCloud;

      // The two query texts are the same except that the non-local one also requests
      // sliceUploadUrl. Volume is sent as an invariant-culture string for the String! variable:
      // 12.5f becomes "12.5" even on a machine whose culture uses a decimal comma.
      var addModelResponse = await _graphqlService.SendQueryAsync<AddModelResponse>(isUsingLocalCloud ? @"mutation AddModel($collectionId: String!, $fileName: String!, $volume: String!) {
                                            addModel(collectionId: $collectionId, fileName: $fileName, volume: $volume) {
                                              id
                                              collectionId
                                              hasError
                                              error {
                                                error
                                                error_stack
                                                previous_state
                                                friendlyError
                                              }
                                              isReady
                                              isQueued
                                              meshUrl
                                              name
                                              ownerId
                                              scale
                                              taskProgress
                                              thumbnailUrl
                                              uploadedAt
                                              modifiedAt
                                              volume
                                              x
                                              y
                                              z
                                              jobs {
                                                totalCount
                                              }
                                            }
                                          }
                                          "
                : @"mutation AddModel($collectionId: String!, $fileName: String!, $volume: String!) {
                                            addModel(collectionId: $collectionId, fileName: $fileName, volume: $volume) {
                                              id
                                              collectionId
                                              hasError
                                              error {
                                                error
                                                error_stack
                                                previous_state
                                                friendlyError
                                              }
                                              isReady
                                              isQueued
                                              meshUrl
                                              name
                                              ownerId
                                              scale
                                              taskProgress
                                              thumbnailUrl
                                              uploadedAt
                                              modifiedAt
                                              volume
                                              x
                                              y
                                              z
                                              jobs {
                                                totalCount
                                              }
                                              sliceUploadUrl
                                            }
                                          }
                                          ", new { collectionId, fileName, volume = volume.ToString(CultureInfo.InvariantCulture) }, accessToken);

      // A null response counts as a failure through the ?? false fallback.
      if ((addModelResponse?.IsSuccess ?? false) == false)
      {
        return GenericAPIResponse<string>.Failed(addModelResponse.Errors);
      }

      // This check runs after AddModel has already created the backend record. A blank returned id
      // or a missing file at filePath stops here, before either upload route is tried.
      if (String.IsNullOrWhiteSpace(addModelResponse?.Data?.AddModelData?.Id) || File.Exists(filePath) == false)
      {
        return GenericAPIResponse<string>.Failed(addModelResponse.Errors);
      }

      if (isUsingLocalCloud)
      {
        // Uploads the file for the new model id with the zip content type; the boolean argument is
        // passed as false.
        var uploadOnPremiseModelResult = await _uploadService.uploadOnPremiseModel(filePath, false, addModelResponse.Data.AddModelData.Id, "application/zip", accessToken);
        if (uploadOnPremiseModelResult.IsSuccess == false)
        {
          return GenericAPIResponse<string>.Failed("Failed to upload model to local cloud.");
        }
      }
      else
      {

        // Declared outside the try so the finally block further down can dispose it after the
        // upload attempt.
        FileStream ostream = null;

        try
        {
          // The stream is disposed once the upload finishes, whether it succeeds or fails.
          ostream = System.IO.File.Open(filePath, FileMode.Open, FileAccess.Read);
        }
        catch (Exception e)
        {
          // An open failure returns the exception's full ToString text in the message, and no
          // upload is attempted.
          return GenericAPIResponse<string>.Failed($"Open file exception thrown {e}");
        }

        // The HTTP timeout is twenty minutes, the token factory hands the caller's access token to
        // each storage request, and ThrowOnCancel is set.
        var storage = new Firebase.Storage.FirebaseStorage(bucketName, new FirebaseStorageOptions
        {
          HttpClientTimeout = TimeSpan.FromMinutes(20),
          AuthTokenAsyncFactory = () => { return Task.FromResult(accessToken); },
          ThrowOnCancel = true
        });

        // Stores the file at models/{firebaseId}/{modelId}/slices. PutAsync returns an awaitable
        // upload task that also exposes Progress, which is hooked before the await below.
        var child = storage
            .Child("models")
            .Child(firebaseId)
            .Child(addModelResponse?.Data?.AddModelData.Id)
            .Child("slices")
            .PutAsync(ostream, CancellationToken.None, "application/zip");

        // Holds the last printed percentage, so output appears only on a change. Reports of 0, 3,
        // 3, 7 print 3 and 7; 0 is never printed because the value starts at 0.
        var previousPercentage = 0;
        child.Progress.ProgressChanged += (s, e) =>
        {
          if (e.Percentage != previousPercentage)
          {
            Console.WriteLine($"Upload Progress: {e.Percentage} %");
            previousPercentage = e.Percentage;
          }
        };

        try
        {
          // Awaiting the upload task yields the download link, and any upload exception surfaces
          // here and is caught below.
          var downloadLink = await child;
          Logger.Instance.Debug("Upload successful, here is the download link:\n" + downloadLink);
        }
        catch (Exception e)
        {
          Logger.Instance.Debug("ERROR: Upload slice-stack: " + filePath + " failed: " + e.Message);
          // The failure is logged with the file path and returned with the ModelUploadFailed code,
          // so the process mutation is not sent.
          return GenericAPIResponse<string>.Failed("Unable to upload slice stack.", GenericAPIResponse<string>.ErrorCodes.ModelUploadFailed);
        }
        finally
        {
          ostream.Dispose();
        }
      }

      //Upload successfull, send command to process the model
      var processModel = new
      {
        id = addModelResponse?.Data?.AddModelData?.Id,
        isRawMesh = false
      };

      // Asks the backend to process the uploaded slice stack for the new id with isRawMesh set to
      // false.
      var processModelResponse = await _graphqlService.SendQueryAsync<ProcessModelResponse>(@"mutation ProcessModel($id: ID!, $isRawMesh: Boolean!) {
                                                processModel(id: $id, isRawMesh: $isRawMesh) {
                                                  id
                                                  collectionId
                                                  hasError
                                                  error {
                                                    error
                                                    error_stack
                                                    previous_state
                                                    friendlyError
                                                  }
                                                  isReady
                                                  isQueued
                                                  meshUrl
                                                  name
                                                  ownerId
                                                  scale
                                                  taskProgress
                                                  thumbnailUrl
                                                  uploadedAt
                                                  modifiedAt
                                                  volume
                                                  x
                                                  y
                                                  z
                                                  jobs {
                                                    totalCount
                                                  }
                                                }
                                              }
                                            ", processModel, accessToken);

      // A null or unsuccessful process response returns the ModelProcessingErrored code instead of
      // the model id.
      if ((processModelResponse?.IsSuccess ?? false) == false)
      {
        return GenericAPIResponse<string>.Failed("Unable to process Model", GenericAPIResponse<string>.ErrorCodes.ModelProcessingErrored);
      }

      return GenericAPIResponse<string>.Success(addModelResponse?.Data?.AddModelData?.Id);
    }
  }
}
