using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OBS_ACTION.INFRASTRUCTURE;
using OBS_ACTION.INFRASTRUCTURE.DICollection;
using OBS_ACTION.SERVICE;
using Xunit;

namespace OBS_ACTION.Tests;

/// <summary>
/// Starts the web service stand-in on a free loopback port with its own data file, and joins the
/// services to it as the program does: service, repository, HTTP.
/// </summary>
public sealed class ApiServerFixture : IDisposable
{
    private readonly Process _server;
    private readonly string _dataFile = Path.GetTempFileName();
    public ServiceProvider Services { get; }

    public ApiServerFixture()
    {
        File.WriteAllText(_dataFile, """{ "users": [ { "id": "user-1", "userName": "streamer", "isActive": true } ] }""");
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        _server = Process.Start(new ProcessStartInfo("dotnet")
        {
            ArgumentList = { Path.Combine(AppContext.BaseDirectory, "ApiServer.dll"), "--urls", url, "--data", _dataFile },
            RedirectStandardOutput = true
        })!;
        _server.BeginOutputReadLine();
        WaitUntilListening(url);

        var configuration = new ConfigurationBuilder().Build();
        var services = new ServiceCollection();
        services.AddSingleton(new ApiSettings { BaseUrl = url });
        services.AddSingleton(HttpClientService.Instance);
        InfrasResisterService.AddService(services, configuration);
        services.AddService(configuration);
        Services = services.BuildServiceProvider();
    }

    private static void WaitUntilListening(string url)
    {
        using var client = new HttpClient();
        for (var attempt = 0; attempt < 100; attempt++)
        {
            try
            {
                client.GetAsync(url + "/Gift/GetListGift").Result.EnsureSuccessStatusCode();
                return;
            }
            catch (AggregateException)
            {
                Thread.Sleep(200);
            }
        }
        throw new TimeoutException("The web service stand-in did not start.");
    }

    public void Dispose()
    {
        Services.Dispose();
        _server.Kill();
        _server.WaitForExit();
        File.Delete(_dataFile);
    }
}

[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiServerFixture>
{
}
