using OBS_ACTION.CORE.Models;

namespace OBS_ACTION.SERVICE.IService;

public interface IUserAppService
{
    Task<UserApp> GetById(int id);
    Task Create(UserApp userApp);
    Task Update(UserApp entity);
    Task<UserApp> GetByname(string name);
    Task<bool> Login(string userName, string pass);
    Task UpdateKey(string id, string key);

}
