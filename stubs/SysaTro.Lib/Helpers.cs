// Replaces the missing SysaTro.Lib framework: id, time and synchronous HTTP helpers.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

namespace SysaTro.Lib.Utils.Core.Helpers
{
    /// <summary>Unique, increasing ids: milliseconds since 2020 shifted left 12 bits, plus a sequence.</summary>
    public static class IdHelper
    {
        private static readonly object Lock = new object();
        private static readonly DateTime Epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static long _last;
        private static long _sequence;

        public static long NextId()
        {
            lock (Lock)
            {
                var now = (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
                if (now <= _last)
                {
                    _sequence = (_sequence + 1) & 4095;
                    if (_sequence == 0) { _last++; }
                    now = _last;
                }
                else
                {
                    _sequence = 0;
                    _last = now;
                }
                return (now << 12) | _sequence;
            }
        }
    }

    public static class DateTimeHelper
    {
        /// <summary>The "not set" time of the database columns.</summary>
        public static DateTime DefaultTime { get; } = new DateTime(1900, 1, 1);
    }

    public class HttpItemModel
    {
        public string URL { get; set; }
        public string Method { get; set; } = "get";
        public Encoding Encoding { get; set; } = Encoding.UTF8;
        public Encoding PostEncoding { get; set; } = Encoding.UTF8;
        public string ContentType { get; set; } = "application/json";
        public string Postdata { get; set; }
        public int Timeout { get; set; } = 100000;
        public string Accept { get; set; }
    }

    public class HttpResultModel
    {
        public HttpStatusCode StatusCode { get; set; }
        public string Html { get; set; }
    }

    public class HttpHelper
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        /// <summary>Sends the request synchronously (GET or POST after Method); Html holds the body whatever the status.</summary>
        public HttpResultModel HttpPost(HttpItemModel item)
        {
            var isGet = string.Equals(item.Method, "get", StringComparison.OrdinalIgnoreCase);
            using var request = new HttpRequestMessage(isGet ? HttpMethod.Get : HttpMethod.Post, item.URL);
            if (!string.IsNullOrEmpty(item.Accept)) request.Headers.TryAddWithoutValidation("Accept", item.Accept);
            if (!isGet)
            {
                var content = new ByteArrayContent((item.PostEncoding ?? Encoding.UTF8).GetBytes(item.Postdata ?? ""));
                content.Headers.ContentType = MediaTypeHeaderValue.Parse(string.IsNullOrEmpty(item.ContentType) ? "application/json" : item.ContentType);
                request.Content = content;
            }
            using var cts = new CancellationTokenSource(item.Timeout > 0 ? item.Timeout : 100000);
            try
            {
                using var response = Client.Send(request, cts.Token);
                using var reader = new System.IO.StreamReader(response.Content.ReadAsStream(), item.Encoding ?? Encoding.UTF8);
                return new HttpResultModel { StatusCode = response.StatusCode, Html = reader.ReadToEnd() };
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is OperationCanceledException)
            {
                return new HttpResultModel { StatusCode = 0, Html = ex.Message };
            }
        }

        /// <summary>The object's public properties as "?a=1&amp;b=2", URL-encoded.</summary>
        public string ObjectToQueryString(object model)
        {
            if (model == null) return "";
            var pairs = model.GetType().GetProperties()
                .Select(p => (p.Name, Value: p.GetValue(model)))
                .Where(p => p.Value != null)
                .Select(p => $"{WebUtility.UrlEncode(p.Name)}={WebUtility.UrlEncode(Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture))}");
            return "?" + string.Join("&", pairs);
        }
    }
}
