using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Wms.Tests;

/// <summary>The back end as the program joins it, on a fresh database (wms_test, or WMS_TEST_DB) of the MariaDB that scripts/mariadb.sh starts.</summary>
public class WmsApp : WebApplicationFactory<Program>
{
    private static readonly string StandInPort = Environment.GetEnvironmentVariable("WMS_STANDIN_PORT") ?? "5090";
    private static readonly string Database = Environment.GetEnvironmentVariable("WMS_TEST_DB") ?? "wms_test";
    public static readonly string ConnectionString = $"Server=127.0.0.1;Port=3307;Database={Database};User ID=wms;Password=wms;AllowUserVariables=true;GuidFormat=Char36;IgnoreCommandTransaction=true";

    public WmsApp()
    {
        using var connection = new MySqlConnection("Server=127.0.0.1;Port=3307;User ID=wms;Password=wms");
        connection.Open();
        using var command = new MySqlCommand($"DROP DATABASE IF EXISTS {Database}; CREATE DATABASE {Database} CHARACTER SET utf8mb4;", connection);
        command.ExecuteNonQuery();
        // The outside systems' stand-in, where the settings' interface URLs point.
        StandIn = Wcs.StandIn.Build($"http://127.0.0.1:{StandInPort}");
        StandIn.StartAsync().GetAwaiter().GetResult();
    }

    public WebApplication StandIn { get; }

    public override async ValueTask DisposeAsync()
    {
        await StandIn.StopAsync();
        await base.DisposeAsync();
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:Default", ConnectionString);
        builder.ConfigureAppConfiguration((_, config) =>
        {
            var urls = config.Build().AsEnumerable().Where(s => s.Key.EndsWith(":Url") && s.Value != null && s.Value.Contains(":5090/"));
            config.AddInMemoryCollection(urls.ToDictionary(s => s.Key, s => s.Value.Replace(":5090/", $":{StandInPort}/")));
        });
    }

    /// <summary>POSTs the arguments to /api/{service}/{method} and returns the reply.</summary>
    public async Task<JToken> Call(string service, string method, object args = null)
    {
        var content = new StringContent(JsonConvert.SerializeObject(args ?? new { }), Encoding.UTF8, "application/json");
        var response = await CreateClient().PostAsync($"/api/{service}/{method}", content);
        return JToken.Parse(await response.Content.ReadAsStringAsync());
    }

    /// <summary>Calls the method, asserts that it succeeded and returns its Data.</summary>
    public async Task<JToken> Ok(string service, string method, object args = null)
    {
        var reply = await Call(service, method, args);
        Assert.True((bool)reply["Successful"], $"{service}.{method}: {reply["Msg"]}");
        return reply["Data"];
    }

    public T Service<T>() => (T)Services.GetService(typeof(T));
}

[CollectionDefinition("wms")]
public class WmsCollection : ICollectionFixture<WmsApp>
{
}
