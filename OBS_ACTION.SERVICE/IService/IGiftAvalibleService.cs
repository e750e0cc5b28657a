using OBS_ACTION.CORE.Models;

namespace OBS_ACTION.SERVICE.IService;

public interface IGiftAvalibleService
{
    Task<GiftAvalible> GetById(string id);
    Task<List<GiftAvalible>> GetAll();
    /// <summary>
    /// Add returns false when the GiftId is already stored.
    /// </summary>
    Task<bool> Add(GiftAvalible entity);
    void Remove(string id);
    void Update(string id, GiftAvalible entity);
    Task<bool> CheckGiftById(int idgift);

}
