using System.Data;
using System.Text;
using Dapper;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SysaTro.Module.Wms.Infrastructure.Repositories;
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

    /// <summary>Calls the method and returns the reply's message.</summary>
    public async Task<string> Msg(string service, string method, object args) => (string)(await Call(service, method, args))["Msg"];

    public T Service<T>() => (T)Services.GetService(typeof(T));

    /// <summary>The first value a query of the test database gives (the default when none), to check what the services stored.</summary>
    public T One<T>(string sql, object args = null)
    {
        using IDbConnection db = Service<WmsDbContext>().NewConnection();
        return db.QueryFirstOrDefault<T>(sql, args);
    }

    /// <summary>An area of the type (named code-area) with one zone (rows 1-2, the columns, layers 1 and 2, in the lane) whose
    /// locations ZoneInit makes; returns the area, the zone and its location ids in order.</summary>
    public async Task<(int Area, int Zone, List<int> Locations)> Store(string code, int areaType, int lane = 1, string columns = "1-2", int whseId = 1)
    {
        await Ok("AreaService", "Add", new { model = new { WhseId = whseId, AreaCode = code, AreaName = code + "-area", AreaType = areaType } });
        var area = (int)(await Ok("AreaService", "Query", new { model = new { IsPaging = false } }))["Rows"].Last(r => (string)r["AreaCode"] == code)["Id"];
        var zone = new { AreaId = area, ZoneCode = code, ZoneName = code, ZoneType = 1, Lane = lane, Rows = "1-2", Columns = columns, Layers = "1,2", Enabled = 1 };
        await Ok("ZoneService", "Add", new { model = zone });
        var id = (int)(await Ok("ZoneService", "Query", new { model = new { IsPaging = false } }))["Rows"].Last(r => (string)r["ZoneCode"] == code)["Id"];
        await Ok("ZoneService", "ZoneInit", new
        {
            model = new
            {
                Id = id, WhseId = whseId, zone.AreaId, zone.ZoneCode, zone.ZoneName, zone.ZoneType, zone.Lane, zone.Rows, zone.Columns, zone.Layers, zone.Enabled,
                LocationType = 1, LocInGrid = 2, RowSorts = new[] { new { Id = 1, Label = "1", Sort = 1 }, new { Id = 2, Label = "我是巷道", Sort = 1 }, new { Id = 3, Label = "2", Sort = 2 } }
            }
        });
        using IDbConnection db = Service<WmsDbContext>().NewConnection();
        return (area, id, db.Query<int>("SELECT Id FROM Location WHERE ZoneId = @id ORDER BY Id", new { id }).ToList());
    }

    /// <summary>Loads the location through LocationService.Edit, changes it and saves it through Update.</summary>
    public async Task EditLocation(int id, Action<JToken> change)
    {
        var location = await Ok("LocationService", "Edit", new { id });
        change(location);
        await Ok("LocationService", "Update", new { model = location });
    }
}

[CollectionDefinition("wms")]
public class WmsCollection : ICollectionFixture<WmsApp>
{
}
