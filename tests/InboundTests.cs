/*
 * Drives the warehouse inbound flow end to end through service calls on the shared WmsApp fixture,
 * then checks the outcome in the database and in the requests Wcs.StandIn.Received collects under
 * each path. Site builds the station location IN, the storage location 010203 (STK) and the
 * stacker SC-IB once per test run, and the other helpers and tests reuse them. Pallet builds a
 * receipt line with a pallet on it, and PutawayTask plans that pallet's route and creates its
 * logistics task. NewTask inserts tasks directly for the task-status tests. app.Ok is used where a
 * call has to succeed and its payload is read, app.Call or app.Msg where a refusal is checked, and
 * app.One for single-value SQL reads. All tests share one database, so each uses its own LPN, SKU
 * and external key, and its lookups by these values find only its own rows.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace Wms.Tests;

/// <summary>Inbound: receipts, palletizing, the put-away task to the WCS stand-in and its callbacks, through the route.</summary>
[Collection("wms")]
public class InboundTests(WmsApp app)
{
    /// <summary>
    /// Guards the one-time setup in Site. It is a SemaphoreSlim because the setup awaits service
    /// calls, which a lock statement cannot span. It is static, like site, because xUnit builds a
    /// new InboundTests instance for every test, and instance fields would not carry the setup
    /// over.
    /// </summary>
    private static readonly SemaphoreSlim SiteLock = new(1, 1);
    /// <summary>
    /// Ids of the storage area, the station location and the storage location once Site has built
    /// them, and null until then. Execute reads it directly, so a test must reach Site (for example
    /// through NewTask) before calling Execute.
    /// </summary>
    private static (int Area, int Station, int Storage)? site;

    /// <summary>
    /// Adds a location through LocationService and reads its Id back by code within the zone, since
    /// the Add reply is not used. type goes to LocationType, station to StationCode and lane to
    /// Lane; layer 1 and group "1" are fixed.
    /// </summary>
    private async Task<int> NewLocation(int zone, string code, string station, int type, int lane)
    {
        await app.Ok("LocationService", "Add", new { model = new { ZoneId = zone, LocationCode = code, StationCode = station, LocationType = type, Lane = lane, Layer = 1, Group = "1", Enabled = 1 } });
        return app.One<int>("SELECT Id FROM Location WHERE LocationCode = @code AND ZoneId = @zone", new { code, zone });
    }

    /// <summary>The inbound station IN (station area) and the storage location STK (lane 1 of the storage area, served by a stacker), as the route template IN-STK names them.</summary>
    private async Task<(int Area, int Station, int Storage)> Site()
    {
        // A caller arriving while another is building the site waits here. It then finds site set
        // and returns it instead of adding the areas a second time.
        await SiteLock.WaitAsync();
        try
        {
            // Cached after the first full build, so every later test shares these ids and the rows
            // behind them.
            if (site != null) return site.Value;
            // Two areas: IB-ST holds the station, and IB-AS holds the storage location and the
            // stacker. Site returns IB-AS as Area.
            await app.Ok("AreaService", "Add", new { model = new { WhseId = 1, AreaCode = "IB-ST", AreaName = "stations", AreaType = 10 } });
            await app.Ok("AreaService", "Add", new { model = new { WhseId = 1, AreaCode = "IB-AS", AreaName = "storage", AreaType = 1 } });
            // Area ids are read back by code because the Add replies are not used.
            var stationArea = app.One<int>("SELECT Id FROM Area WHERE AreaCode = 'IB-ST'");
            var area = app.One<int>("SELECT Id FROM Area WHERE AreaCode = 'IB-AS'");
            // One single-cell zone per area, both on lane 1.
            foreach (var (a, code) in new[] { (stationArea, "IBZ-ST"), (area, "IBZ-AS") })
                await app.Ok("ZoneService", "Add", new { model = new { AreaId = a, ZoneCode = code, ZoneName = code, ZoneType = 1, Lane = 1, Rows = "1", Columns = "1", Layers = "1", Enabled = 1 } });
            // Station location 010001 with station code IN and lane 0; IN is the loading place
            // that receipts and route paths name.
            var station = await NewLocation(app.One<int>("SELECT Id FROM Zone WHERE ZoneCode = 'IBZ-ST'"), "010001", "IN", 2, 0);
            // Storage location 010203 with station code STK on lane 1. The tests expect the WCS to
            // receive this code as 1-2-3.
            var storage = await NewLocation(app.One<int>("SELECT Id FROM Zone WHERE ZoneCode = 'IBZ-AS'"), "010203", "STK", 1, 1);
            // Stacker SC-IB serves lane 1 of the storage area, the lane of location 010203;
            // NewTask uses its id as DoDevice.
            await app.Ok("FacilityService", "Add", new { model = new { FacilityCode = "SC-IB", AreaId = area, Lane = 1, FacilityType = "STACKER", FacilityStatus = "Normal", MultiTask = 100, Enabled = 1 } });
            // Only the storage area's id is kept, because the station area id is needed only while
            // building.
            site = (area, station, storage);
            return site.Value;
        }
        finally
        {
            // Released in finally, so a failing setup step does not leave later tests waiting on
            // the semaphore.
            SiteLock.Release();
        }
    }

    /// <summary>A receipt of one line through Create, and a pallet of it through PalletizeService.Add; returns the pallet as stored.</summary>
    private async Task<JToken> Pallet(string lpn, int qty = 10)
    {
        // Receipts are created in the storage area. Their places IN and STK make up the route
        // template IN-STK that PutawayTask looks up.
        var (area, _, _) = await Site();
        var receipt = await app.Ok("ReceiptService", "Create", new { model = new { ReceiptHeader = new { AreaId = area, PlaceOfLoading = "IN", PlaceOfDischarge = "STK", Details = new[] { new { Sku = "SKU-" + lpn, QtyExpected = qty, Lpn = lpn } } } } });
        // The line id comes from the Create reply, and the pallet hangs under that line through
        // ParentId.
        var detailId = (long)receipt["ReceiptHeader"]["Details"][0]["Id"];
        // Adding the pallet also raises the line's QtyReceived by qty, as the P5-REC test checks.
        await app.Ok("PalletizeService", "Add", new { model = new { ParentId = detailId, Lpn = lpn, Qty = qty, LocOfLoading = "IN", LocOfDischarge = "STK" } });
        // Looked up by LPN, so each caller must pass an LPN that no other test uses. The generated
        // PalletizeKey is then read by Id for the detail row.
        var id = app.One<long>("SELECT Id FROM Palletize WHERE Lpn = @lpn", new { lpn });
        var key = app.One<string>("SELECT PalletizeKey FROM Palletize WHERE Id = @id", new { id });
        // One level-1 detail with barcode lpn-1 and the full quantity; the pallet detail test
        // finds its row by that barcode.
        await app.Ok("PalletizeDetailService", "Add", new { model = new { ParentId = id, PalletizeKey = key, Level = 1, Sku = "SKU-" + lpn, Lpn = lpn, Barcode = lpn + "-1", Qty = qty } });
        // Edit returns the stored record with Id, ParentId, Lpn and both places. PutawayTask sends
        // this record back as the route model, and tests change it and send it to Update.
        return await app.Ok("PalletizeService", "Edit", new { id });
    }

    /// <summary>Plans the pallet's route from the template and creates its put-away task.</summary>
    private async Task<long> PutawayTask(JToken pallet)
    {
        // The route is planned from the pallet's LocOfLoading and LocOfDischarge (IN and STK), and
        // the returned paths feed straight into task creation.
        var paths = await app.Ok("ReceiptService", "GetReceiptPathRote", new { model = pallet });
        await app.Ok("ReceiptService", "ReceiptLogisticsTask", new { model = new { LogisticsTaskPaths = paths, PalletizeEntity = pallet } });
        // Read by LPN, which works only while this pallet has a single task.
        return app.One<long>("SELECT Id FROM LogisticsTask WHERE Lpn = @lpn", new { lpn = (string)pallet["Lpn"] });
    }

    private int TaskStatus(long id) => app.One<int>("SELECT LogisticsStatus FROM LogisticsTask WHERE Id = @id", new { id });

    [Fact]
    public async Task A_pallet_walks_from_receipt_through_the_stacker_into_stock()
    {
        // Full put-away: route and task from the pallet, the task issued to the stacker, a finish
        // callback, then the stock report.
        var (_, station, storage) = await Site();
        var pallet = await Pallet("P5-WALK");
        var task = await PutawayTask(pallet);
        // The task's destination is the storage location chosen by the IN-STK route.
        Assert.Equal(storage, app.One<int>("SELECT LocTo FROM LogisticsTask WHERE Id = @task", new { task }));

        // An empty model issues the pending stacker tasks. The request for this task carries the
        // station as 1--1 and location 010203 as 1-2-3, and the task moves to status 20.
        await app.Ok("LogisticsTaskService", "STDStackerTask", new { model = new { } });
        Assert.Contains(Wcs.StandIn.Received["wcs/stacker-task"], r => (string)r["taskId"] == task.ToString() && (string)r["posCode"] == "1--1" && (string)r["targetPos"] == "1-2-3");
        Assert.Equal(20, TaskStatus(task));

        // State 2 in the WCS callback puts the task at status 40 and leaves TakeUpType 2 on the
        // storage location.
        await app.Ok("LogisticsTaskService", "STDStackerTaskStatus", new { model = new { taskNo = task.ToString(), state = 2, lpn = "P5-WALK" } });
        Assert.Equal(40, TaskStatus(task));
        Assert.Equal(2, app.One<int>("SELECT TakeUpType FROM Location WHERE Id = @storage", new { storage }));

        // Reporting the pallet at the storage location writes inventory for P5-WALK there, with
        // the pallet's default quantity of 10 counted as in process.
        await app.Ok("PalletizeService", "PalletizeReport", new { palletizeId = (long)pallet["Id"], locId = storage });
        Assert.Equal(10m, app.One<decimal>("SELECT QtyPalletizeInProcess FROM Inventory WHERE LocId = @storage AND Lpn = 'P5-WALK'", new { storage }));
    }

    [Fact]
    public async Task Receipts_are_added_listed_by_status_edited_and_deleted_with_their_pallets()
    {
        var (area, _, _) = await Site();
        await app.Ok("ReceiptService", "Add", new { model = new { AreaId = area, ExternReceiptKey = "EXT-33" } });
        var id = app.One<long>("SELECT Id FROM Receipt WHERE ExternReceiptKey = 'EXT-33'");
        // Query without paging returns every row, so the new receipt is found among all receipts.
        // A receipt that was just added is listed under status 10.
        Assert.Contains((await app.Ok("ReceiptService", "Query", new { model = new { IsPaging = false } }))["Rows"], r => (long)r["Id"] == id);
        Assert.Contains((await app.Ok("ReceiptService", "QueryByReceiptStatus", new { status = 10 }))["Rows"], r => (long)r["Id"] == id);
        // Edit returns the stored receipt, which is changed and sent back whole to Update.
        var edit = await app.Ok("ReceiptService", "Edit", new { id });
        edit["Remarks"] = "edited";
        await app.Ok("ReceiptService", "Update", new { model = edit });
        Assert.Equal("edited", app.One<string>("SELECT Remarks FROM Receipt WHERE Id = @id", new { id }));

        var pallet = await Pallet("P5-DEL");
        // The pallet's ParentId is the receipt line, so the receipt id is read from that line.
        var receipt = app.One<long>("SELECT ParentId FROM ReceiptDetail WHERE Id = @d", new { d = (long)pallet["ParentId"] });
        // Deleting the receipt sets the Deleted flag on its pallet rather than removing the row,
        // and Edit of the receipt then fails.
        await app.Ok("ReceiptService", "Delete", new { id = receipt });
        Assert.Equal(1, app.One<int>("SELECT Deleted FROM Palletize WHERE Id = @p", new { p = (long)pallet["Id"] }));
        Assert.False((bool)(await app.Call("ReceiptService", "Edit", new { id = receipt }))["Successful"]);

        // A bound receipt's pallet has ParentId = its receipt's id; here that equals the line id of the receipt deleted.
        var next = app.One<long>("SELECT GREATEST((SELECT MAX(Id) FROM Receipt), (SELECT MAX(Id) FROM ReceiptDetail)) + 1");
        app.One<int>("ALTER TABLE Receipt AUTO_INCREMENT = @next; ALTER TABLE ReceiptDetail AUTO_INCREMENT = @line; SELECT 1", new { next, line = next + 1 });
        var other = await app.Ok("ReceiptService", "Create", new { model = new { ReceiptHeader = new { AreaId = area, Details = new[] { new { Sku = "S33", QtyExpected = 1 } } } } });
        await app.Ok("ReceiptService", "Create", new { model = new { ReceiptHeader = new { AreaId = area, Tactics = "10031004", Details = new[] { new { Sku = "S33", QtyExpected = 2, Lpn = "P5-BIND" } } } } });
        // Deleting other, whose line id equals the bound pallet's ParentId, must still leave
        // P5-BIND undeleted.
        await app.Ok("ReceiptService", "Delete", new { id = (long)other["ReceiptHeader"]["Id"] });
        Assert.Equal(0, app.One<int>("SELECT Deleted FROM Palletize WHERE Lpn = 'P5-BIND'"));
    }

    [Fact]
    public async Task A_receipt_or_pallet_with_an_open_logistics_task_is_not_deleted()
    {
        var pallet = await Pallet("P5-OPEN");
        await PutawayTask(pallet);
        var receipt = app.One<long>("SELECT ParentId FROM ReceiptDetail WHERE Id = @d", new { d = (long)pallet["ParentId"] });
        // The open put-away task created by PutawayTask blocks deleting both the receipt and the
        // pallet, with the same message for each.
        Assert.Equal("入库单存在未结案物流调度任务！", (string)(await app.Call("ReceiptService", "Delete", new { id = receipt }))["Msg"]);
        Assert.Equal("入库单存在未结案物流调度任务！", (string)(await app.Call("PalletizeService", "Delete", new { id = (long)pallet["Id"] }))["Msg"]);
    }

    [Fact]
    public async Task A_receipt_is_cancelled_through_the_erp_once()
    {
        var (area, _, _) = await Site();
        await app.Ok("ReceiptService", "Add", new { model = new { AreaId = area, ExternReceiptKey = "EXT-34" } });
        var id = app.One<long>("SELECT Id FROM Receipt WHERE ExternReceiptKey = 'EXT-34'");
        // Cancelled sends the external key as uuid, with zdel X, to the ERP path. A second call is
        // refused with a message naming EXT-34.
        await app.Ok("ReceiptService", "Cancelled", new { model = new { Id = id } });
        Assert.Contains(Wcs.StandIn.Received["erp/receipt-cancel"], r => (string)r["uuid"] == "EXT-34" && (string)r["zdel"] == "X");
        Assert.Equal("取消失败：入库单EXT-34已取消", (string)(await app.Call("ReceiptService", "Cancelled", new { model = new { Id = id } }))["Msg"]);
    }

    [Fact]
    public async Task A_receipt_is_created_with_its_lines_once_per_external_key()
    {
        var (area, _, _) = await Site();
        var model = new { ReceiptHeader = new { AreaId = area, ExternReceiptKey = "EXT-35", Details = new[] { new { Sku = "S35", QtyExpected = 4 }, new { Sku = "S35b", QtyExpected = 6 } } } };
        var created = await app.Ok("ReceiptService", "Create", new { model });
        // Lines are numbered from 1 in the order given.
        Assert.Equal(new short[] { 1, 2 }, created["ReceiptHeader"]["Details"].Select(d => (short)d["ReceiptLine"]));
        Assert.Equal(2, app.One<int>("SELECT COUNT(*) FROM ReceiptDetail WHERE ReceiptKey = @k", new { k = (string)created["ReceiptHeader"]["ReceiptKey"] }));
        // Sending the same model again is refused because external key EXT-35 already exists.
        Assert.Equal("外部单号【EXT-35】，数据已存在", (string)(await app.Call("ReceiptService", "Create", new { model }))["Msg"]);
    }

    [Fact]
    public async Task With_the_sku_check_the_stored_lines_take_the_name_and_pack_of_the_sku_master()
    {
        var (area, _, _) = await Site();
        await app.Ok("SkuMasterDataService", "Add", new { model = new { Sku = "S35d", SkuName = "Bolt M8", PackKey = "5-2-1-1" } });
        // With Tactics 1002 the stored line takes SkuName and PackKey from the sku master entry
        // S35d, although the request gives only Sku. CONCAT checks both values in one read.
        var created = await app.Ok("ReceiptService", "Create", new { model = new { ReceiptHeader = new { AreaId = area, Tactics = "1002", Details = new[] { new { Sku = "S35d", QtyExpected = 1 } } } } });
        Assert.Equal("Bolt M8 5-2-1-1", app.One<string>("SELECT CONCAT(SkuName, ' ', PackKey) FROM ReceiptDetail WHERE ReceiptKey = @k", new { k = (string)created["ReceiptHeader"]["ReceiptKey"] }));
    }

    [Fact]
    public async Task With_auto_binding_a_created_receipt_is_received_onto_one_pallet_per_line()
    {
        var (area, _, _) = await Site();
        // With Tactics 1004 the created receipt is received at once. QtyReceived equals
        // QtyExpected (3), and one pallet of 3 gets Lottable03 as ReceiptKey-Lpn, so a key K gives
        // K-P5-AUTO.
        var created = await app.Ok("ReceiptService", "Create", new { model = new { ReceiptHeader = new { AreaId = area, Tactics = "1004", Details = new[] { new { Sku = "S35c", QtyExpected = 3, Lpn = "P5-AUTO" } } } } });
        var key = (string)created["ReceiptHeader"]["ReceiptKey"];
        Assert.Equal(3m, app.One<decimal>("SELECT QtyReceived FROM ReceiptDetail WHERE ReceiptKey = @key", new { key }));
        Assert.Equal(3m, app.One<decimal>("SELECT Qty FROM Palletize WHERE ReceiptKey = @key", new { key }));
        Assert.Equal(key + "-P5-AUTO", app.One<string>("SELECT Lottable03 FROM Palletize WHERE ReceiptKey = @key", new { key }));
        // Bound to the receipt, the one pallet takes the first line's LPN the same way.
        key = (string)(await app.Ok("ReceiptService", "Create", new { model = new { ReceiptHeader = new { AreaId = area, Tactics = "10031004", Details = new[] { new { Sku = "S35c", QtyExpected = 1, Lpn = "P5-AUTOB" } } } } }))["ReceiptHeader"]["ReceiptKey"];
        Assert.Equal(key + "-P5-AUTOB", app.One<string>("SELECT Lottable03 FROM Palletize WHERE ReceiptKey = @key", new { key }));
    }

    [Fact]
    public async Task A_receipt_is_imported_from_excel()
    {
        var (area, _, _) = await Site();
        // A unique temp file name keeps repeated runs from writing to the same file.
        var path = Path.Combine(Path.GetTempPath(), $"receipt-{Guid.NewGuid():N}.xlsx");
        // The sheet has a title row, a caption row and a row of field names before the two data
        // rows, both under external key EXT-XLS.
        var rows = new List<Dictionary<string, object>>
        {
            new() { ["A"] = "入库单", ["B"] = "", ["C"] = "", ["D"] = "", ["E"] = "", ["F"] = "" },
            new() { ["A"] = "仓库", ["B"] = "库区", ["C"] = "外部单号", ["D"] = "装货位置", ["E"] = "物料", ["F"] = "数量" },
            new() { ["A"] = "WhseId", ["B"] = "AreaId", ["C"] = "ExternReceiptKey", ["D"] = "PlaceOfLoading", ["E"] = "Sku", ["F"] = "QtyExpected" },
            new() { ["A"] = 1, ["B"] = area, ["C"] = "EXT-XLS", ["D"] = "IN", ["E"] = "S-X1", ["F"] = 2 },
            new() { ["A"] = 1, ["B"] = area, ["C"] = "EXT-XLS", ["D"] = "IN", ["E"] = "S-X2", ["F"] = 5 }
        };
        // printHeader false stops MiniExcel from writing the dictionary keys A to F as an extra
        // first row, so the file starts with the title row.
        MiniExcelLibs.MiniExcel.SaveAs(path, rows, printHeader: false);
        await app.Ok("ReceiptService", "ExcelImport", new { model = new { FilePath = path } });
        // Both data rows end up as lines under receipts with key EXT-XLS.
        Assert.Equal(2, app.One<int>("SELECT COUNT(*) FROM ReceiptDetail d JOIN Receipt r ON r.Id = d.ParentId WHERE r.ExternReceiptKey = 'EXT-XLS'"));
    }

    [Fact]
    public async Task The_inbound_route_comes_from_the_places_and_a_task_needs_known_stations()
    {
        await Site();
        // With only the loading place given, one path comes back, and its start station is marked
        // Next.
        var loadingOnly = await app.Ok("ReceiptService", "GetReceiptPathRote", new { model = new { PalletizeKey = "K", LocOfLoading = "IN" } });
        Assert.True((bool)loadingOnly.Single()["StartStation"]["Next"]);
        // That path has no usable end station, so task creation fails with an empty station code
        // and type in the message.
        Assert.Equal("入库调度任务创建执行异常=>站点代码【】，站点类型【】找不到有效的站点数据", (string)(await app.Call("ReceiptService", "ReceiptLogisticsTask", new { model = new { LogisticsTaskPaths = loadingOnly, PalletizeEntity = new { Lpn = "P5-LOAD" } } }))["Msg"]);
        // A model that gives neither place is refused outright.
        Assert.EndsWith("装货位置和卸货位置未维护", (string)(await app.Call("ReceiptService", "GetReceiptPathRote", new { model = new { PalletizeKey = "K" } }))["Msg"]);
        // The template code is the loading and discharge places joined by a hyphen: IN and NOWHERE
        // look for IN-NOWHERE, just as IN and STK give IN-STK.
        Assert.Contains("未找到路线模板类型【入库】模板代码【IN-NOWHERE】", (string)(await app.Call("ReceiptService", "GetReceiptPathRote", new { model = new { LocOfLoading = "IN", LocOfDischarge = "NOWHERE" } }))["Msg"]);

        // A hand-built path whose end station NOWHERE does not exist. The message names that code
        // and the label for StationType 3.
        var paths = new[] { new { NodeType = 0, StartStation = new { StationType = 1, StationCode = "IN", Next = true }, EndStation = new { StationType = 3, StationCode = "NOWHERE", Next = false } } };
        var reply = await app.Call("ReceiptService", "ReceiptLogisticsTask", new { model = new { LogisticsTaskPaths = paths, PalletizeEntity = new { Lpn = "P5-NONE" } } });
        Assert.Equal("入库调度任务创建执行异常=>站点代码【NOWHERE】，站点类型【存储区】找不到有效的站点数据", (string)reply["Msg"]);
    }

    [Fact]
    public async Task Receiving_task_lists_show_the_lines_left_to_palletize()
    {
        var (area, _, _) = await Site();
        var created = await app.Ok("ReceiptService", "Create", new { model = new { ReceiptHeader = new { AreaId = area, Details = new[] { new { Sku = "S37", QtyExpected = 8, Ctn = "CTN37" }, new { Sku = "S37b", QtyExpected = 2, Ctn = "CTN37" } } } } });
        var key = (string)created["ReceiptHeader"]["ReceiptKey"];
        // PalletizeTaskList has a row per receipt line with the quantity still to palletize. Here
        // that is the full 8, since nothing has been palletized yet.
        var list = await app.Ok("ReceiptService", "PalletizeTaskList", new { model = new { IsPaging = false } });
        Assert.Equal(8m, (decimal)list["Rows"].Single(r => (string)r["ReceiptKey"] == key && (string)r["Sku"] == "S37")["Qty"]);
        var data = await app.Ok("ReceiptService", "PalletizeTaskData", new { model = new { IsPaging = false } });
        // PalletizeTaskData has a single row for the receipt, even though it has two lines.
        Assert.Single(data["Rows"], r => (string)r["ReceiptKey"] == key);
    }

    [Fact]
    public async Task Receipt_lines_are_added_after_the_last_line_and_looked_up()
    {
        var (area, _, _) = await Site();
        var created = await app.Ok("ReceiptService", "Create", new { model = new { ReceiptHeader = new { AreaId = area, Details = new[] { new { Sku = "S38", QtyExpected = 1 } } } } });
        var id = (long)created["ReceiptHeader"]["Id"];
        var key = (string)created["ReceiptHeader"]["ReceiptKey"];
        // A line added to an existing receipt takes the next number after the last line, here 2.
        await app.Ok("ReceiptDetailService", "Add", new { model = new { ParentId = id, Sku = "S38", QtyExpected = 5 } });
        var lines = (await app.Ok("ReceiptDetailService", "QueryByReceiptKey", new { key }))["Rows"];
        Assert.Equal(new[] { 1, 2 }, lines.Select(l => (int)l["ReceiptLine"]).OrderBy(l => l));
        // Total 2 counts both S38 lines, which holds only while no other test uses S38.
        Assert.Equal(2, (int)(await app.Ok("ReceiptDetailService", "QueryReciptDetailAsync", new { sku = "S38" }))["Total"]);
        Assert.Contains((await app.Ok("ReceiptDetailService", "QueryDGAsync", new { sku = "S38" }))["Rows"], r => (decimal)r["QtyExpected"] == 5);
        var lineId = (long)lines.First()["Id"];
        var edit = await app.Ok("ReceiptDetailService", "Edit", new { id = lineId });
        edit["Lottable04"] = "L38";
        await app.Ok("ReceiptDetailService", "Update", new { model = edit });
        Assert.Equal("L38", app.One<string>("SELECT Lottable04 FROM ReceiptDetail WHERE Id = @lineId", new { lineId }));
        await app.Ok("ReceiptDetailService", "Delete", new { id = lineId });
        // ParentId -1 matches no receipt, so Add returns the library's not-exists message.
        Assert.Equal(ResultModelNotExists, (string)(await app.Call("ReceiptDetailService", "Add", new { model = new { ParentId = -1, Sku = "S38" } }))["Msg"]);
    }

    /// <summary>
    /// Read from ResultModel.NotExists rather than written out, so the tests follow the library's
    /// text.
    /// </summary>
    private static readonly string ResultModelNotExists = SysaTro.Lib.Utils.Core.Result.ResultModel.NotExists.Msg;

    [Fact]
    public async Task A_pallet_record_adds_to_the_received_quantity_and_is_deleted_with_its_details()
    {
        var pallet = await Pallet("P5-REC", 4);
        var detail = (long)pallet["ParentId"];
        // Pallet with quantity 4 sets the line's QtyReceived to 4.
        Assert.Equal(4m, app.One<decimal>("SELECT QtyReceived FROM ReceiptDetail WHERE Id = @detail", new { detail }));
        Assert.Contains((await app.Ok("PalletizeService", "Query", new { model = new { IsPaging = false } }))["Rows"], r => (string)r["Lpn"] == "P5-REC");
        // The pallet record from Edit is changed and sent back whole to Update.
        pallet["Remarks"] = "r39";
        await app.Ok("PalletizeService", "Update", new { model = pallet });
        var id = (long)pallet["Id"];
        Assert.Equal("r39", app.One<string>("SELECT Remarks FROM Palletize WHERE Id = @id", new { id }));
        await app.Ok("PalletizeService", "Delete", new { id });
        // MIN(Deleted) = 1 shows that every detail of the pallet was flagged, not just one.
        Assert.Equal(1, app.One<int>("SELECT MIN(Deleted) FROM PalletizeDetail WHERE ParentId = @id", new { id }));
    }

    [Fact]
    public async Task Palletizing_by_box_counts_pieces_and_refuses_more_than_is_pending()
    {
        var (area, _, _) = await Site();
        var created = await app.Ok("ReceiptService", "Create", new { model = new { ReceiptHeader = new { AreaId = area, Details = new[] { new { Sku = "S40", QtyExpected = 20 } } } } });
        var detail = (long)created["ReceiptHeader"]["Details"][0]["Id"];
        // One level-1 detail counted in boxes under pack 5-2-1-1; the service converts boxes to
        // pieces.
        object Model(string lpn, int boxes) => new
        {
            PalletizeHeader = new { ParentId = detail, Lpn = lpn, PackKey = "5-2-1-1" },
            Details = new[] { new { Level = 1, Barcode = lpn + "-B1", Qty = boxes } }
        };
        await app.Ok("PalletizeService", "PalletizeList", new { model = Model("P5-BOX", 1) });
        // One box under 5-2-1-1 counts as 10 pieces, both for the pallet and for the line's
        // QtyReceived.
        Assert.Equal(10m, app.One<decimal>("SELECT Qty FROM Palletize WHERE Lpn = 'P5-BOX'"));
        Assert.Equal(10m, app.One<decimal>("SELECT QtyReceived FROM ReceiptDetail WHERE Id = @detail", new { detail }));
        // The same LPN a second time is refused.
        Assert.Equal("条码P5-BOX已存在组盘任务中!", await app.Msg("PalletizeService", "PalletizeList", new { model = Model("P5-BOX", 1) }));
        // Two boxes are 20 pieces, more than the 20 - 10 = 10 still pending on the line, so the
        // quantity is refused.
        Assert.Equal("此次收货数量不能大于待收货数量", (string)(await app.Call("PalletizeService", "PalletizeList", new { model = Model("P5-BOX2", 2) }))["Msg"]);
    }

    [Fact]
    public async Task Pallets_are_created_for_one_lpn_and_a_used_lpn_is_refused()
    {
        var (area, _, _) = await Site();
        var created = await app.Ok("ReceiptService", "Create", new { model = new { ReceiptHeader = new { AreaId = area, Details = new[] { new { Sku = "S40c", QtyExpected = 6 } } } } });
        var detail = (long)created["ReceiptHeader"]["Details"][0]["Id"];
        // Two pallet headers with the same LPN in one request are both accepted, so 2 + 3 = 5 of
        // the 6 expected are received.
        var model = new { PalletizeHeader = new[] { new { Id = 0, ParentId = detail, Lpn = "P5-NEW", Qty = 2 }, new { Id = 0, ParentId = detail, Lpn = "P5-NEW", Qty = 3 } } };
        await app.Ok("PalletizeService", "PalletizeCreate", new { model });
        Assert.Equal(5m, app.One<decimal>("SELECT QtyReceived FROM ReceiptDetail WHERE Id = @detail", new { detail }));
        // Repeating the request is refused, since P5-NEW is now in use. ExistLpn fails for it and
        // succeeds for an LPN never used.
        Assert.Equal("托盘条码P5-NEW已存在组盘任务中，请检查!", (string)(await app.Call("PalletizeService", "PalletizeCreate", new { model }))["Msg"]);
        Assert.Equal("条码P5-NEW已存在组盘任务中!", (string)(await app.Call("PalletizeService", "ExistLpn", new { lpn = "P5-NEW" }))["Msg"]);
        await app.Ok("PalletizeService", "ExistLpn", new { lpn = "P5-UNUSED" });
    }

    [Fact]
    public async Task The_lines_of_a_carton_are_palletized_onto_one_lpn()
    {
        var (area, _, _) = await Site();
        var created = await app.Ok("ReceiptService", "Create", new { model = new { ReceiptHeader = new { AreaId = area, Details = new[] { new { Sku = "S40d", QtyExpected = 3, Ctn = "CTN40" }, new { Sku = "S40e", QtyExpected = 4, Ctn = "CTN40" } } } } });
        var key = (string)created["ReceiptHeader"]["ReceiptKey"];
        // Every line with carton CTN40 goes onto P5-CTN, so its Palletize rows sum to 3 + 4 = 7
        // pieces.
        await app.Ok("PalletizeService", "PalletizeAdd", new { model = new { ReceiptKey = key, Lpn = "P5-CTN", Ctn = "CTN40" } });
        Assert.Equal(7m, app.One<decimal>("SELECT SUM(Qty) FROM Palletize WHERE Lpn = 'P5-CTN'"));
        Assert.Equal("托盘条码P5-CTN已存在组盘任务中", (string)(await app.Call("PalletizeService", "PalletizeAdd", new { model = new { ReceiptKey = key, Lpn = "P5-CTN", Ctn = "CTN40" } }))["Msg"]);
        // A carton for which the receipt has no lines is refused, with a message naming the
        // receipt key and the carton.
        Assert.Equal($"收货单{key}无托批次CTN-NONE的收货明细", (string)(await app.Call("PalletizeService", "PalletizeAdd", new { model = new { ReceiptKey = key, Lpn = "P5-CTN2", Ctn = "CTN-NONE" } }))["Msg"]);
    }

    [Fact]
    public async Task A_batch_of_pallets_is_put_away_into_stock_at_once()
    {
        await Site();
        // A second storage location in the IB-AS zone, so this test's stock does not land on
        // 010203.
        var loc = await NewLocation(app.One<int>("SELECT Id FROM Zone WHERE ZoneCode = 'IBZ-AS'"), "010305", "STK-41", 1, 1);
        // This local Pallet hides the class's Pallet method inside the test. It builds one batch
        // entry with ToLoc and Tactics 2001 and no receipt.
        object Pallet(string lpn, int? toLoc) => new { PalletizeHeader = new { Lpn = lpn, Sku = "S41", Qty = 6, ToLoc = toLoc, Tactics = "2001", Details = new[] { new { Level = 1, Sku = "S41", Barcode = lpn + "-1", Qty = 6 } } } };
        // BatchCreate writes the pallet straight into stock at ToLoc: inventory of 6, one
        // InventoryDetail joined by lot, and S41 set as the location's Sku.
        await app.Ok("PalletizeService", "BatchCreate", new { model = new { BatchPalletizeHeader = new { BatchPalletizeLists = new[] { Pallet("P5-B1", loc) } } } });
        Assert.Equal("P5-B1", app.One<string>("SELECT Lpn FROM Inventory WHERE LocId = @loc AND Qty = 6", new { loc }));
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM InventoryDetail d JOIN Inventory i ON i.Lot = d.InventoryLot WHERE i.Lpn = 'P5-B1'"));
        Assert.Equal("S41", app.One<string>("SELECT Sku FROM Location WHERE Id = @loc", new { loc }));
        // ToLoc -5 matches no location. The refusal message nests the batch, inventory and
        // location errors in that order.
        var reply = await app.Call("PalletizeService", "BatchCreate", new { model = new { BatchPalletizeHeader = new { BatchPalletizeLists = new[] { Pallet("P5-B2", -5) } } } });
        Assert.Equal("批次组盘提交执行异常=>写入库存执行异常=>找不到组盘上架储位ID【-5】对应的储位信息", (string)reply["Msg"]);
    }

    [Fact]
    public async Task Pallet_details_are_listed_edited_and_deleted()
    {
        var pallet = await Pallet("P5-DET");
        // The single row with barcode P5-DET-1, which is the detail the Pallet helper adds.
        var row = (await app.Ok("PalletizeDetailService", "Query", new { model = new { IsPaging = false } }))["Rows"].Single(r => (string)r["Barcode"] == "P5-DET-1");
        var id = (long)row["Id"];
        var edit = await app.Ok("PalletizeDetailService", "Edit", new { id });
        edit["Sn"] = "SN43";
        await app.Ok("PalletizeDetailService", "Update", new { model = edit });
        Assert.Equal("SN43", app.One<string>("SELECT Sn FROM PalletizeDetail WHERE Id = @id", new { id }));
        await app.Ok("PalletizeDetailService", "Delete", new { id });
        // After Delete, the detail can no longer be opened with Edit.
        Assert.False((bool)(await app.Call("PalletizeDetailService", "Edit", new { id }))["Successful"]);
    }

    /// <summary>
    /// Id of stacker SC-IB, which exists only after Site has run.
    /// </summary>
    private long Facility() => app.One<long>("SELECT Id FROM Facility WHERE FacilityCode = 'SC-IB'");

    /// <summary>A logistics task from the station IN to the storage location STK, inserted through BatchCreate (which does not skip repeats).</summary>
    private async Task<long> NewTask(string lpn, int device, int type, int status, string refTaskId = "")
    {
        // Site runs first, so that Facility and later Execute calls can rely on it.
        var (area, station, storage) = await Site();
        // Every task runs from the station IN to storage location 010203 on stacker SC-IB; device,
        // type and status come from the caller.
        var task = new { WhseId = 1, AreaId = area, LogisticsDevice = device, Lpn = lpn, SourceOrder = "SO-" + lpn, LogisticsType = type, LogisticsStatus = status, LocFrom = station, LocTo = storage, DoDevice = (int)Facility(), RefTaskId = refTaskId, Group = "G" };
        await app.Ok("LogisticsTaskService", "BatchCreate", new { model = new { BatchLogisticsTaskHeader = new { BatchLogisticsTasks = new[] { task } } } });
        // MAX(Id) picks the newest task for the LPN, since some tests insert several tasks with
        // one LPN.
        return app.One<long>("SELECT MAX(Id) FROM LogisticsTask WHERE Lpn = @lpn", new { lpn });
    }

    /// <summary>
    /// Builds the STDStackerExecuteTask model, from the station to the storage location or to
    /// target. planeType 1 fits the type-1 tasks and 2 fits the type-2 task. It reads site.Value,
    /// so Site must already have run.
    /// </summary>
    private object Execute(long task, int planeType = 1, int? target = null) => new { model = new { logisticsTaskId = task, sourceStationId = site.Value.Station, targetStationId = target ?? site.Value.Storage, planeType } };

    [Fact]
    public async Task Logistics_tasks_are_added_once_cancelled_through_the_wcs_deleted_and_batched_into_one_group()
    {
        // Add skips a task identical to one already stored, so two Adds leave one row, unlike
        // BatchCreate.
        var task = new { WhseId = 1, LogisticsDevice = 1, Lpn = "T53", LogisticsType = 3, LogisticsStatus = 10, LocFrom = 9101, LocTo = 9102 };
        await app.Ok("LogisticsTaskService", "Add", new { model = task });
        await app.Ok("LogisticsTaskService", "Add", new { model = task });
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM LogisticsTask WHERE Lpn = 'T53'"));
        var id = app.One<long>("SELECT Id FROM LogisticsTask WHERE Lpn = 'T53'");
        Assert.Contains((await app.Ok("LogisticsTaskService", "Query", new { model = new { IsPaging = false } }))["Rows"], r => (long)r["Id"] == id);
        var edit = await app.Ok("LogisticsTaskService", "Edit", new { id });
        // Setting status 50 through Update sends a cancel for the task to the WCS and stores 50.
        edit["LogisticsStatus"] = 50;
        await app.Ok("LogisticsTaskService", "Update", new { model = edit });
        Assert.Contains(Wcs.StandIn.Received["wcs/task-cancel"], r => r["TaskNo"].ToString() == id.ToString());
        Assert.Equal(50, TaskStatus(id));
        await app.Ok("LogisticsTaskService", "Delete", new { id });
        // A second Delete finds nothing and returns the not-exists message.
        Assert.Equal(ResultModelNotExists, (string)(await app.Call("LogisticsTaskService", "Delete", new { id }))["Msg"]);

        // Two tasks for one LPN with an empty Group. BatchCreate gives them a common group, so the
        // non-empty groups of T53-B count as one.
        var batch = new[] { new { Lpn = "T53-B", LocFrom = 9103, Group = "" }, new { Lpn = "T53-B", LocFrom = 9104, Group = "" } };
        await app.Ok("LogisticsTaskService", "BatchCreate", new { model = new { BatchLogisticsTaskHeader = new { BatchLogisticsTasks = batch } } });
        Assert.Equal(1, app.One<int>("SELECT COUNT(DISTINCT `Group`) FROM LogisticsTask WHERE Lpn = 'T53-B' AND `Group` <> ''"));
    }

    [Fact]
    public async Task Conveyor_tasks_are_issued_and_the_wcs_refuses_a_second_task_for_one_container()
    {
        // Two identical conveyor tasks under reference R54.
        var first = await NewTask("T54", 2, 1, 10, "R54");
        var second = await NewTask("T54", 2, 1, 10, "R54");
        // Issuing by RefTaskId sends both tasks. The WCS takes one (status 20) and refuses the
        // other for the same container, which stays at 10, and the refusal text is logged once in
        // MessageLog.
        await app.Ok("LogisticsTaskService", "STDConveyorTask", new { model = new { RefTaskId = "R54" } });
        Assert.Equal(new[] { 10, 20 }, new[] { TaskStatus(first), TaskStatus(second) }.OrderBy(s => s));
        // The conveyor request names the container, with the station codes IN and STK as its start
        // and end points.
        Assert.Contains(Wcs.StandIn.Received["wcs/conveyor-task"], r => r["containerCode"].ToString() == "T54" && r["startPoint"].ToString() == "IN" && r["endpoint"].ToString() == "STK");
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM MessageLog WHERE ResultData LIKE '%托盘T54已有任务%'"));
    }

    [Fact]
    public async Task Conveyor_status_reports_move_the_task_and_its_locations_to_finished()
    {
        var (_, station, storage) = await Site();
        var task = await NewTask("T55", 2, 5, 20);
        // State 3 moves the task from 20 to 30.
        await app.Ok("LogisticsTaskService", "STDConveyorTaskStatus", new { model = new { taskNo = task.ToString(), state = 3 } });
        Assert.Equal(30, TaskStatus(task));
        // With IsIssue false, STDConveyorTask takes a status message instead of issuing. State 2
        // finishes the task at 40 and sets the station's TakeUpType to 1.
        await app.Ok("LogisticsTaskService", "STDConveyorTask", new { model = new { ConveyorModelMessage = new { taskNo = task.ToString(), state = 2 } }, IsIssue = false });
        Assert.Equal(40, TaskStatus(task));
        Assert.Equal(1, app.One<int>("SELECT TakeUpType FROM Location WHERE Id = @station", new { station }));

        var failed = await NewTask("T55e", 2, 5, 20);
        // A state-3 report with an error code sets status 60 and writes the code and message into
        // Udf03, while the storage location shows TakeUpType 2.
        await app.Ok("LogisticsTaskService", "STDConveyorTaskStatus", new { model = new { taskNo = failed.ToString(), state = 3, errorCode = "7", errorMsg = "jam" } });
        // The LIKE result comes back as 0 or 1 and maps to the bool in the tuple.
        Assert.Equal((60, true), app.One<(int, bool)>("SELECT LogisticsStatus, Udf03 LIKE '%异常代码：7，异常信息：jam%' FROM LogisticsTask WHERE Id = @failed", new { failed }));
        Assert.Equal(2, app.One<int>("SELECT TakeUpType FROM Location WHERE Id = @storage", new { storage }));
    }

    [Fact]
    public async Task A_stacker_task_is_executed_once_its_stations_and_direction_check_and_the_wcs_accepts()
    {
        var task = await NewTask("T56", 1, 1, 10);
        // planeType 2 does not fit this type-1 task, and target 999999 is no location, so both
        // calls are refused.
        Assert.Equal("任务下发和当前设备的出库状态不符", (string)(await app.Call("LogisticsTaskService", "STDStackerExecuteTask", Execute(task, planeType: 2)))["Msg"]);
        Assert.Equal("目标点位不存在", (string)(await app.Call("LogisticsTaskService", "STDStackerExecuteTask", Execute(task, target: 999999)))["Msg"]);
        // A valid execute issues the task (status 20) and sends taskType 1 to the stacker.
        await app.Ok("LogisticsTaskService", "STDStackerExecuteTask", Execute(task));
        Assert.Equal(20, TaskStatus(task));
        Assert.Contains(Wcs.StandIn.Received["wcs/stacker-task"], r => r["taskId"].ToString() == task.ToString() && r["taskType"].ToString() == "1");

        var again = await NewTask("T56", 1, 1, 10);
        // The WCS refuses a second task for T56 while the first is open. Its reply, naming the
        // first task's id, is passed into the message.
        Assert.Equal($"WMS任务下发WCS失败，WCS：托盘T56已有任务{task}", (string)(await app.Call("LogisticsTaskService", "STDStackerExecuteTask", Execute(again)))["Msg"]);
    }

    [Fact]
    public async Task An_issued_inbound_conveyor_task_is_sent_to_the_wcs_by_its_stations()
    {
        var task = await NewTask("T58", 2, 1, 20);
        // STDEquipmentTask sends a task already at status 20 on to the conveyor path.
        await app.Ok("LogisticsTaskService", "STDEquipmentTask", new { model = new { LogisticsTaskId = task } });
        Assert.Contains(Wcs.StandIn.Received["wcs/conveyor-task"], r => r["taskId"].ToString() == task.ToString());
        var waiting = await NewTask("T58b", 2, 1, 10);
        // A task still at 10 is refused.
        Assert.Equal("任务状态错误，非【任务下发】状态", (string)(await app.Call("LogisticsTaskService", "STDEquipmentTask", new { model = new { LogisticsTaskId = waiting } }))["Msg"]);
    }

    [Fact]
    public async Task Tasks_are_cancelled_before_and_after_issue_but_not_once_finished()
    {
        var ready = await NewTask("T59a", 1, 1, 10);
        // A task not yet issued is cancelled directly to 50.
        await app.Ok("LogisticsTaskService", "STDTaskCancel", new { entity = new { Id = ready } });
        Assert.Equal(50, TaskStatus(ready));

        var issued = await NewTask("T59b", 1, 1, 10);
        await app.Ok("LogisticsTaskService", "STDStackerExecuteTask", Execute(issued));
        // An issued task is also cancelled to 50, and the stacker is told with taskState 4.
        await app.Ok("LogisticsTaskService", "STDTaskCancel", new { entity = new { Id = issued } });
        Assert.Equal(50, TaskStatus(issued));
        Assert.Contains(Wcs.StandIn.Received["wcs/stacker-task"], r => r["taskId"].ToString() == issued.ToString() && r["taskState"].ToString() == "4");

        var finished = await NewTask("T59c", 1, 1, 40);
        // A task at 40, which the test treats as finished, cannot be cancelled.
        Assert.Equal("任务状态不满足取消条件", (string)(await app.Call("LogisticsTaskService", "STDTaskCancel", new { entity = new { Id = finished } }))["Msg"]);
    }

    [Fact]
    public async Task A_stacker_task_reported_executing_is_completed_by_hand_through_the_wcs_and_its_status_callback()
    {
        var storage = (await Site()).Storage;
        var task = await NewTask("T59d", 1, 2, 10);
        // A type-2 task executed with planeType 2. At status 20 it does not yet count as
        // executing, so manual completion is refused.
        await app.Ok("LogisticsTaskService", "STDStackerExecuteTask", Execute(task, planeType: 2));
        Assert.Equal("任务状态是执行中的才可以手动完成", (string)(await app.Call("LogisticsTaskService", "STDTaskManual", new { entity = new { Id = task } }))["Msg"]);
        // A status message with IsIssue false and state 3 moves the task to 30 and sets TakeUpType
        // 2 on the storage location.
        await app.Ok("LogisticsTaskService", "STDStackerTask", new { model = new { StackerModelMessage = new { taskNo = task.ToString(), state = 3 } }, IsIssue = false });
        Assert.Equal(30, TaskStatus(task));
        Assert.Equal(2, app.One<int>("SELECT TakeUpType FROM Location WHERE Id = @storage", new { storage }));
        // Counts the server connections open on this test database.
        const string connections = "SELECT COUNT(*) FROM information_schema.PROCESSLIST WHERE DB = DATABASE()";
        var open = app.One<int>(connections);
        // A callback for a task id that matches nothing still succeeds. The connection count must
        // be the same before and after, so this path leaves no extra connection open.
        await app.Ok("LogisticsTaskService", "STDStackerTaskStatus", new { model = new { taskNo = "999999", state = 2 } });
        Assert.Equal(open, app.One<int>(connections));
        // Manual completion of the executing task finishes it at 40 and sets the location back to
        // TakeUpType 1. A second call succeeds, with the already-closed text as its payload.
        await app.Ok("LogisticsTaskService", "STDTaskManual", new { entity = new { Id = task } });
        Assert.Equal(40, TaskStatus(task));
        Assert.Equal(1, app.One<int>("SELECT TakeUpType FROM Location WHERE Id = @storage", new { storage }));
        Assert.Equal("任务已结案", (string)await app.Ok("LogisticsTaskService", "STDTaskManual", new { entity = new { Id = task } }));

        // TaskManual forwards the task id to the WCS manual-finish path.
        await app.Ok("LogisticsTaskService", "TaskManual", new { model = new { Id = task } });
        Assert.Contains(Wcs.StandIn.Received["wcs/manual-finish"], r => r["Id"].ToString() == task.ToString());
    }

    [Fact]
    public async Task An_executing_conveyor_task_is_completed_by_hand_through_the_wcs_and_its_status_callback()
    {
        var storage = (await Site()).Storage;
        var task = await NewTask("T59e", 2, 5, 10, "R59e");
        // Issued by RefTaskId, then state 3 moves the conveyor task on and sets TakeUpType 2 on
        // the storage location.
        await app.Ok("LogisticsTaskService", "STDConveyorTask", new { model = new { RefTaskId = "R59e" } });
        await app.Ok("LogisticsTaskService", "STDConveyorTaskStatus", new { model = new { taskNo = task.ToString(), state = 3 } });
        Assert.Equal(2, app.One<int>("SELECT TakeUpType FROM Location WHERE Id = @storage", new { storage }));
        // Manual completion finishes the task at 40, sets the location back to 1 and sends the WCS
        // the task with taskState 2.
        await app.Ok("LogisticsTaskService", "STDTaskManual", new { entity = new { Id = task } });
        Assert.Equal(40, TaskStatus(task));
        Assert.Equal(1, app.One<int>("SELECT TakeUpType FROM Location WHERE Id = @storage", new { storage }));
        Assert.Contains(Wcs.StandIn.Received["wcs/conveyor-task"], r => r["taskId"].ToString() == task.ToString() && r["taskState"].ToString() == "2");
    }

    [Fact]
    public async Task A_putaway_zone_is_chosen_and_a_system_receipt_reserves_its_empty_location()
    {
        await Site();
        // A new area with its own stacker, zone and one empty location, so the zone choice and the
        // reservation cannot fall on the IB-AS locations.
        await app.Ok("AreaService", "Add", new { model = new { WhseId = 1, AreaCode = "IB-60", AreaName = "putaway", AreaType = 1 } });
        var area = app.One<int>("SELECT Id FROM Area WHERE AreaCode = 'IB-60'");
        await app.Ok("FacilityService", "Add", new { model = new { FacilityCode = "SC-60", AreaId = area, Lane = 1, FacilityType = "STACKER", FacilityStatus = "Normal", MultiTask = 10, Enabled = 1 } });
        await app.Ok("ZoneService", "Add", new { model = new { AreaId = area, ZoneCode = "IBZ-60", ZoneName = "IBZ-60", ZoneType = 1, Lane = 1, Rows = "1", Columns = "1", Layers = "1", Enabled = 1 } });
        var zoneId = app.One<int>("SELECT Id FROM Zone WHERE ZoneCode = 'IBZ-60'");
        var loc = await NewLocation(zoneId, "020101", "", 1, 1);
        var zone = await app.Ok("ZoneService", "Get", new { id = zoneId });
        // With one zone in the list, that zone comes back; the reply is the zone itself, read
        // through app.Call.
        var chosen = await app.Call("LogisticsTaskService", "GetUsableZoneInList", new { listZone = new[] { zone }, height = "" });
        Assert.Equal(zoneId, (int)chosen["Id"]);

        // CreateReceipt builds a system receipt for container P5-SYS. It reserves the zone's empty
        // location by writing the LPN onto it and adds one pallet record.
        await app.Ok("LogisticsTaskService", "CreateReceipt", new { skuMaster = new { Sku = "S60", SkuName = "sys" }, zoneEntiy = zone, wcsModel = new { StartPoint = "IN", ContainerCode = "P5-SYS" } });
        Assert.Equal("P5-SYS", app.One<string>("SELECT Lpn FROM Location WHERE Id = @loc", new { loc }));
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM Palletize WHERE Lpn = 'P5-SYS'"));
        // The zone's only location is now taken, so a second container is refused with a message
        // that starts with the target zone id.
        Assert.StartsWith("目标储区ID：", (string)(await app.Call("LogisticsTaskService", "CreateReceipt", new { skuMaster = new { Sku = "S60" }, zoneEntiy = zone, wcsModel = new { StartPoint = "IN", ContainerCode = "P5-SYS2" } }))["Msg"]);
    }

    [Fact]
    public async Task A_pallet_is_moved_by_hand_between_two_storage_locations()
    {
        var (area, _, _) = await Site();
        var zone = app.One<int>("SELECT Id FROM Zone WHERE ZoneCode = 'IBZ-AS'");
        // Two storage locations in the IB-AS zone, neither with a station code.
        await app.Ok("LocationService", "Add", new { model = new { ZoneId = zone, LocationCode = "010407", LocationType = 1, LocationSize = 1, Lane = 1, Layer = 1, Enabled = 1 } });
        await app.Ok("LocationService", "Add", new { model = new { ZoneId = zone, LocationCode = "010409", LocationType = 1, LocationSize = 1, Lane = 1, Layer = 1, Enabled = 1 } });
        var from = app.One<int>("SELECT Id FROM Location WHERE LocationCode = '010407'");
        var pallet = new { PalletizeHeader = new { Lpn = "P5-MOVE", Sku = "S61", Qty = 2, ToLoc = from, Tactics = "2001", Details = new[] { new { Level = 1, Sku = "S61", Barcode = "P5-MOVE-1", Qty = 2 } } } };
        // BatchCreate puts P5-MOVE into stock at 010407 without creating a task.
        await app.Ok("PalletizeService", "BatchCreate", new { model = new { BatchPalletizeHeader = new { BatchPalletizeLists = new[] { pallet } } } });

        // A move by location codes. The stacker is sent 1-4-7 to 1-4-9, and the target location
        // takes the LPN at once.
        await app.Ok("LogisticsTaskService", "STDManualMoveTask", new { model = new { AreaId = area, Layer = 1, LocFrom = "010407", LocTo = "010409" } });
        // The LPN is read from the source location rather than assumed.
        var lpn = app.One<string>("SELECT Lpn FROM Location WHERE LocationCode = '010407'");
        Assert.Contains(Wcs.StandIn.Received["wcs/stacker-task"], r => r["containerCode"].ToString() == lpn && r["posCode"].ToString() == "1-4-7" && r["targetPos"].ToString() == "1-4-9");
        Assert.Equal(lpn, app.One<string>("SELECT Lpn FROM Location WHERE LocationCode = '010409'"));
        // The source location now has a task, so a second move from it is refused.
        Assert.Equal("起始储位【010407】有任务,不可移库", (string)(await app.Call("LogisticsTaskService", "STDManualMoveTask", new { model = new { AreaId = area, Layer = 1, LocFrom = "010407", LocTo = "010409" } }))["Msg"]);

        // Once finished, the stock and the pallet are at the target.
        var task = app.One<long>("SELECT Id FROM LogisticsTask WHERE Lpn = @lpn AND LogisticsType = 3", new { lpn });
        // State 2 with issend false finishes the move. The source location's Lpn is emptied, the
        // target keeps the LPN and the S61 stock moves to 010409.
        await app.Ok("LogisticsTaskService", "STDStackerTaskStatus", new { model = new { taskNo = task.ToString(), state = 2 }, issend = false });
        Assert.Equal(("", lpn), app.One<(string, string)>("SELECT (SELECT Lpn FROM Location WHERE Id = @from), (SELECT Lpn FROM Location WHERE LocationCode = '010409')", new { from }));
        Assert.Equal("010409", app.One<string>("SELECT l.LocationCode FROM Inventory i JOIN Location l ON l.Id = i.LocId WHERE i.Sku = 'S61'"));
        // An unknown source location code is refused.
        Assert.Equal("起始储位【NOWHERE】找不到有效储位数据", (string)(await app.Call("LogisticsTaskService", "STDManualMoveTask", new { model = new { AreaId = area, Layer = 1, LocFrom = "NOWHERE", LocTo = "010409" } }))["Msg"]);
    }
}
