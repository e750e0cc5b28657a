/*
 * Creates and lists gifts through the service and answers whether a gift id exists by scanning the
 * full list. A failed request gives false or an empty list.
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
    /// <summary>
    /// Gift list stored under the service's "/Gift/" path; only Add, GetAll and CheckGiftByIdGift are
    /// supported.
    /// </summary>
    public class GiftAvalibleRepository : BaseApiContext, IGiftAvalibleRepository
    {
        private readonly string _baseUrl;

        public GiftAvalibleRepository(HttpClient httpClient, ApiSettings apiSettings) : base(httpClient)
        {
            _baseUrl = apiSettings.BaseUrl + "/Gift/";
        }

        public async Task<bool> Add(GiftAvalible entity)
        {
            // The success body is deserialized into a GiftAvalible and then discarded; a success
            // body that is not valid JSON throws JsonException here instead of returning true.
            var response = await PostAsync<GiftAvalible>(_baseUrl+ "CreateGift",entity);
            if (response.IsSuccess)
                return true;
            return false;
        }

        public async Task<IEnumerable<GiftAvalible>> GetAll()
        {
            // Any status other than 200, 201 or 202, or an empty body, gives an empty list.
            var response = await GetAsync<List<GiftAvalible>>(_baseUrl+"GetListGift");
            if (response.IsSuccess && response.Data != null)
                return response.Data;
            return new List<GiftAvalible>();
        }

        public async Task<bool> CheckGiftByIdGift(int idGift)
        {
            // Each call downloads the whole list again; a failed download gives an empty list, so
            // the answer is false rather than an error.
            return (await GetAll()).Any(e => e.GiftId == idGift);
        }

        public Task<GiftAvalible> GetById(string id)
        {
            throw new NotSupportedException("This method is not supported.");
        }

        public void Remove(string id)
        {
            throw new NotSupportedException("This method is not supported.");
        }

        public Task<bool> Update(GiftAvalible entity)
        {
            throw new NotSupportedException("This method is not supported.");
        }
    }
}
