using Microsoft.Extensions.DependencyInjection;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.SERVICE.IService;
using Xunit;

namespace OBS_ACTION.Tests;

[Collection("api")]
public class ActionConfigServiceTests(ApiServerFixture api)
{
    private readonly IActionConfigService _service = api.Services.GetRequiredService<IActionConfigService>();

    [Fact]
    public async Task Add_IsListedAndFound_AndASecondSourceActionIsRefusedButAnOnlyMp3OneIsNot()
    {
        var action = new ActionConfig { UserName = "adder", SoureName = "Video", Name = "first" };

        Assert.True(await _service.Add(action));
        Assert.False(await _service.Add(new ActionConfig { UserName = "adder", SoureName = "Video" }));
        Assert.True(await _service.Add(new ActionConfig { UserName = "adder", SoureName = "Video", OnlyMp3 = true }));

        Assert.Equal(2, (await _service.GetByNameUser("adder")).Count);
        Assert.Equal("first", (await _service.GetById(action.Id)).Name);
    }

    [Fact]
    public async Task ChangeStatusUpdateAndRemove_ChangeWhatIsListed()
    {
        var action = new ActionConfig { UserName = "editor", SoureName = "Video", Name = "before" };
        await _service.Add(action);

        Assert.True(await _service.ChangeStatus(action.Id, true));
        Assert.True((await _service.GetById(action.Id)).Status);

        action.Name = "after";
        await _service.Update(action.Id, action);
        Assert.Equal("after", Assert.Single(await _service.GetByNameUser("editor")).Name);

        _service.Remove(action.Id);
        for (var attempt = 0; attempt < 50 && (await _service.GetByNameUser("editor")).Count > 0; attempt++)
            await Task.Delay(100);
        Assert.Empty(await _service.GetByNameUser("editor"));
    }
}
