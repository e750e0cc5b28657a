namespace OBS_ACTION.CORE.Models;

/// <summary>
/// A live gift that actions can be tied to; GiftId is the gift's id in the live events.
/// </summary>
public class GiftAvalible
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public int GiftId { get; set; }
    public string GiftUrl { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public int Tpye { get; set; }
    public int Coin { get; set; }
}
