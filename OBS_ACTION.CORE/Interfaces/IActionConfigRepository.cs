using OBS_ACTION.CORE.Models;

namespace OBS_ACTION.CORE.Interfaces;

/// <summary>
/// Adds a lookup by user name and a status switch to the shared repository members.
/// </summary>
public interface IActionConfigRepository : IRepository<ActionConfig>
{
    Task<List<ActionConfig>> GetActionsByUserName(string userName);
    Task<bool> ChangeStatusAction(string id, bool status);
}
