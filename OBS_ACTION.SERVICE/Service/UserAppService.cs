using OBS_ACTION.CORE.Interfaces;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.SERVICE.IService;

namespace OBS_ACTION.SERVICE.Service;

public class UserAppService : IUserAppService
{
    private readonly IUserAppRepository _userApp;

    public UserAppService(IUserAppRepository userAppService)
    {
        _userApp = userAppService;
    }

    public async Task Create(UserApp userApp)
    {
        await _userApp.Add(userApp);
    }

    public Task<UserApp> GetById(int id)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Never returns null: an unknown name yields an empty UserApp, so callers must check its
    /// fields instead of null.
    /// </summary>
    public async Task<UserApp> GetByname(string name)
    {
        var user = await _userApp.GetUserByName(name);
        return user != null ? user : new UserApp();

    }

    public async Task Update(UserApp entity)
    {
        await _userApp.Update(entity);
    }

    public async Task<bool> Login(string userName, string pass)
    {
        return await _userApp.Login(userName, pass);
    }

    public async Task UpdateKey(string id, string key)
    {
        await _userApp.SaveKey(id, key);
    }
}
