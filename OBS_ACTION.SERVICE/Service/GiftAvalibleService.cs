using OBS_ACTION.CORE.Interfaces;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.SERVICE.IService;

namespace OBS_ACTION.SERVICE.Service;

public class GiftAvalibleService : IGiftAvalibleService
{
    private readonly IGiftAvalibleRepository _giftAvalibleRepository;

    public GiftAvalibleService(IGiftAvalibleRepository giftAvalibleRepository)
    {
        _giftAvalibleRepository = giftAvalibleRepository;
    }

    /// <summary>
    /// Returns false and adds nothing when any stored gift already has the same GiftId; the whole
    /// gift list is loaded to check.
    /// </summary>
    public async Task<bool> Add(GiftAvalible entity)
    {   
        if((await _giftAvalibleRepository.GetAll()).Where(e => e.GiftId == entity.GiftId).FirstOrDefault() == null)
        {
            await _giftAvalibleRepository.Add(entity);
            return true;
        }
        return false;
    }

    public async Task<bool> CheckGiftById(int idgift)
    {
        return await _giftAvalibleRepository.CheckGiftByIdGift(idgift);
    }

    public async Task<List<GiftAvalible>> GetAll()
    {
        return (List<GiftAvalible>)await _giftAvalibleRepository.GetAll();
    }

    public Task<GiftAvalible> GetById(string id)
    {
        // Lookup by string id is not supported and always throws.
        throw new NotSupportedException();
    }

    public void Remove(string id)
    {
        _giftAvalibleRepository.Remove(id);
    }

    public void Update(string id, GiftAvalible entity)
    {
        _giftAvalibleRepository.Update(entity);
    }
}
