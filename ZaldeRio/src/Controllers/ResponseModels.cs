using Newtonsoft.Json;

namespace ZaldeRio.Controllers
{
    /// <summary>
    /// Body of a successful answer: the result under "data".
    /// </summary>
    public class SuccessResponseJsonModel<T>
    {
        public SuccessResponseJsonModel(T data)
        {
            Data = data;
        }

        [JsonProperty("data")]
        public T Data { get; }
    }

    public class SuccessDataResponseJsonModel<T> : SuccessResponseJsonModel<T>
    {
        public SuccessDataResponseJsonModel(T data)
            : base(data)
        {
        }
    }

    public class GenericResponse<T> : SuccessResponseJsonModel<T>
    {
        public GenericResponse(T data)
            : base(data)
        {
        }
    }

    public class ResponseContentResult<T> : SuccessResponseJsonModel<T>
    {
        public ResponseContentResult(T data)
            : base(data)
        {
        }
    }

    /// <summary>
    /// Body of a failed answer, with the same field names as the other error bodies.
    /// </summary>
    public class ErrorResponseJsonModel<TCode, TMessage>
    {
        public ErrorResponseJsonModel(TCode errorCode, TMessage errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public TCode ErrorCode { get; }

        public TMessage ErrorMessage { get; }
    }
}
