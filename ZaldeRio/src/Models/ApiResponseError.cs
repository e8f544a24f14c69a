/*
 * Immutable API error: a message plus a numeric code that defaults to 0, with ToString printing
 * the code first.
 */
namespace ZaldeRio.Models
{
  public class ApiResponseError
  {
    public string Message { get; }
    public int ErrorCode { get; }

    public ApiResponseError(string message, int errorCode = 0)
    {
      Message = message;
      ErrorCode = errorCode;
    }

    public override string ToString()
    {
      return $"Error Code: {ErrorCode} Message: {Message}";
    }
  }
}
