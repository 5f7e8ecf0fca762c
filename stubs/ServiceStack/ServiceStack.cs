// Stand-in for ServiceStack's client: the request/response contracts and a JSON service client over HttpClient.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ServiceStack.Text;

namespace ServiceStack
{
    public interface IReturn<T> { }
    public interface IReturnVoid { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RouteAttribute : Attribute
    {
        public RouteAttribute(string path) { Path = path; }
        public string Path { get; }
    }

    public interface IRestClientAsync : IDisposable
    {
        Task<T> PostAsync<T>(IReturn<T> requestDto);
        Task PostAsync(IReturnVoid requestDto);
    }

    public interface IServiceClient : IRestClientAsync { }

    public class WebServiceException : Exception
    {
        public WebServiceException(int statusCode, string body)
            : base("HTTP " + statusCode + ": " + body) { }
    }

    public class JsonServiceClient : IServiceClient
    {
        private readonly HttpClient http;
        public string BaseUri { get; }
        public NameValueCollection Headers { get; } = new NameValueCollection();
        public CookieContainer CookieContainer { get; } = new CookieContainer();

        public JsonServiceClient(string baseUri)
        {
            BaseUri = baseUri.TrimEnd('/');
            http = new HttpClient(new HttpClientHandler { CookieContainer = CookieContainer, UseCookies = true });
        }

        public JsonServiceClient(string syncReplyBaseUri, string asyncOneWayBaseUri) : this(syncReplyBaseUri) { }

        public virtual void SerializeToStream(Web.IRequest requestContext, object request, Stream stream)
        {
            JsonSerializer.SerializeToStream(request, request.GetType(), stream);
        }

        public async Task<T> PostAsync<T>(IReturn<T> requestDto)
        {
            var body = await SendAsync(requestDto);
            if (typeof(T) == typeof(string)) return (T)(object)body;
            return JsonSerializer.DeserializeFromString<T>(body);
        }

        public Task PostAsync(IReturnVoid requestDto) => SendAsync(requestDto);

        private async Task<string> SendAsync(object dto)
        {
            var route = dto.GetType().GetCustomAttributes(typeof(RouteAttribute), true).Cast<RouteAttribute>().FirstOrDefault();
            var path = route?.Path ?? "/json/reply/" + dto.GetType().Name;
            var ms = new MemoryStream();
            SerializeToStream(null, dto, ms);
            var msg = new HttpRequestMessage(HttpMethod.Post, BaseUri + "/" + path.TrimStart('/')) { Content = new ByteArrayContent(ms.ToArray()) };
            msg.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            msg.Headers.Accept.ParseAdd("application/json");
            foreach (string key in Headers)
                if (!msg.Headers.TryAddWithoutValidation(key, Headers[key]))
                    msg.Content.Headers.TryAddWithoutValidation(key, Headers[key]);
            using (var resp = await http.SendAsync(msg).ConfigureAwait(false))
            {
                var text = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode) throw new WebServiceException((int)resp.StatusCode, text);
                return text;
            }
        }

        public void Dispose() => http.Dispose();
    }

    public static class AndroidPclExportClient
    {
        public static void Configure() { }
    }
}

namespace ServiceStack.Web
{
    public interface IRequest { }
}
