/*
 * Integration tests that drive the location and special-storage services of the warehouse app
 * through the shared WmsApp fixture, naming each service and method and passing anonymous argument
 * objects that come back as JSON tokens. Each test first builds its own area and zone with
 * NewLocations, using a code and lane number no other test uses, and then checks results against
 * that zone's 12 generated locations. Ok is used where a call must succeed, Msg where the test
 * compares the message a refused call returns, and Call where a raw result is read.
 */
using System.Data;
using MiniExcelLibs;
using Newtonsoft.Json.Linq;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using Xunit;

namespace Wms.Tests;

/// <summary>
/// Tests in one xUnit collection run one after another and share fixture instances, so data made
/// here stays in the same store as other tests' data; that is why every test keys its checks to its
/// own area and zone ids.
/// </summary>
[Collection("wms")]
public class LocationTests(WmsApp app)
{
    /// <summary>An area of the warehouse with one zone of 12 locations (rows 1-2, columns 1-3, layers 1-2) made by ZoneInit.</summary>
    private async Task<(int area, int zone)> NewLocations(string code, int lane, int areaType = 1, int whseId = 1)
    {
        // The third value Store returns is not needed by these tests and is discarded.
        var (area, zone, _) = await app.Store(code, areaType, lane, "1-3", whseId);
        return (area, zone);
    }

    /// <summary>
    /// IsPaging false makes the query return every location of the zone in one "Rows" array, so
    /// callers can filter it in memory.
    /// </summary>
    private async Task<JToken> Locations(int zone)
        => (await app.Ok("LocationService", "Query", new { model = new { ZoneId = zone, IsPaging = false } }))["Rows"];

    [Fact]
    public async Task Locations_are_maintained_and_exported_to_excel()
    {
        var (area, zone) = await NewLocations("LA1", 11);
        await app.Ok("LocationService", "Add", new { model = new { ZoneId = zone, LocationCode = "LA1-X" } });
        var added = (await Locations(zone)).Single(r => (string)r["LocationCode"] == "LA1-X");
        // A location added with only a ZoneId still reports the AreaId of that zone's area.
        Assert.Equal(area, (int)added["AreaId"]);
        var id = (int)added["Id"];

        // Edit returns the whole location model, which is changed in one field and sent back in
        // full to Update, so the other fields keep their values.
        var edit = await app.Ok("LocationService", "Edit", new { id });
        edit["LocationAlias"] = "alias";
        await app.Ok("LocationService", "Update", new { model = edit });
        Assert.Equal("alias", (string)(await app.Ok("LocationService", "Edit", new { id }))["LocationAlias"]);

        var export = await app.Ok("LocationService", "ExportLocation", new { model = new { ZoneId = zone, Export = new { FileName = "locations" } } });
        // 13 rows are the 12 locations made for the zone plus LA1-X; with useHeaderRow the header
        // line is not counted.
        Assert.Equal(13, MiniExcel.Query((string)export["Path"], useHeaderRow: true).Count());
        // With ExportCountLimit 5 and 13 matching rows, the export is refused and a message comes
        // back instead of a file path.
        Assert.Equal("导出数据不能超过5条", await app.Msg("LocationService", "ExportLocation", new { model = new { ZoneId = zone, ExportCountLimit = 5, Export = new { FileName = "locations" } } }));

        await app.Ok("LocationService", "Delete", new { id });
        // Once deleted, the id is reported with the library's NotExists message.
        Assert.Equal(SysaTro.Lib.Utils.Core.Result.ResultModel.NotExists.Msg, await app.Msg("LocationService", "Edit", new { id }));
    }

    [Fact]
    public async Task Stations_and_empty_locations_are_looked_up()
    {
        // Area type 3 is the type the map test later renames as an AGV area; the station lookups
        // below run against such a zone.
        var (_, agvZone) = await NewLocations("LB1", 12, areaType: 3);
        await app.Ok("LocationService", "Add", new { model = new { ZoneId = agvZone, LocationCode = "LB1-S", StationCode = "ST-B1" } });
        // sationType 1 looks the location up by its station code, while sationType 4 (below) looks
        // it up by location code.
        Assert.Equal("LB1-S", (string)(await app.Ok("LocationService", "Get", new { sationCode = "ST-B1", sationType = 1 }))["LocationCode"]);
        Assert.Equal("LB1-S", (string)(await app.Ok("LocationService", "QueryStation", new { model = new { StationCode = "ST-B1" } }))["Rows"].Single()["LocationCode"]);

        var (_, zone) = await NewLocations("LB2", 13);
        await app.Ok("LocationService", "Add", new { model = new { ZoneId = zone, LocationCode = "LB2-X" } });
        Assert.Equal(zone, (int)(await app.Ok("LocationService", "Get", new { sationCode = "LB2-X", sationType = 4 }))["ZoneId"]);
        // An unknown code still succeeds, with a null payload rather than an error.
        Assert.Null((string)(await app.Ok("LocationService", "Get", new { sationCode = "LB2-none", sationType = 4 })));

        Assert.Equal(zone, (int)(await app.Call("LocationService", "QueryEmpty", new { model = new { ZoneId = zone } }))["ZoneId"]);
    }

    [Fact]
    public async Task The_location_map_counts_cells_per_status_and_explains_warnings()
    {
        var (area, zone) = await NewLocations("LC1", 14);
        var layer1 = await app.Ok("LocationService", "LocationVisualQuery", new { model = new { AreaId = area, Layer = 1 } });
        // Layer 1 holds 2 rows times 3 columns, so 6 cells, all empty in a fresh zone.
        Assert.Equal(6, (int)layer1["TotalNum"]);
        Assert.Equal(6, (int)layer1["EmptyNum"]);
        Assert.Equal(0, (int)layer1["WarningNum"]);
        // Layers 1 and 2 exist, so two layers are listed.
        Assert.Equal(2, (await app.Ok("LocationService", "LocationVisualGetLayer", new { model = new { AreaId = area } })).Count());

        // A pallet on a location without stock is a warning.
        var edit = await app.Ok("LocationService", "Edit", new { id = (int)(await Locations(zone)).First()["Id"] });
        // Setting an Lpn on a location that holds no stock is what turns its cell into a warning.
        edit["Lpn"] = "P-LC1";
        await app.Ok("LocationService", "Update", new { model = edit });
        Assert.Equal(1, (int)(await app.Ok("LocationService", "LocationVisualQuery", new { model = new { AreaId = area, Layer = 1 } }))["WarningNum"]);
        Assert.Equal("储位有条码占用，无库存", (string)await app.Call("LocationService", "GetLocationErrorByLocationCode", new { areaId = area, locationCode = (string)edit["LocationCode"] }));
        // An unknown location code yields this message rather than a location error.
        Assert.Equal("Entity is null.", (string)await app.Call("LocationService", "GetLocationErrorByLocationCode", new { areaId = area, locationCode = "none" }));

        // Re-typed as an AGV area, its locations leave the map.
        await app.Ok("AreaService", "Update", new { model = new { Id = area, WhseId = 1, AreaCode = "LC1", AreaName = "agv", AreaType = 3 } });
        // After the area type changes to 3, layer 1 counts no cells at all.
        Assert.Equal(0, (int)(await app.Ok("LocationService", "LocationVisualQuery", new { model = new { AreaId = area, Layer = 1 } }))["TotalNum"]);

        Assert.Equal("库区ID必填", await app.Msg("LocationService", "LocationVisualQuery", new { model = new { Layer = 1 } }));
        // For an area id that does not exist, the layer lookup fails with a message that includes
        // the id.
        Assert.Equal("库区ID：999999货架层异常", await app.Msg("LocationService", "LocationVisualGetLayer", new { model = new { AreaId = 999999 } }));
    }

    [Fact]
    public async Task Flat_rack_putaway_suggests_the_first_fixed_location()
    {
        var (area, zone) = await NewLocations("LD1", 15);
        // The SKU's grade "02" and the area's special flag "02" from warehouse W-D are set to
        // match the flag given to row 1 below.
        await app.Ok("SkuMasterDataService", "Add", new { model = new { StorerKey = "OWN-D", Sku = "SKU-D", SkuName = "d", GradeFlag = "02" } });
        await app.Ok("SpecialStorageService", "Add", new { model = new { AreaId = area, SpecialFlag = "02", SpecialFlagName = "grade 2", FromWhouse = "W-D" } });
        // Row 1 is the flat rack of grade 02 (one location a cell).
        foreach (var id in (await Locations(zone)).Where(l => (int)l["Row"] == 1).Select(l => (int)l["Id"]))
            await app.EditLocation(id, l => { l["Fixed"] = 1; l["SpecialFlag"] = "02"; });
        // A plain putaway takes the warehouse's flag, a putaway by hand the SKU's grade.
        foreach (var putawayType in new[] { 1, 4 })
        {
            // Putaway types 1 and 4 pick the flag by different routes, yet both must yield exactly
            // one code, the first fixed location of row 1.
            var codes = await app.Ok("LocationService", "GetFlatLocation", new { model = new { Owner = "OWN-D", SkuNo = "SKU-D", Whouse = "W-D", PutawayType = putawayType } });
            Assert.Equal("010101", (string)codes.Single());
        }
        // As inside locations, with no outside ones, the first is still suggested, once.
        foreach (var id in (await Locations(zone)).Where(l => (int)l["Row"] == 1).Select(l => (int)l["Id"]))
            await app.EditLocation(id, l => l["InsideOrOutside"] = 1);
        // Marked as inside, the same single code is still returned for both putaway types.
        foreach (var putawayType in new[] { 1, 4 })
            Assert.Equal("010101", (string)(await app.Ok("LocationService", "GetFlatLocation", new { model = new { Owner = "OWN-D", SkuNo = "SKU-D", Whouse = "W-D", PutawayType = putawayType } })).Single());
    }

    [Fact]
    public async Task Special_storage_flags_are_bound_to_locations_from_the_tree()
    {
        await app.Ok("WarehouseService", "Add", new { model = new { WhsCode = "W-E", WhsName = "E", CompanyName = "E Co" } });
        // The test relies on the unpaged query listing the warehouse just added last.
        var whse = (int)(await app.Ok("WarehouseService", "Query", new { model = new { IsPaging = false } }))["Rows"].Last["Id"];
        var (area, zone) = await NewLocations("LE1", 16, whseId: whse);
        // Level 0 returns the warehouse node labelled with its company name; levels 1, 2 and 3
        // list the areas of a warehouse, the zones of an area and the locations of a zone.
        Assert.Equal("E Co", (string)(await app.Ok("SpecialStorageService", "GetLocTree", new { id = whse, level = 0 }))["Label"]);
        Assert.Equal(area, (int)(await app.Ok("SpecialStorageService", "GetLocTree", new { id = whse, level = 1 })).Single()["Id"]);
        Assert.Equal(zone, (int)(await app.Ok("SpecialStorageService", "GetLocTree", new { id = area, level = 2 })).Single()["Id"]);
        var locations = await app.Ok("SpecialStorageService", "GetLocTree", new { id = zone, level = 3 });
        Assert.Equal(12, locations.Count());
        var ids = locations.Take(2).Select(l => (int)l["Id"]).ToList();

        await app.Ok("SpecialStorageService", "Add", new { model = new { AreaId = area, SpecialFlag = "FLAG-E", SpecialFlagName = "e" } });
        var special = (await app.Ok("SpecialStorageService", "Query", new { model = new { IsPaging = false } }))["Rows"].Last;
        // The extra id 0 matches no location, so only the two real ids end up bound.
        await app.Ok("SpecialStorageService", "BindSpecialLocations", new { model = new { WhseId = whse, AreaId = area, Special = "FLAG-E", Ids = ids.Prepend(0) } });
        Assert.Equal(2, (await app.Ok("SpecialStorageService", "QueryBindLocations", new { whseid = whse, areaid = area, special = "FLAG-E" }))["Children"].Count());
        // Binding again with one id replaces the earlier set, so a single binding is left.
        await app.Ok("SpecialStorageService", "BindSpecialLocations", new { model = new { WhseId = whse, AreaId = area, Special = "FLAG-E", Ids = ids.Take(1) } });
        Assert.Single((await app.Ok("SpecialStorageService", "QueryBindLocations", new { whseid = whse, areaid = area, special = "FLAG-E" }))["Children"]);
        // The unknown id 999999 is left out, so only the one existing location is returned.
        Assert.Single((await app.Ok("SpecialStorageService", "GetLocations", new { ids = new[] { ids[0], 999999 } }))["Children"]);

        const string bound = "该笔明细的【存储标记】有绑定储位，请先解除与储位的【存储标记】绑定关系！";
        // While any location carries the flag, both deleting the entry and changing its flag are
        // refused with the same message.
        Assert.Equal(bound, await app.Msg("SpecialStorageService", "Delete", new { id = (int)special["Id"] }));
        special["SpecialFlag"] = "FLAG-E2";
        Assert.Equal(bound, await app.Msg("SpecialStorageService", "Update", new { model = special }));
        // An empty Special value is rejected before any location is bound.
        Assert.Equal("存储标记为空", await app.Msg("SpecialStorageService", "BindSpecialLocations", new { model = new { WhseId = whse, AreaId = area, Special = "", Ids = ids } }));
    }
}
