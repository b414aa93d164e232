/*
 * Drives the stocktake route through WmsApp's HTTP helpers and checks the outcome both in the
 * replies and with direct SQL through One. Area builds a storage, station or port area whose zone
 * sits on lane 3. Counted puts stock of SKU-C on a location and opens a stocktake for it. Send
 * dispatches or revokes one stocktake by id. The order of steps carries the tests: a stocktake
 * must be sent before a count is accepted, a sent one must be revoked before it can be deleted,
 * and an adjustment waits for its logistics task to complete.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace Wms.Tests;

/// <summary>Stocktakes through the route: tasks and dispatch, the handheld lists and out-bound, differences, submission and adjustment of stock.</summary>
[Collection("wms")]
public class StocktakeTests(WmsApp app)
{
    /// <summary>An area of the given type with one initialised zone (lane 3, rows 1-2, one column, layers 1 and 2); returns the area and its location ids.</summary>
    private async Task<(int area, List<int> locs)> Area(string code, int type)
    {
        // Lane 3 and the single column "1-1" go to Store, and the zone id is dropped.
        var (area, _, locations) = await app.Store(code, type, 3, "1-1");
        return (area, locations);
    }

    /// <summary>Stock of SKU-C on the location, then a stocktake of that location; returns the stocktake id, its key and the stock id.</summary>
    private async Task<(long id, string key, long stock)> Counted(int area, int loc, string lpn, decimal qty)
    {
        // The stock goes into warehouse 1 with lot LOT-{lpn}, and the lpn is also the stocktake's
        // SourceOrder, which keeps each test's rows apart.
        await app.Ok("InventoryService", "Add", new { model = new { WhseId = 1, AreaId = area, LocId = loc, Lot = "LOT-" + lpn, Lpn = lpn, Sku = "SKU-C", Qty = qty } });
        await app.Ok("StocktakeService", "Add", new { model = new { InventoryLocIdList = loc.ToString(), SourceOrder = lpn } });
        // One returns the first row, so ordering by Id descending picks the newest stocktake of
        // the location.
        var (id, key) = app.One<(long, string)>("SELECT Id, StockTakeKey FROM Stocktake WHERE InventoryLocId = @loc ORDER BY Id DESC", new { loc });
        return (id, key, app.One<long>("SELECT Id FROM Inventory WHERE Lpn = @lpn", new { lpn }));
    }

    /// <summary>
    /// Call is used rather than Ok so that tests can read the Msg of a refused send or revoke.
    /// </summary>
    private Task<JToken> Send(string method, long id) => app.Call("StocktakeService", method, new { models = new[] { new { Id = id } } });

    [Fact]
    public async Task A_stocktake_freezes_its_location_and_is_sent_revoked_and_deleted()
    {
        var (area, locs) = await Area("SK1", 1);
        var (id, key, stock) = await Counted(area, locs[0], "C-SK1", 5);
        // Opening the stocktake holds the stock: HoldFlag becomes 2 and a hold row with OnHold 2
        // is written for its lot; after the final delete HoldFlag is back to 1.
        Assert.Equal(2, app.One<int>("SELECT HoldFlag FROM Inventory WHERE Id = @stock", new { stock }));
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM InventoryHold WHERE InventoryLot = 'LOT-C-SK1' AND OnHold = 2"));
        Assert.Contains((await app.Ok("StocktakeService", "Query", new { model = new { IsPaging = false } }))["Rows"], r => (string)r["StockTakeKey"] == key);
        var edit = await app.Ok("StocktakeService", "Edit", new { id });
        edit["SourceOrder"] = "renamed";
        await app.Ok("StocktakeService", "Update", new { model = edit });

        // A second send of the same task is refused, and so is deleting it while it is sent.
        Assert.True((bool)(await Send("Send", id))["Successful"]);
        Assert.EndsWith("无法派发", (string)(await Send("Send", id))["Msg"]);
        Assert.Equal("此盘点任务已派发，不能删除", (string)(await app.Call("StocktakeService", "Delete", new { id }))["Msg"]);
        // Revoking needs the container on the location: it fails until the location's Lpn is set
        // to C-SK1, then succeeds once, and a repeat is refused; only after that does the delete
        // go through.
        Assert.EndsWith("无占用条码", (string)(await Send("RevokeSend", id))["Msg"]);
        await app.EditLocation(locs[0], l => l["Lpn"] = "C-SK1");
        Assert.True((bool)(await Send("RevokeSend", id))["Successful"]);
        Assert.EndsWith("无法撤销", (string)(await Send("RevokeSend", id))["Msg"]);
        await app.Ok("StocktakeService", "Delete", new { id });
        Assert.Equal(1, app.One<int>("SELECT HoldFlag FROM Inventory WHERE Id = @stock", new { stock }));
    }

    [Fact]
    public async Task A_sent_stocktake_is_listed_on_the_handheld_and_its_container_sent_out_to_the_counting_station()
    {
        await app.Ok("SkuMasterDataService", "Add", new { model = new { Sku = "SKU-C", SkuName = "counted" } });
        var (area, locs) = await Area("SK2", 1);
        // Area type 7 supplies the location that becomes the counting station.
        var (producing, stations) = await Area("SK2P", 7);
        var (id, key, _) = await Counted(area, locs[0], "C-SK2", 6);
        await Send("Send", id);
        Assert.Equal(key, (string)(await app.Ok("StocktakeService", "StockTakeTaskData", new { model = new { StockTakeKey = key } }))["Rows"].Single()["StockTakeKey"]);
        // With StockTakeDimension 10 a single row comes back, carrying the 6 units Counted
        // stocked.
        var sku = (await app.Ok("StocktakeService", "StockTakeSkuData", new { model = new { StockTakeKey = key, InventoryLocId = locs[0], StockTakeDimension = 10 } }))["Rows"].Single();
        Assert.Equal(6m, (decimal)sku["Qty"]);

        var outbound = new { model = new { StockTakeKey = key, InventoryLocId = locs[0], StockTakeStation = "ST-SK2" } };
        // The outbound runs a chain of checks, cleared one by one below: the station code must
        // name a location, then the lane needs a working stacker.
        Assert.Equal("盘点站点ST-SK2不存在", (string)(await app.Call("StocktakeService", "StockTakeOutBound", outbound))["Msg"]);
        // The station and locs[1] of the storage area are both given type 7 and group G-SK2.
        await app.EditLocation(stations[0], l => { l["StationCode"] = "ST-SK2"; l["LocationType"] = 7; l["Group"] = "G-SK2"; });
        await app.EditLocation(locs[1], l => { l["LocationType"] = 7; l["Group"] = "G-SK2"; });
        Assert.EndsWith("巷道堆垛机不可用", (string)(await app.Call("StocktakeService", "StockTakeOutBound", outbound))["Msg"]);
        // A normal, enabled FifoTunnel on lane 3 of the area, the lane Area built the zone on,
        // clears the stacker check.
        await app.Ok("FacilityService", "Add", new { model = new { FacilityCode = "SC-SK2", AreaId = area, Lane = 3, FacilityType = "FifoTunnel", FacilityStatus = "Normal", Enabled = 1 } });
        await app.Ok("StocktakeService", "StockTakeOutBound", outbound);
        // The outbound writes two logistics tasks for the stocktake key and marks the source
        // location with TakeUpType 7; a repeat call is then refused.
        Assert.Equal(2, app.One<int>("SELECT COUNT(*) FROM LogisticsTask WHERE SourceOrder = @key", new { key }));
        Assert.Equal(7, app.One<int>("SELECT TakeUpType FROM Location WHERE Id = @id", new { id = locs[0] }));
        Assert.EndsWith("已创建堆垛机任务", (string)(await app.Call("StocktakeService", "StockTakeOutBound", outbound))["Msg"]);
    }

    [Fact]
    public async Task Differences_are_maintained_and_deleted_for_good()
    {
        // Adds a difference directly, with no stocktake behind key D-1.
        await app.Ok("StocktakeDifferenceService", "Add", new { model = new { StockTakeKey = "D-1", Sku = "SKU-D", Qty = 2, RefId = "0", Enabled = 1 } });
        var id = app.One<long>("SELECT Id FROM StocktakeDifference WHERE StockTakeKey = 'D-1'");
        Assert.Contains((await app.Ok("StocktakeDifferenceService", "Query", new { model = new { IsPaging = false } }))["Rows"], r => (long)r["Id"] == id);
        var edit = await app.Ok("StocktakeDifferenceService", "Edit", new { id });
        edit["Qty"] = 3;
        await app.Ok("StocktakeDifferenceService", "Update", new { model = edit });
        Assert.Equal(3m, (decimal)(await app.Ok("StocktakeDifferenceService", "Edit", new { id }))["Qty"]);
        await app.Ok("StocktakeDifferenceService", "Delete", new { id });
        // Delete removes the row from the table, whereas an adjustment only sets Enabled to 0.
        Assert.Equal(0, app.One<int>("SELECT COUNT(*) FROM StocktakeDifference WHERE Id = @id", new { id }));
    }

    [Fact]
    public async Task A_submitted_count_becomes_a_difference_that_adjusts_the_stock_once()
    {
        await app.Ok("SkuMasterDataService", "Add", new { model = new { Sku = "SKU-C", SkuName = "counted" } });
        var (area, locs) = await Area("SK4", 1);
        var (id, key, stock) = await Counted(area, locs[0], "C-SK4", 7);
        // Counts 0 units against the 7 in stock; RefId carries the inventory id as text.
        var count = new { models = new[] { new { StockTakeKey = key, LocId = locs[0], RefId = stock.ToString(), Sku = "SKU-C", Lpn = "C-SK4", Qty = 0 } } };
        // Before the stocktake is sent it does not accept a count; after one count its status is
        // 30 and a second count is refused the same way.
        Assert.Equal("此盘点任务状态异常", (string)(await app.Call("StocktakeDifferenceService", "StockTakeDifferentAdd", count))["Msg"]);
        await Send("Send", id);
        await app.Ok("StocktakeDifferenceService", "StockTakeDifferentAdd", count);
        Assert.Equal(30, app.One<int>("SELECT StockTakeStatus FROM Stocktake WHERE Id = @id", new { id }));
        Assert.Equal("此盘点任务状态异常", (string)(await app.Call("StocktakeDifferenceService", "StockTakeDifferentAdd", count))["Msg"]);
        var difference = app.One<long>("SELECT Id FROM StocktakeDifference WHERE StockTakeKey = @key", new { key });

        var adjust = new { modelList = new[] { new { Id = difference } } };
        // The adjustment leaves ArchiveQty at stock minus count, 7 − 0 = 7, and disables the
        // difference; a second adjust still succeeds but leaves 7, so the stock is adjusted only
        // once.
        await app.Ok("StocktakeDifferenceService", "StockTakeBathAdjust", adjust);
        Assert.Equal(7m, app.One<decimal>("SELECT ArchiveQty FROM Inventory WHERE Id = @stock", new { stock }));
        Assert.Equal(0, app.One<int>("SELECT Enabled FROM StocktakeDifference WHERE Id = @difference", new { difference }));
        await app.Ok("StocktakeDifferenceService", "StockTakeBathAdjust", adjust);
        Assert.Equal(7m, app.One<decimal>("SELECT ArchiveQty FROM Inventory WHERE Id = @stock", new { stock }));

        // A port area of type 4 whose first location is retyped 13; InOrOutPortsGet filtered on
        // type 13 must return exactly that location.
        var (_, ports) = await Area("SK4A", 4);
        await app.EditLocation(ports[0], l => l["LocationType"] = 13);
        Assert.Equal(ports[0], (int)(await app.Ok("StocktakeDifferenceService", "InOrOutPortsGet", new { queryModel = new { LocationType = 13 } }))["Rows"].Single()["Id"]);
    }

    [Fact]
    public async Task A_short_count_sends_the_container_back_and_adjusts_the_stock_once_it_is_stored()
    {
        await app.Ok("SkuMasterDataService", "Add", new { model = new { Sku = "SKU-C", SkuName = "counted" } });
        var (area, locs) = await Area("SK5", 1);
        var (_, ports) = await Area("SK5A", 4);
        // The port gets station IN-SK5, the StartPoint of the count below, and shares type 13 and
        // group G-SK5 with locs[1] of the storage area.
        await app.EditLocation(ports[0], l => { l["StationCode"] = "IN-SK5"; l["LocationType"] = 13; l["Group"] = "G-SK5"; });
        await app.EditLocation(locs[1], l => { l["LocationType"] = 13; l["Group"] = "G-SK5"; });
        // A normal, enabled Stacker on lane 3 of the storage area.
        await app.Ok("FacilityService", "Add", new { model = new { FacilityCode = "SC-SK5", AreaId = area, Lane = 3, FacilityType = "Stacker", FacilityStatus = "Normal", Enabled = 1 } });
        var (id, key, stock) = await Counted(area, locs[0], "C-SK5", 7);
        await Send("Send", id);
        // A short count, 5 of 7, starting at IN-SK5, writes two logistics tasks of type 1 for the
        // key and takes up the source location with TakeUpType 7.
        await app.Ok("StocktakeDifferenceService", "StockTakeDifferentAdd", new { models = new[] { new { StockTakeKey = key, LocId = locs[0], RefId = stock.ToString(), Sku = "SKU-C", Lpn = "C-SK5", Qty = 5, StartPoint = "IN-SK5" } } });
        Assert.Equal(2, app.One<int>("SELECT COUNT(*) FROM LogisticsTask WHERE SourceOrder = @key AND LogisticsType = 1", new { key }));
        Assert.Equal(7, app.One<int>("SELECT TakeUpType FROM Location WHERE Id = @id", new { id = locs[0] }));

        var adjust = new { modelList = new[] { new { Id = app.One<long>("SELECT Id FROM StocktakeDifference WHERE StockTakeKey = @key", new { key }) } } };
        // The adjustment is refused, naming the container, while its logistics task is unfinished.
        Assert.Equal("容器C-SK5盘点入库任务未完成，请检查", (string)(await app.Call("StocktakeDifferenceService", "StockTakeBathAdjust", adjust))["Msg"]);
        // Setting LogisticsStatus 40 on the task for device 1 through Edit and Update lets the
        // adjustment through, which leaves ArchiveQty at 7 − 5 = 2.
        var task = await app.Ok("LogisticsTaskService", "Edit", new { id = app.One<long>("SELECT Id FROM LogisticsTask WHERE SourceOrder = @key AND LogisticsDevice = 1", new { key }) });
        task["LogisticsStatus"] = 40;
        await app.Ok("LogisticsTaskService", "Update", new { model = task });
        await app.Ok("StocktakeDifferenceService", "StockTakeBathAdjust", adjust);
        Assert.Equal(2m, app.One<decimal>("SELECT ArchiveQty FROM Inventory WHERE Id = @stock", new { stock }));
    }
}
