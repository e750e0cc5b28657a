/*
 * Carries an HTTP call's status, its parsed body or error text, and the login reply fields.
 * IsSuccess accepts only 200, 201 and 202, so any other status, including 204, reads as failure.
 */
using System.Net;
using System.Net.Http;

namespace OBS_ACTION.INFRASTRUCTURE.ResponseApi
{
    public class ApiResponse<T>
    {
        public T? Data { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string? ErrorMessage { get; set; }
        public bool IsSuccess => StatusCode == HttpStatusCode.OK ||
                                 StatusCode == HttpStatusCode.Created ||
                                 StatusCode == HttpStatusCode.Accepted;
    }
    public class LoginReponse
    {
        public bool success { get; set; } = false;
        public string error { get; set; } = string.Empty;
        public string token { get; set; } = string.Empty;
    }
}
