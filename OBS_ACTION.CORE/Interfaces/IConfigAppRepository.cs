using OBS_ACTION.CORE.Models;

namespace OBS_ACTION.CORE.Interfaces;

/// <summary>
/// Carries only the shared repository members; ConfigApp itself has no fields.
/// </summary>
public interface IConfigAppRepository : IRepository<ConfigApp>
{
}
