using OBS_ACTION.CORE.Models;

namespace OBS_ACTION.CORE.Interfaces;

public interface IUserAppRepository : IRepository<UserApp>
{
    Task<UserApp> GetUserByName(string name);
    Task<bool> SaveKey(string id, string key);
    /// <summary>
    /// Returns whether the service accepted this user name and password.
    /// </summary>
    Task<bool> Login(string user, string pass);
}
