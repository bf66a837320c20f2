// Stand-in for the maker's utility library Melrivan.Uncommon: the REST request helper, doing real
// HTTP with HttpClient and Newtonsoft.Json. Any failure (an answer that is not 2xx, a timeout, no
// answer, a body that can't be read) is thrown as UncommonRequestException.
namespace Melrivan.Uncommon.Net
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Melrivan.Uncommon.Security;
    using Newtonsoft.Json;

    public enum EUncommonRequestExceptionStatus
    {
        None = 0,
        IfrequestResult,
        HttpRequestException,
        UncommonTimeout,
        SerializationException
    }

    public enum EUncommonRequestSerializer
    {
        UseJsonNet = 0,
        UseStringUrlPost
    }

    public enum EUncommonResponseSerializer
    {
        UseJsonNet = 0
    }

    public class UncommonHttpHeaders : HttpHeaders
    {
    }

    public class UncommonRequestOptions
    {
        public bool Authorized { get; set; }

        public ISecurityContext SecurityContext { get; set; }

        public UncommonHttpHeaders Headers { get; set; }

        /// <summary>In milliseconds; zero or less keeps the client's default.</summary>
        public int Timeout { get; set; }

        public EUncommonRequestSerializer RequestSerializer { get; set; }

        public EUncommonResponseSerializer ResponseSerializer { get; set; }
    }

    public class ServiceExceptionResult
    {
        public int ExceptionResultTypeValue { get; set; }

        public string Message { get; set; }

        public string StackTrace { get; set; }

        public HttpStatusCode HttpStatusCode { get; set; }
    }

    public class UncommonRequestException : Exception
    {
        public UncommonRequestException()
        {
        }

        public UncommonRequestException(string message, Exception inner) : base(message, inner)
        {
        }

        public HttpStatusCode StatusCode { get; set; }

        public EUncommonRequestExceptionStatus RequestExceptionStatus { get; set; }

        public ServiceExceptionResult ServiceExceptionResult { get; set; }
    }

    public class RequestResult<T>
    {
        public T Result { get; set; }

        public HttpStatusCode StatusCode { get; set; }
    }

    public static class UncommonRequestHelper
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        /// <summary>The context of authorized requests whose options name none.</summary>
        public static ISecurityContext SecurityContext { get; set; }

        public static async Task<RequestResult<T>> ProcessGetRequestAsync<T>(string url, UncommonRequestOptions options = null)
        {
            var response = await SendAsync(HttpMethod.Get, url, null, options).ConfigureAwait(false);
            return Deserialize<T>(response.Item1, response.Item2);
        }

        public static async Task<RequestResult<TResponse>> ProcessPostRequestAsync<TRequest, TResponse>(string url, TRequest body, UncommonRequestOptions options = null)
        {
            var content = options != null && options.RequestSerializer == EUncommonRequestSerializer.UseStringUrlPost
                ? new StringContent(Convert.ToString(body), Encoding.UTF8, "application/x-www-form-urlencoded")
                : new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var response = await SendAsync(HttpMethod.Post, url, content, options).ConfigureAwait(false);
            return Deserialize<TResponse>(response.Item1, response.Item2);
        }

        public static async Task<RequestResult<byte[]>> ProcessRawGetRequestAsync(string url, UncommonRequestOptions options = null)
        {
            var response = await SendAsync(HttpMethod.Get, url, null, options).ConfigureAwait(false);
            return new RequestResult<byte[]> { Result = response.Item2, StatusCode = response.Item1 };
        }

        private static RequestResult<T> Deserialize<T>(HttpStatusCode statusCode, byte[] body)
        {
            try
            {
                var text = Encoding.UTF8.GetString(body);
                return new RequestResult<T>
                {
                    Result = string.IsNullOrWhiteSpace(text) ? default(T) : JsonConvert.DeserializeObject<T>(text),
                    StatusCode = statusCode
                };
            }
            catch (JsonException ex)
            {
                throw new UncommonRequestException(ex.Message, ex)
                {
                    StatusCode = statusCode,
                    RequestExceptionStatus = EUncommonRequestExceptionStatus.SerializationException
                };
            }
        }

        private static async Task<Tuple<HttpStatusCode, byte[]>> SendAsync(HttpMethod method, string url, HttpContent content, UncommonRequestOptions options)
        {
            options = options ?? new UncommonRequestOptions();
            var request = new HttpRequestMessage(method, url) { Content = content };
            if (options.Headers != null)
            {
                foreach (var header in options.Headers)
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            var securityContext = options.SecurityContext ?? SecurityContext;
            if (options.Authorized && securityContext != null)
            {
                request.Headers.TryAddWithoutValidation("Authorization", securityContext.GenerateAuthorizationHeader());
            }

            using (var cancellation = options.Timeout > 0 ? new CancellationTokenSource(options.Timeout) : new CancellationTokenSource())
            {
                HttpResponseMessage response;
                byte[] body;
                try
                {
                    response = await Client.SendAsync(request, cancellation.Token).ConfigureAwait(false);
                    body = await response.Content.ReadAsByteArrayAsync(cancellation.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException ex)
                {
                    throw new UncommonRequestException("The request timed out: " + url, ex) { RequestExceptionStatus = EUncommonRequestExceptionStatus.UncommonTimeout };
                }
                catch (HttpRequestException ex)
                {
                    throw new UncommonRequestException(ex.Message, ex) { RequestExceptionStatus = EUncommonRequestExceptionStatus.HttpRequestException };
                }

                if (!response.IsSuccessStatusCode)
                {
                    throw new UncommonRequestException(string.Format("{0} answered {1}", url, (int)response.StatusCode), null)
                    {
                        StatusCode = response.StatusCode,
                        RequestExceptionStatus = EUncommonRequestExceptionStatus.IfrequestResult,
                        ServiceExceptionResult = ReadExceptionResult(response.StatusCode, body)
                    };
                }

                return Tuple.Create(response.StatusCode, body);
            }
        }

        private static ServiceExceptionResult ReadExceptionResult(HttpStatusCode statusCode, byte[] body)
        {
            ServiceExceptionResult result = null;
            try
            {
                result = JsonConvert.DeserializeObject<ServiceExceptionResult>(Encoding.UTF8.GetString(body));
            }
            catch (JsonException)
            {
            }

            result = result ?? new ServiceExceptionResult();
            result.HttpStatusCode = statusCode;
            return result;
        }
    }
}
