/*
 * Registers the HTTP-backed repositories for their core interfaces with scoped lifetime, one
 * instance per scope. Their constructors also need an HttpClient and an ApiSettings that the same
 * container can resolve.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OBS_ACTION.CORE.Interfaces;
using OBS_ACTION.INFRASTRUCTURE.Repository;

namespace OBS_ACTION.INFRASTRUCTURE.DICollection
{
    public static class InfrasResisterService
    {   
        public static void AddService(IServiceCollection services, IConfiguration configuration)
        {
            services.AddScoped<IActionConfigRepository, ActionConfigRepository>();
            services.AddScoped<IUserAppRepository, UserAppRepository>();
            services.AddScoped<IGiftAvalibleRepository, GiftAvalibleRepository>();
        }
    }
}
