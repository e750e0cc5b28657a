namespace OBS_ACTION.CORE.Models;

/// <summary>
/// The signed-in account. An empty HashVerify means no machine is bound to it yet.
/// </summary>
public class UserApp
{
    public string Id { get; set; } = string.Empty;
    public string UserName { get; set; } = string.Empty;
    public bool IsAdmin { get; set; }
    public bool IsActive { get; set; }
    public string HashVerify { get; set; } = string.Empty;
    public string ProfileObs { get; set; } = string.Empty;
    public string Scene { get; set; } = string.Empty;
    public string IdTiktok { get; set; } = string.Empty;
}
