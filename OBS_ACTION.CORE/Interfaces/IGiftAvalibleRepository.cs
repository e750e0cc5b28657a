using OBS_ACTION.CORE.Models;

namespace OBS_ACTION.CORE.Interfaces;

public interface IGiftAvalibleRepository : IRepository<GiftAvalible>
{
    /// <summary>
    /// True when any stored gift has this GiftId.
    /// </summary>
    Task<bool> CheckGiftByIdGift(int idGift);
}
