using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace OBS_ACTION.INFRASTRUCTURE
{
    /// <summary>
    /// thuc hien khi can su dung nhieu lan ma khong bat buoc phai thay doi cac header
    /// </summary>
    public sealed class HttpClientService
    {
        private static readonly Lazy<HttpClient> _instance = new(() => new HttpClient());

        public static HttpClient Instance => _instance.Value;

        private HttpClientService() { }

        /// <summary>
        /// Replaces the header on the shared client; it is not thread-safe against requests that
        /// are already in flight.
        /// </summary>
        public static void SetAuthorizationToken(string token)
        {
            Instance.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", token);
        }
    }

}
