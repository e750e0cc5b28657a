/*
 * Handles accounts on the service's /Account/ endpoints: login, lookup by id or by name, and
 * updates of a user or its key. A successful Login stores the returned token as a Bearer header on
 * the shared HttpClient. Requests made after that, from any repository, carry the token.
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
    public class UserAppRepository : BaseApiContext, IUserAppRepository
    {
        private readonly string _baseUrl;
        public UserAppRepository(HttpClient httpClient, ApiSettings apiSettings) : base(httpClient)
        {
            _baseUrl = apiSettings.BaseUrl+"/Account/";
        }

        public async Task<bool> Login(string user, string pass)
        {
            // Serialized as {"UserName":...,"Password":...}, using these exact property names.
            var loginInfo = new { UserName = user, Password = pass };
            var response = await PostAsync<LoginReponse>(_baseUrl+"Login",loginInfo);

            // Only the HTTP status and a non-null body decide the result; the body's success and
            // error fields are not read.
            if (response.IsSuccess && response.Data != null)
            {
                await SetToken(response.Data.token);
                return true;
            }
            return false;
        }

        public async Task SetToken(string token)
        {
            await SetAuthorizationToken(token);
        }

        public Task<bool> Add(UserApp entity)
        {
            throw new NotSupportedException("This method is not supported.");
        }

        public Task<IEnumerable<UserApp>> GetAll()
        {
            throw new NotImplementedException();
        }

        public async Task<UserApp> GetById(string id)
        {
            // A failed or empty reply gives a new UserApp, not null.
            var response = await GetAsync<UserApp>(_baseUrl+"GetUserById?id="+id);
            if (response.IsSuccess && response.Data != null)
                return response.Data;
            return new();
        }

        public async Task<UserApp> GetUserByName(string name)
        {
            // The name is escaped, so a space, "&", "+" or "#" in it stays part of the name.
            var response = await GetAsync<UserApp>(_baseUrl + "GetUserByName?name=" + Uri.EscapeDataString(name));
            if (response.IsSuccess && response.Data != null)
                return response.Data;
            return new();
        }

        public void Remove(string id)
        {
            throw new NotSupportedException("This method is not supported.");
        }

        public async Task<bool> SaveKey(string id, string key)
        {
            // The key goes in the body as a JSON string, so key abc is sent as "abc" with quotes.
            // The reply is read as a UserApp, and a success body that is not valid JSON throws
            // JsonException.
            var response = await PatchAsync<UserApp>(_baseUrl+ "UpdateKey?id="+id+"&", key);
            if (response.IsSuccess)
                return true;
            return false;
        }

        public async Task<bool> Update(UserApp entity)
        {
            // The status code alone decides success; the raw reply text is ignored.
            var response = await PatchAsync<string>(_baseUrl+"UpdateUser", entity);
            if (response.IsSuccess)
                return true;
            return false;
        }
    }
}
