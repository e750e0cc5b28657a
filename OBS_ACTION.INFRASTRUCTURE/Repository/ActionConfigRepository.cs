/*
 * Reads and writes action configurations through the service's /ActionConfig/ endpoints. Each
 * method builds a URL from the configured base URL and turns the ApiResponse into a plain result.
 * A failed request gives false, an empty list or an empty ActionConfig. GetAll always throws, and
 * transport or JSON errors still propagate everywhere except Remove.
 */
using OBS_ACTION.CORE.Interfaces;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.INFRASTRUCTURE.ResponseApi;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace OBS_ACTION.INFRASTRUCTURE.Repository
{
    public class ActionConfigRepository : BaseApiContext, IActionConfigRepository
    {
        private readonly string _baseUrl;
        public ActionConfigRepository(HttpClient httpClient, ApiSettings apiSettings) : base(httpClient)
        {
            // A BaseUrl of "api" gives the prefix "api/ActionConfig/", and each method appends its
            // endpoint name to it.
            _baseUrl = apiSettings.BaseUrl+ "/ActionConfig/";
        }
        public async Task<bool> Add(ActionConfig entity)
        {
            // The reply is read only as raw text; the status code alone decides success.
            var response = await PostAsync<string>(_baseUrl+"AddAction", entity);
            if (response.IsSuccess)
                return true;
            return false;
        }

        public async Task<bool> ChangeStatusAction(string id, bool status)
        {
            // The status is formatted by bool.ToString, so true is sent as status=True; the
            // request body is the JSON text null.
            var response = await PatchAsync<string>(_baseUrl+$"ChangStatusAction?id={id}&status={status}", null!);
            if (response.IsSuccess)
                return true;
            return false;
        }

        public async Task<List<ActionConfig>> GetActionsByUserName(string userName)
        {
            // The name is escaped, so "a b" is sent as name=a%20b.
            var response = await GetAsync<List<ActionConfig>>(_baseUrl + "GetListActionByName?name=" + Uri.EscapeDataString(userName));
            if (response.IsSuccess && response.Data != null)
                return response.Data;
            return new List<ActionConfig>();
        }

        public Task<IEnumerable<ActionConfig>> GetAll()
        {
            throw new NotSupportedException("This method is not supported.");
        }

        public async Task<ActionConfig> GetById(string id)
        {
            var response = await GetAsync<ActionConfig>(_baseUrl+"GetActionById?id="+id);
            if (response.IsSuccess && response.Data != null)
                return response.Data;
            // A failed or empty reply gives a new ActionConfig, not null, so a null check cannot
            // tell it apart from a real record.
            return new();
        }

        /// <summary>
        /// Async void: the caller cannot await this call or see its result, and a request that
        /// throws is caught here, so it cannot take the process down.
        /// </summary>
        public async void Remove(string id)
        {
            try
            {
                await DeleteAsync(_baseUrl + "DeleteAction?id=" + id);
            }
            catch (Exception)
            {
            }
        }

        public async Task<bool> Update(ActionConfig entity)
        {
            var response = await PatchAsync<string>(_baseUrl+"UpdateAction", entity);
            if (response.IsSuccess)
                return true;
            return false;
        }
    }
}
