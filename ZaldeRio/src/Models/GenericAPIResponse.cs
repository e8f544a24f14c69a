/*
 * Wraps an API result as either data or an error, and success is decided by Errors alone.
 * IsSuccess is true whenever Errors is null, even if Data is null or default, and Failed leaves
 * Data at default(T). A null Errors is skipped when writing and left unset when reading, so a
 * payload without "errors" reads back as a success.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models
{
  public class GenericAPIResponse<T>
  {
    [JsonProperty("data")]
    public T Data { get; set; }

    [JsonProperty("errors", NullValueHandling = NullValueHandling.Ignore)]
    public ApiResponseError Errors { get; set; }

    [JsonIgnore]
    public bool IsSuccess => Errors == null;

    public static GenericAPIResponse<T> Failed(string message, int errorCode = 0)
    {
      return new GenericAPIResponse<T>() { Errors = new ApiResponseError(message, errorCode) };
    }
    public static GenericAPIResponse<T> Failed(ApiResponseError error)
    {
      return new GenericAPIResponse<T>() { Errors = error };
    }

    public static GenericAPIResponse<T> Success(T result)
    {
      return new GenericAPIResponse<T>() { Data = result, Errors = null };
    }

    /// <summary>
    /// Error codes of the failures, as the API reports them (OriginConsts.OriginApiErrors).
    /// </summary>
    public static class ErrorCodes
    {
      /// <summary>
      /// Each entry is a const, so the OriginApiErrors values must be compile-time constants;
      /// because the class is nested in a generic type, code reaches it through a closed type such
      /// as GenericAPIResponse&lt;object&gt;.ErrorCodes.
      /// </summary>
      public const int ModelUploadFailed = Common.OriginConsts.OriginApiErrors.UnableToUploadSliceStackFileToServer;
      public const int ModelProcessingErrored = Common.OriginConsts.OriginApiErrors.UnableToProcessModel;
      public const int MaterialCopyFailed = Common.OriginConsts.OriginApiErrors.UnableToCopyMaterial;
      public const int UnableToClearMaterialOverride = Common.OriginConsts.OriginApiErrors.UnableToClearMaterialLayerSettings;
    }
  }
}
