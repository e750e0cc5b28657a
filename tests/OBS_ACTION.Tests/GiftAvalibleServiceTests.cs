using Microsoft.Extensions.DependencyInjection;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.SERVICE.IService;
using Xunit;

namespace OBS_ACTION.Tests;

[Collection("api")]
public class GiftAvalibleServiceTests(ApiServerFixture api)
{
    private readonly IGiftAvalibleService _service = api.Services.GetRequiredService<IGiftAvalibleService>();

    [Fact]
    public async Task Add_KeepsAGiftAndRefusesASecondWithTheSameGiftId()
    {
        Assert.True(await _service.Add(new GiftAvalible { GiftId = 5655, Name = "Rose" }));
        Assert.False(await _service.Add(new GiftAvalible { GiftId = 5655, Name = "Rose again" }));

        Assert.Equal("Rose", Assert.Single(await _service.GetAll(), g => g.GiftId == 5655).Name);
    }

    [Fact]
    public async Task CheckGiftById_AnswersForAKeptAndAnUnknownGiftId()
    {
        await _service.Add(new GiftAvalible { GiftId = 7934 });

        Assert.True(await _service.CheckGiftById(7934));
        Assert.False(await _service.CheckGiftById(1));
    }
}
