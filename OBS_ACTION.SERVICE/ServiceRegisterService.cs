using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OBS_ACTION.SERVICE.DbLocal;
using OBS_ACTION.SERVICE.IService;
using OBS_ACTION.SERVICE.Service;

namespace OBS_ACTION.SERVICE;

public static class ServiceRegisterService
{
    /// <summary>
    /// Registers the three services and the local cache as scoped, so each scope gets its own
    /// ContextLocal instance and its cached data.
    /// </summary>
    public static void AddService(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddScoped<IActionConfigService, ActionConfigService>();
        services.AddScoped<IUserAppService,UserAppService>();
        services.AddScoped<IGiftAvalibleService, GiftAvalibleService>();
        services.AddScoped<ContextLocal>();
        
    }
}
