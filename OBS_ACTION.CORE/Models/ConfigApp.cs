namespace OBS_ACTION.CORE.Models;

/// <summary>
/// Has no members, so it holds no data through its repository.
/// </summary>
public class ConfigApp
{
}
