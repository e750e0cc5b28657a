using OBS_ACTION.CORE.Models;

namespace OBS_ACTION.SERVICE.IService;

public interface IUserAppService
{
    Task<UserApp> GetById(int id);
    Task Create(UserApp userApp);
    Task Update(UserApp entity);
    Task<UserApp> GetByname(string name);
    /// <summary>
    /// Fire-and-forget; the call returns before the key is saved.
    /// </summary>
    void UpdateKey(string id, string key);

}
