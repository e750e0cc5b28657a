using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OBS_ACTION.Authentication;
using OBS_ACTION.Hepler;
using OBS_ACTION.INFRASTRUCTURE;
using OBS_ACTION.INFRASTRUCTURE.DICollection;
using OBS_ACTION.Profile;
using OBS_ACTION.Request;
using OBS_ACTION.SERVICE;
using OBS_ACTION.Service;
using OBS_ACTION.UI.PageUI;
using OBS_ACTION.UI.WindowUI;
using System;
using System.Net.Http;
using System.Windows;

namespace OBS_ACTION;

/// <summary>
/// Reads appsettings.json from the program's folder, builds the services and shows the login.
/// </summary>
public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        // The JSON file is not optional, so a missing appsettings.json throws here at startup.
        var configuration = new ConfigurationBuilder()
            .SetBasePath(AppDomain.CurrentDomain.BaseDirectory)
            .AddJsonFile("appsettings.json")
            .Build();

        var services = new ServiceCollection();
        services.AddSingleton<IConfiguration>(configuration);
        // A missing ApiSettings section gives a default ApiSettings instead of an error here.
        services.AddSingleton(configuration.GetSection("ApiSettings").Get<ApiSettings>() ?? new ApiSettings());
        // Every repository gets this one HttpClient instance.
        services.AddSingleton<HttpClient>(HttpClientService.Instance);
        InfrasResisterService.AddService(services, configuration);
        services.AddService(configuration);
        services.AddAutoMapper(cfg => cfg.AddProfile<ActionConfigProfile>());

        services.AddSingleton<MD5HashService>();
        services.AddSingleton<HardwareInfo>();
        services.AddSingleton<AuthenticationUser>();
        services.AddSingleton<LogApp>();
        services.AddSingleton<ObsService>();
        services.AddSingleton<SourceManager>();
        services.AddSingleton<Mp3TaskManager>();
        services.AddSingleton<HotkeyRunActionService>();
        services.AddSingleton<GetGiftAction>();
        services.AddSingleton<HandleGiftFormSocket>();
        services.AddSingleton<WebSocketService>();

        // The singletons live for the whole run, while each transient page is built fresh on every
        // resolve.
        services.AddSingleton<IndexWindow>();
        services.AddSingleton<PageAction>();
        services.AddTransient<LoginWindown>();
        services.AddTransient<AddSourePage>();
        services.AddTransient<ControllObsPage>();
        services.AddTransient<LogAppPage>();
        services.AddTransient<SoundEffectPage>();
        services.AddTransient<UserConfigPage>();
        services.AddTransient<ViewLivePage>();

        services.BuildServiceProvider().GetRequiredService<LoginWindown>().Show();
    }
}
