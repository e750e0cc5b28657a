using OBS_ACTION.CORE.Interfaces;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.SERVICE.IService;

namespace OBS_ACTION.SERVICE.Service;

public class ActionConfigService : IActionConfigService
{
    private readonly IActionConfigRepository _actionConfig;

    public ActionConfigService(IActionConfigRepository actionConfig)
    {
        _actionConfig = actionConfig;
    }

    /// <summary>
    /// Rejects a second action for the same user and source name unless it is sound-only;
    /// sound-only actions may repeat freely. Returns false without saving on a duplicate.
    /// </summary>
    public async Task<bool> Add(ActionConfig entity)
    {
        if (!entity.OnlyMp3)
        {
            var verify = (await _actionConfig.GetActionsByUserName(entity.UserName)).Where(e => e.SoureName == entity.SoureName).FirstOrDefault();
            if (verify != null)
            {
                return false;
            }
        }
        await _actionConfig.Add(entity);
        return true;
    }

    public async Task<bool> ChangeStatus(string id, bool status)
    {
        return await _actionConfig.ChangeStatusAction(id, status);
    }

    public async Task<List<ActionConfig>> GetAll()
    {
        // The cast throws if the repository returns anything other than a List.
        return (List<ActionConfig>) await _actionConfig.GetAll();
    }

    public async Task<ActionConfig> GetById(string id)
    {
        return await _actionConfig.GetById(id);
    }

    public async Task<List<ActionConfig>> GetByNameUser(string nameUser)
    {
        return await _actionConfig.GetActionsByUserName(nameUser);
    }

    public void Remove(string id)
    {
        _actionConfig.Remove(id);
    }

    public async Task Update(string id, ActionConfig entity)
    {
        await _actionConfig.Update(entity);
    }
}
