namespace OBS_ACTION.CORE.Models;

/// <summary>
/// One action of a user: an OBS source shown for PlayTime seconds, an mp3, or both, run by a gift
/// (IdGift, Combo) and/or a Hotkey. A new action carries an Id of its own.
/// </summary>
public class ActionConfig
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string Name { get; set; } = string.Empty;
    public string Hotkey { get; set; } = string.Empty;
    public bool Status { get; set; }
    public string UserName { get; set; } = string.Empty;
    public string Profile { get; set; } = string.Empty;
    public string SceneObs { get; set; } = string.Empty;
    public string SoureName { get; set; } = string.Empty;
    public bool OnlyMp3 { get; set; }
    public string PathMedia { get; set; } = string.Empty;
    public double Volume { get; set; }
    public string NameGift { get; set; } = string.Empty;
    public string UrlImgGift { get; set; } = string.Empty;
    public int IdGift { get; set; }
    public bool ComboGift { get; set; }
    public int Combo { get; set; }
    public float DelayTime { get; set; }
    public float PlayTime { get; set; }
    public bool MutilPlay { get; set; }
    public float PlayMp3TimeDelay { get; set; }
    public bool DualPlay { get; set; }
}
