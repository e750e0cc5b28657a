/*
 * Base for the repositories: it sends JSON requests over one process-wide HttpClient and wraps
 * each reply in an ApiResponse. GetAsync, PostAsync, PatchAsync and PutAsync all end in
 * HandleResponse, which chooses between raw text, deserialized JSON and error text. DeleteAsync
 * builds its own result. Because the client is shared, a token set through SetAuthorizationToken
 * goes with every later request from every repository. Transport failures such as
 * HttpRequestException are not caught here and reach the caller.
 */
using OBS_ACTION.INFRASTRUCTURE.ResponseApi;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace OBS_ACTION.INFRASTRUCTURE
{
    public abstract class BaseApiContext
    {
        protected readonly HttpClient _httpClient;
        private readonly JsonSerializerOptions _jsonOptions = new()
        {
            PropertyNameCaseInsensitive = true
        };
        public BaseApiContext(HttpClient httpClient)
        {
            // Stores HttpClientService.Instance, so every derived repository uses the same client
            // and the same default headers.
            _httpClient = HttpClientService.Instance;

        }
        protected async Task SetAuthorizationToken(string token)
        {
            HttpClientService.SetAuthorizationToken(token);
        }
        protected async Task<ApiResponse<T>> GetAsync<T>(string url)
        {
            var response = await _httpClient.GetAsync(url);
            return await HandleResponse<T>(response);
        }
        protected async Task<ApiResponse<T>> PostAsync<T>(string url, object data)
        {
            var content = CreateJsonContent(data);
            var response = await _httpClient.PostAsync(url, content);
            return await HandleResponse<T>(response);
        }
        protected async Task<ApiResponse<T>> PatchAsync<T>(string url, object data)
        {
            var content = CreateJsonContent(data);
            var response = await _httpClient.PatchAsync(url, content);
            return await HandleResponse<T>(response);
        }
        protected async Task<ApiResponse<T>> PutAsync<T>(string url, object data)
        {
            var content = CreateJsonContent(data);
            var response = await _httpClient.PutAsync(url, content);
            return await HandleResponse<T>(response);
        }
        protected async Task<ApiResponse<bool>> DeleteAsync(string url)
        {
            var response = await _httpClient.DeleteAsync(url);

            // Data is true for any 2xx status, while ApiResponse.IsSuccess accepts only 200, 201
            // and 202; the body is read only on failure, as the error text.
            return new ApiResponse<bool>
            {
                StatusCode = response.StatusCode,
                Data = response.IsSuccessStatusCode,
                ErrorMessage = response.IsSuccessStatusCode ? null : await response.Content.ReadAsStringAsync()
            };
        }
        private async Task<ApiResponse<T>> HandleResponse<T>(HttpResponseMessage response)
        {
            var apiResponse = new ApiResponse<T>
            {
                StatusCode = response.StatusCode
            };

            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                // An empty or whitespace body on success leaves Data at default(T), for example
                // null for a list, which callers check before use.
                if (!string.IsNullOrWhiteSpace(content))
                {
                    // When T is string, the raw body is returned without JSON parsing, so a quoted
                    // body such as "ok" keeps its quotes.
                    if (typeof(T) == typeof(string))
                    {
                        apiResponse.Data = (T)(object)content;
                    }
                    else
                    {
                        // Property matching ignores case, so a body {"Token":"x"} fills
                        // LoginReponse.token; malformed JSON throws JsonException to the caller.
                        apiResponse.Data = JsonSerializer.Deserialize<T>(content, _jsonOptions);
                    }
                }
            }
            else
            {
                apiResponse.ErrorMessage = await response.Content.ReadAsStringAsync();

            }

            return apiResponse;
        }
        private StringContent CreateJsonContent(object data)
        {
            // Uses default options, so property names keep their C# casing, for example
            // {"UserName":"a","Password":"b"}; a null data object becomes the JSON text null.
            var json = JsonSerializer.Serialize(data);
            return new StringContent(json, Encoding.UTF8, "application/json");
        }


    }
}
