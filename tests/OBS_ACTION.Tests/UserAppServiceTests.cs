using Microsoft.Extensions.DependencyInjection;
using OBS_ACTION.SERVICE.IService;
using Xunit;

namespace OBS_ACTION.Tests;

[Collection("api")]
public class UserAppServiceTests(ApiServerFixture api)
{
    private readonly IUserAppService _service = api.Services.GetRequiredService<IUserAppService>();

    [Fact]
    public async Task GetByname_OfAnUnknownName_GivesAnEmptyUser()
    {
        var user = await _service.GetByname("nobody");

        Assert.Equal(string.Empty, user.Id);
        Assert.Equal(string.Empty, user.UserName);
    }

    [Fact]
    public async Task UpdateKeyAndUpdate_ChangeWhatGetBynameReturns()
    {
        await _service.UpdateKey("user-1", "machine-hash");
        var user = await _service.GetByname("streamer");
        Assert.Equal("machine-hash", user.HashVerify);

        user.Scene = "Live";
        await _service.Update(user);
        Assert.Equal("Live", (await _service.GetByname("streamer")).Scene);
    }
}
