using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.Profile;
using OBS_ACTION.SERVICE;
using OBS_ACTION.SERVICE.DbLocal;
using OBS_ACTION.Service;
using Xunit;

namespace OBS_ACTION.Tests;

public class GetGiftActionTests
{
    private readonly ContextLocal _context;
    private readonly GetGiftAction _getGiftAction;

    public GetGiftActionTests()
    {
        // Joined as App joins them: the SERVICE registrations and the app's mapper profile.
        var services = new ServiceCollection();
        services.AddService(new ConfigurationBuilder().Build());
        services.AddAutoMapper(cfg => cfg.AddProfile<ActionConfigProfile>());
        services.AddSingleton<GetGiftAction>();
        var provider = services.BuildServiceProvider();
        _context = provider.GetRequiredService<ContextLocal>();
        _getGiftAction = provider.GetRequiredService<GetGiftAction>();
    }

    private void Load(params ActionConfig[] actions)
    {
        _context.ReloadData(actions.ToList(), new List<GiftAvalible>(), new UserApp());
    }

    [Fact]
    public void NoActionForTheGift_GivesNone_AndASingleActionFiresWhateverTheTotal()
    {
        var only = new ActionConfig { IdGift = 7, Combo = 10, Name = "only" };
        Load(only);

        Assert.False(_getGiftAction.GetActionWithGift(8, 100).HaveActionGift);

        var result = _getGiftAction.GetActionWithGift(7, 1);
        Assert.True(result.HaveActionGift);
        Assert.Equal("only", result.ActionConfig.Name);
        Assert.NotSame(only, result.ActionConfig);
    }

    [Theory]
    [InlineData(7, 5)]
    [InlineData(2, null)]
    public void SeveralActions_GiveTheHighestComboNotAboveTheTotal(int total, int? expectedCombo)
    {
        Load(new ActionConfig { IdGift = 7, Combo = 3 }, new ActionConfig { IdGift = 7, Combo = 10 }, new ActionConfig { IdGift = 7, Combo = 5 });

        var result = _getGiftAction.GetActionWithGift(7, total);

        Assert.Equal(expectedCombo != null, result.HaveActionGift);
        if (expectedCombo != null)
            Assert.Equal(expectedCombo, result.ActionConfig.Combo);
    }
}
