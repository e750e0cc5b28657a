using OBS_ACTION.CORE.Models;

namespace OBS_ACTION.SERVICE.IService;

/// <summary>
/// Add returns false when an action for the same user and source exists and the new one is not
/// sound-only.
/// </summary>
public interface IActionConfigService
{
    Task<ActionConfig> GetById(string id);
    Task<List<ActionConfig>> GetAll();
    Task<List<ActionConfig>> GetByNameUser(string nameUser);
    Task<bool> ChangeStatus(string id, bool status);
    Task<bool> Add(ActionConfig entity);
    void Remove(string id);
    Task Update(string id, ActionConfig entity);
}
