using OBS_ACTION.CORE.Models;
using OBS_ACTION.SERVICE.DbLocal;
using Xunit;

namespace OBS_ACTION.Tests;

public class ContextLocalTests
{
    [Fact]
    public void ReloadData_SwapsInTheNewActionsGiftsAndUser()
    {
        var context = new ContextLocal();
        context.ReloadData(new List<ActionConfig> { new() { Name = "old" } }, new List<GiftAvalible> { new() }, new UserApp());
        var action = new ActionConfig { Name = "new" };
        var gift = new GiftAvalible { GiftId = 5 };
        var user = new UserApp { UserName = "streamer" };

        context.ReloadData(new List<ActionConfig> { action }, new List<GiftAvalible> { gift }, user);

        Assert.Same(action, Assert.Single(context.ActionConfigs.Values));
        Assert.Same(gift, Assert.Single(context.GiftAvalibles.Values));
        Assert.Same(user, context.UserApp);
    }

    [Fact]
    public void AddGift_KeepsOneEntryPerId()
    {
        var context = new ContextLocal();
        var gift = new GiftAvalible { GiftId = 5 };

        context.AddGift(gift);
        context.AddGift(new GiftAvalible { Id = gift.Id, GiftId = 6 });
        context.AddGift(new GiftAvalible { GiftId = 7 });

        Assert.Equal(2, context.GiftAvalibles.Count);
        Assert.Equal(6, context.GiftAvalibles[gift.Id].GiftId);
    }

    [Fact]
    public void UpdateActionConfig_ReplacesTheActions()
    {
        var context = new ContextLocal();
        context.UpdateActionConfig(new List<ActionConfig> { new(), new() });
        var action = new ActionConfig();

        context.UpdateActionConfig(new List<ActionConfig> { action });

        Assert.Same(action, context.ActionConfigs[action.Id]);
        Assert.Single(context.ActionConfigs);
    }
}
