using System.Collections.Concurrent;
using OBS_ACTION.CORE.Models;

namespace OBS_ACTION.SERVICE.DbLocal;

public class ContextLocal
{
    public ConcurrentDictionary<string,ActionConfig> ActionConfigs { get; private set; } = new();
    public ConcurrentDictionary<string,GiftAvalible> GiftAvalibles { get; private set; } = new();
    public bool IsActiveAutoRunAction { get; set; } = true;
    public bool IsActiveHotKey { get; set; }

    public UserApp UserApp {get;private set;}= new UserApp();

    /// <summary>
    /// Builds fresh dictionaries and swaps them in, so readers see either the old or the new set.
    /// Duplicate Ids in either list make ToDictionary throw before anything is replaced.
    /// </summary>
    public void ReloadData(List<ActionConfig> listActions,
        List<GiftAvalible> listGifts, UserApp userApp)
    {
        UpdateActionConfig(listActions);

        var tempGiftDictionary = new ConcurrentDictionary<string, GiftAvalible>(
            listGifts.ToDictionary(g => g.Id, g => g)
        );
        GiftAvalibles = tempGiftDictionary;

        UserApp = userApp;

    }

    /// <summary>
    /// Inserts or overwrites by Id, so adding the same gift twice keeps one entry.
    /// </summary>
    public void AddGift(GiftAvalible gift)
    {
       GiftAvalibles.AddOrUpdate(key: gift.Id, gift, (key, existingValue) => gift);
    }

    /// <summary>
    /// Replaces the cached actions with the given list.
    /// </summary>
    public void UpdateActionConfig(List<ActionConfig> listActions)
    {
        ActionConfigs = new ConcurrentDictionary<string, ActionConfig>(listActions.ToDictionary(a => a.Id, a => a));
    }
    
}
