/*
 * Tests the outbound flow end to end by calling the warehouse services by name through the shared
 * WmsApp and then reading the database back with SQL. The private helpers build on each other in a
 * fixed order: FlatStore or Store lays out locations and stations, Stock puts goods on a location,
 * Shipment raises an order, and only then can allocation, picking or logistics calls run. Each
 * test uses its own code (OB1 to OB14) for areas, SKUs and lots, so tests that share the one
 * WmsApp keep their rows apart. WithTactic changes the shared WmsConfig only while its body runs.
 */
using MiniExcelLibs;
using Newtonsoft.Json.Linq;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Infrastructure;
using Xunit;

namespace Wms.Tests;

/// <summary>Outbound through the route: shipments, allocation against stock, picking.</summary>
[Collection("wms")]
public class OutboundTests(WmsApp app)
{
    /// <summary>A flat area with one initialised zone; returns the area id and the first location id.</summary>
    private async Task<(int area, int loc)> FlatStore(string code, int areaType = 2)
    {
        // Only the area id and the first location id are kept; the middle element is not needed
        // for a plain store.
        var (area, _, locations) = await app.Store(code, areaType);
        // Callers use this first location as the one that holds stock and as the base for finding
        // its lane.
        return (area, locations[0]);
    }

    /// <summary>A store as FlatStore makes it, whose lane has the out port {code}-OUT, and the pick station PICK-{area} or the given one (the orders' PlaceOfLoading) of the same group and layer, added to a shipment area; returns the area, the first location and the out port.</summary>
    private async Task<(int area, int loc, int port)> Store(string code, int areaType = 2, string stationCode = null)
    {
        // The order matters: the stock location must exist before its lane can be searched for an
        // out port below.
        var (area, loc) = await FlatStore(code, areaType);
        // A second area of type 10 is created only for its station zone, the middle element, which
        // receives the pick station on the next steps.
        var (_, stations, _) = await app.Store(code + "S", 10);
        // The port is the location with the highest Id in the same zone and lane as the stock
        // location, so it lies on that location's lane.
        var port = app.One<int>("SELECT MAX(Id) FROM Location WHERE ZoneId = (SELECT ZoneId FROM Location WHERE Id = @loc) AND Lane = (SELECT Lane FROM Location WHERE Id = @loc)", new { loc });
        // Group set to the code and Layer 1 are the link to the pick station added next, which
        // carries the same group and layer.
        await app.EditLocation(port, l => { l["StationCode"] = code + "-OUT"; l["LocationType"] = 3; l["Group"] = code; l["Layer"] = 1; });
        // The default station code "PICK-{area}" matches the PlaceOfLoading that Shipment uses by
        // default, so orders raised with Shipment find this station without extra arguments.
        await app.Ok("LocationService", "Add", new { model = new { ZoneId = stations, LocationCode = code + "-P", StationCode = stationCode ?? "PICK-" + area, LocationType = 3, Group = code, Layer = 1 } });
        return (area, loc, port);
    }

    /// <summary>Stock of a SKU on a location, with one barcode row of the same lot.</summary>
    private async Task<long> Stock(int area, int loc, string sku, decimal qty, int holdFlag = 1)
    {
        // All names derive from the SKU: for "SKU-OB11" the lot is "LOT-SKU-OB11", the receipt lot
        // "RLOT-SKU-OB11", the LPN "LPN-SKU-OB11"; the last test finds its shipment by that
        // receipt lot.
        var lot = "LOT-" + sku;
        await app.Ok("InventoryService", "Add", new { model = new { WhseId = 1, AreaId = area, LocId = loc, StorerKey = "OWN", Sku = sku, SkuName = sku, Lot = lot, ReceiptLot = "R" + lot, Lpn = "LPN-" + sku, Qty = qty, HoldFlag = holdFlag, QcFlag = 1 } });
        // The barcode row is tied to the stock through the lot and carries the full quantity, so
        // picking can list barcode "BC-{sku}" against it.
        await app.Ok("InventoryDetailService", "Add", new { model = new { InventoryLot = lot, Sku = sku, Barcode = "BC-" + sku, Qty = qty, Enabled = 1 } });
        // The Id is looked up by lot, which is unique per SKU as built here; extra rows that tests
        // add for the same SKU use a lot ending in "B".
        return app.One<long>("SELECT Id FROM Inventory WHERE Lot = @lot", new { lot });
    }

    /// <summary>
    /// Creates a shipment header with one detail line through Create and returns the new header Id
    /// read from the response; PlaceOfLoading defaults to "PICK-{area}", the pick station that
    /// Store adds.
    /// </summary>
    private async Task<long> Shipment(int area, string sku, decimal qty, string extern_ = "", string place = null, string discharge = null)
    {
        // Create takes header and lines together, so the single detail line is nested under the
        // header in the request.
        var created = await app.Ok("ShipmentService", "Create", new
        {
            model = new { ShipmentHeader = new { WhseId = 1, AreaId = area, StorerKey = "OWN", ExternShipmentKey = extern_, PlaceOfLoading = place ?? "PICK-" + area, PlaceOfDischarge = discharge, Details = new[] { new { Sku = sku, OriginalQty = qty } } } }
        });
        return (long)created["ShipmentHeader"]["Id"];
    }

    /// <summary>
    /// Reads ShipmentKey through Edit, because Picking and LogisticsTask rows point at a shipment
    /// by key, not by Id.
    /// </summary>
    private async Task<string> Key(long shipment) => (string)(await app.Ok("ShipmentService", "Edit", new { id = shipment }))["ShipmentKey"];

    /// <summary>Runs the body with a global tactic switched on.</summary>
    private async Task WithTactic(WorkflowStep step, int tactic, Func<Task> body)
    {
        // The config object comes from the provider and is shared, so adding to its list changes
        // what every service call sees while the body runs.
        var config = app.Service<IConfigProvider>().Get<WmsConfig>();
        // The tactic number is passed through as given and cast to the enum type.
        var entry = new TacticsConfiguration { WorkflowStep = step, StepTactics = (WorkflowTactics)tactic, Enabled = Enabled.Enable };
        config.TacticsConfig.Add(entry);
        // The finally removes the same entry instance even when an assertion in the body throws,
        // so the tactic never stays on for later tests.
        try { await body(); }
        finally { config.TacticsConfig.Remove(entry); }
    }

    /// <summary>
    /// Covers header maintenance by Add, Query, Edit and Update, then batch line adding and its
    /// refusals, and finally delete.
    /// </summary>
    [Fact]
    public async Task Shipments_are_maintained_with_batch_lines_and_deleted_with_their_lines()
    {
        var (area, _) = await FlatStore("OB2");
        await app.Ok("ShipmentService", "Add", new { model = new { AreaId = area, StorerKey = "OWN", ExternShipmentKey = "EXT-OB2" } });
        // An unpaged Query returns all rows, and the external key picks out the one just added.
        var id = (long)(await app.Ok("ShipmentService", "Query", new { model = new { IsPaging = false } }))["Rows"].Single(r => (string)r["ExternShipmentKey"] == "EXT-OB2")["Id"];
        var edit = await app.Ok("ShipmentService", "Edit", new { id });
        // The request to Add carried no WhseId, yet Edit reports warehouse 1, so the warehouse is
        // filled in from the area.
        Assert.Equal(1, (int)edit["WhseId"]);
        edit["Remarks"] = "changed";
        await app.Ok("ShipmentService", "Update", new { model = edit });
        // Exactly one 'Creating' row for the shipment key must exist after Add plus Update, so
        // Update does not log a second creation.
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM TransmitLog WHERE TransmitLogKey = @key AND EventName = 'Creating'", new { key = (string)edit["ShipmentKey"] }));

        await app.Ok("ShipmentService", "STDBatchAddDetail", new { model = new { ShipmentDetailList = new[] { new { ParentId = id, Sku = "A", OriginalQty = 1 }, new { ParentId = 0L, Sku = "B", OriginalQty = 2 } } } });
        Assert.Equal(2, app.One<int>("SELECT COUNT(*) FROM ShipmentDetail WHERE ParentId = @id AND ShipmentLine IN (1, 2)", new { id }));
        // An empty line list is refused with a message rather than an exception, which is why Call
        // is used to read Msg.
        Assert.Equal("参数为空", (string)(await app.Call("ShipmentService", "STDBatchAddDetail", new { model = new { ShipmentDetailList = Array.Empty<object>() } }))["Msg"]);
        // A ParentId that matches no header is refused.
        Assert.Equal("找不到出库单头信息", (string)(await app.Call("ShipmentService", "STDBatchAddDetail", new { model = new { ShipmentDetailList = new[] { new { ParentId = 999999L, Sku = "A" } } } }))["Msg"]);
        // An area id with no warehouse behind it is refused before any header is written.
        Assert.Equal("未找到仓库", (string)(await app.Call("ShipmentService", "Add", new { model = new { AreaId = 999999 } }))["Msg"]);

        await app.Ok("ShipmentService", "Delete", new { id });
        // Lines are counted with Deleted = 0, so deleting the header must mark every one of its
        // lines deleted as well.
        Assert.Equal(0, app.One<int>("SELECT COUNT(*) FROM ShipmentDetail WHERE ParentId = @id AND Deleted = 0", new { id }));
    }

    /// <summary>
    /// Area type 1 with a stacker on lane 1 and a conveyor at the out port; allocation must produce
    /// two chained logistics tasks.
    /// </summary>
    [Fact]
    public async Task An_order_in_a_stacker_area_is_allocated_along_its_route_template_into_logistics_tasks_issued_to_the_wcs_and_then_not_deleted()
    {
        // The pick station is named "PICK" here, and the shipment below sets PlaceOfLoading to the
        // same code so the route can end at it.
        var (area, loc, port) = await Store("OB3", 1, "PICK");
        await app.Ok("FacilityService", "Add", new { model = new { FacilityCode = "SC-OB3", AreaId = area, Lane = 1, FacilityType = "STACKER", FacilityStatus = "Normal", MultiTask = 10, Enabled = 1 } });
        // The conveyor is bound to the out port location, the point where the crane's task ends
        // and its own task starts.
        await app.Ok("FacilityService", "Add", new { model = new { FacilityCode = "CV-OB3", LocationId = port, FacilityType = 2, DischargeMode = 1, MultiTask = 10, Enabled = 1 } });
        await Stock(area, loc, "SKU-OB3", 5);
        var shipment = await Shipment(area, "SKU-OB3", 5, place: "PICK", discharge: "DOCK");
        await app.Ok("ShipmentService", "STDAllocate", new { model = new { ShipmentId = shipment } });
        var key = await Key(shipment);
        // The crane task, device 1, runs from the stock location to the out port; One fails the
        // test if no such row exists.
        var crane = app.One<long>("SELECT Id FROM LogisticsTask WHERE SourceOrder = @key AND LogisticsDevice = 1 AND LocFrom = @loc AND LocTo = @port", new { key, loc, port });
        // The conveyor task, device 2, starts at the same out port, which links the two legs of
        // the route.
        var conveyor = app.One<long>("SELECT Id FROM LogisticsTask WHERE SourceOrder = @key AND LogisticsDevice = 2 AND LocFrom = @port", new { key, port });

        await app.Ok("LogisticsTaskService", "STDStackerTask", new { model = new { } });
        // The request sent to the stacker endpoint must carry the crane task's Id as taskId,
        // together with the asserted source and target positions.
        Assert.Contains(Wcs.StandIn.Received["wcs/stacker-task"], r => (string)r["taskId"] == crane.ToString() && (string)r["posCode"] == "1-1-1" && (string)r["targetPos"] == "2-2-2");
        await app.Ok("LogisticsTaskService", "STDConveyorTask", new { model = new { } });
        // The conveyor request uses station codes: the out port's "OB3-OUT" as start and the pick
        // station "PICK" as end.
        Assert.Contains(Wcs.StandIn.Received["wcs/conveyor-task"], r => (string)r["taskId"] == conveyor.ToString() && (string)r["startPoint"] == "OB3-OUT" && (string)r["endpoint"] == "PICK");
        // Both tasks must reach status 20 after their issue calls.
        Assert.Equal((20, 20), app.One<(int, int)>("SELECT (SELECT LogisticsStatus FROM LogisticsTask WHERE Id = @crane), (SELECT LogisticsStatus FROM LogisticsTask WHERE Id = @conveyor)", new { crane, conveyor }));

        // While the logistics tasks are open, deleting the shipment is refused with the same
        // message as deleting its picking below.
        Assert.Equal("出库单存在未结案物流调度任务！", (string)(await app.Call("ShipmentService", "Delete", new { id = shipment }))["Msg"]);
        // The picking is found by the lot that Stock derived for this SKU.
        var picking = app.One<long>("SELECT Id FROM Picking WHERE Lot = 'LOT-SKU-OB3'");
        Assert.Equal("出库单存在未结案物流调度任务！", (string)(await app.Call("PickingService", "Delete", new { id = picking }))["Msg"]);
    }

    /// <summary>
    /// Two stock rows share one LPN, so they sit on one pallet; a single crane task moves both, and
    /// cancelling it must release all 8 units.
    /// </summary>
    [Fact]
    public async Task Cancelling_an_allocated_crane_task_gives_back_every_picking_of_its_pallet()
    {
        var (area, loc, _) = await Store("OB12", 1);
        await app.Ok("FacilityService", "Add", new { model = new { FacilityCode = "SC-OB12", AreaId = area, Lane = 1, FacilityType = "STACKER", FacilityStatus = "Normal", MultiTask = 10, Enabled = 1 } });
        await Stock(area, loc, "SKU-OB12", 4);
        // The second row uses lot "LOT-SKU-OB12B" but the same LPN as the Stock row, and it holds
        // 4 units, so together they cover the order of 8.
        await app.Ok("InventoryService", "Add", new { model = new { WhseId = 1, AreaId = area, LocId = loc, StorerKey = "OWN", Sku = "SKU-OB12", Lot = "LOT-SKU-OB12B", Lpn = "LPN-SKU-OB12", Qty = 4, QcFlag = 1 } });
        var shipment = await Shipment(area, "SKU-OB12", 8);
        await app.Ok("ShipmentService", "STDAllocate", new { model = new { ShipmentId = shipment } });
        // 8 = 4 + 4, so both rows must be allocated for this line.
        Assert.Equal(8m, app.One<decimal>("SELECT Qtyallocated FROM ShipmentDetail WHERE ParentId = @shipment", new { shipment }));
        // Only one crane task is expected for the pallet, since One reads a single Id for device
        // 1.
        var crane = app.One<long>("SELECT Id FROM LogisticsTask WHERE SourceOrder = @key AND LogisticsDevice = 1", new { key = await Key(shipment) });
        await app.Ok("LogisticsTaskService", "STDTaskCancel", new { entity = new { Id = crane } });
        // After the cancel the allocated quantity is back to 0, so the pickings from both lots
        // were returned, not only one.
        Assert.Equal(0m, app.One<decimal>("SELECT Qtyallocated FROM ShipmentDetail WHERE ParentId = @shipment", new { shipment }));
    }

    /// <summary>
    /// A route template that starts at a station group "4612" is used by one order; the template
    /// must still resolve afterwards.
    /// </summary>
    [Fact]
    public async Task An_order_along_a_station_group_template_leaves_the_template_to_the_next_order()
    {
        // The pick station gets code "4612", the same code that the template's first stop names as
        // a station group.
        var (area, loc, port) = await Store("OB13", 1, "4612");
        await app.Ok("FacilityService", "Add", new { model = new { FacilityCode = "SC-OB13", AreaId = area, Lane = 1, FacilityType = "STACKER", FacilityStatus = "Normal", MultiTask = 10, Enabled = 1 } });
        await app.Ok("FacilityService", "Add", new { model = new { FacilityCode = "CV-OB13", LocationId = port, FacilityType = 2, DischargeMode = 1, MultiTask = 10, Enabled = 1 } });
        // The location with station code "4612" also gets Grid "4612".
        await app.EditLocation(app.One<int>("SELECT Id FROM Location WHERE StationCode = '4612'"), l => l["Grid"] = "4612");
        var route = new List<PathStation> { new() { StationType = StationType.StationGroup, StationCode = "4612" }, new() { StationType = StationType.Station, StationCode = "DOCK" } };
        // The template is added to the shared config for the rest of the run, and its route goes
        // from the group "4612" to station "DOCK".
        app.Service<IConfigProvider>().Get<WmsConfig>().PathTemplateConfig.Add(new PathTemplateConfiguration { Path = "4612-DOCK", PathType = PathType.Onbound, Enabled = Enabled.Enable, PathRoute = route });
        await Stock(area, loc, "SKU-OB13", 5);
        // The shipment's PlaceOfLoading and PlaceOfDischarge, "4612" and "DOCK", match the
        // template path "4612-DOCK".
        await app.Ok("ShipmentService", "STDAllocate", new { model = new { ShipmentId = await Shipment(area, "SKU-OB13", 5, place: "4612", discharge: "DOCK") } });
        // The test passes if the same template still resolves after the allocation above has used
        // it.
        await app.Ok("PathRoute", "ResolvePathTemplate", new { path = "4612-DOCK", pathType = PathType.Onbound });
    }

    [Fact]
    public async Task The_header_check_is_asked_of_the_rule_service_when_the_tactic_is_on()
    {
        // A plain store is enough here, since only header checks are tested.
        var (area, _) = await FlatStore("OB4");
        await WithTactic(WorkflowStep.NodePoint, 9002, async () =>
        {
            // With tactic 9002 on, an empty StorerKey is refused with the message the header check
            // returns.
            Assert.Equal("货主不能为空", (string)(await app.Call("ShipmentService", "Add", new { model = new { AreaId = area, StorerKey = "" } }))["Msg"]);
            // The same Add with a StorerKey passes, so the check refuses only the empty value.
            await app.Ok("ShipmentService", "Add", new { model = new { AreaId = area, StorerKey = "OWN" } });
        });
    }

    [Fact]
    public async Task A_duplicate_external_key_or_an_unknown_pick_station_is_refused_and_a_sheet_is_imported()
    {
        // FlatStore adds no pick station, yet the Shipment below is created in this type 2 area,
        // so Create checks the station only for the type 1 area further down.
        var (area, _) = await FlatStore("OB5");
        await Shipment(area, "SKU-OB5", 1, "EXT-OB5");
        // A second Create with the same ExternShipmentKey is refused and names the key in the
        // message.
        Assert.Equal("出库单【EXT-OB5】已存在!", (string)(await app.Call("ShipmentService", "Create", new { model = new { ShipmentHeader = new { AreaId = area, ExternShipmentKey = "EXT-OB5", Details = new[] { new { Sku = "X", OriginalQty = 1 } } } } }))["Msg"]);
        var (asrs, _) = await FlatStore("OB5A", 1);
        // In a type 1 area an unknown PlaceOfLoading is refused at Create; only the end of the
        // message is compared.
        Assert.EndsWith("找不到输送组、层", (string)(await app.Call("ShipmentService", "Create", new { model = new { ShipmentHeader = new { AreaId = asrs, PlaceOfLoading = "NO-SUCH", Details = new[] { new { Sku = "X", OriginalQty = 1 } } } } }))["Msg"]);

        // A fresh name under the temp folder keeps runs from writing over each other's sheet.
        var path = Path.Combine(Path.GetTempPath(), $"shipments-{Guid.NewGuid():N}.xlsx");
        // The sheet has three header rows before the data: a title, the column captions, and the
        // field names that map each column to a model property; the data rows start on the fourth
        // row.
        var rows = new List<Dictionary<string, object>>
        {
            new() { ["A"] = "出库单", ["B"] = "", ["C"] = "", ["D"] = "", ["E"] = "" },
            new() { ["A"] = "库区", ["B"] = "外部单号", ["C"] = "货主", ["D"] = "物料", ["E"] = "数量" },
            new() { ["A"] = "AreaId", ["B"] = "ExternShipmentKey", ["C"] = "StorerKey", ["D"] = "Sku", ["E"] = "OriginalQty" },
            new() { ["A"] = area, ["B"] = "EXT-XLS", ["C"] = "OWN", ["D"] = "S1", ["E"] = 3 },
            new() { ["A"] = area, ["B"] = "EXT-XLS", ["C"] = "OWN", ["D"] = "S2", ["E"] = 4 }
        };
        // printHeader is off, so the dictionary keys A to E are not written and the first sheet
        // row is the title row above.
        MiniExcel.SaveAs(path, rows, printHeader: false);
        await app.Ok("ShipmentService", "ExcelImport", new { model = new { FilePath = path } });
        // Both data rows share "EXT-XLS", and the count of 2 lines is checked across the shipments
        // with that key.
        Assert.Equal(2, app.One<int>("SELECT COUNT(*) FROM ShipmentDetail d JOIN Shipment s ON s.Id = d.ParentId WHERE s.ExternShipmentKey = 'EXT-XLS'"));
    }

    /// <summary>
    /// Held stock and short stock must both be refused with no picking left behind, and an unknown
    /// pick station is refused at allocation.
    /// </summary>
    [Fact]
    public async Task Held_or_short_stock_or_an_unknown_pick_station_is_not_allocated()
    {
        var (area, loc, _) = await Store("OB6");
        // HoldFlag 0 puts 10 units on hold, so an order of 4 finds none available.
        await Stock(area, loc, "SKU-OB6H", 10, holdFlag: 0);
        // Only 2 units are on hand for an order of 4.
        await Stock(area, loc, "SKU-OB6S", 2);
        foreach (var sku in new[] { "SKU-OB6H", "SKU-OB6S" })
        {
            var shipment = await Shipment(area, sku, 4);
            // Both cases end with the same message, and the check below shows a refused allocation
            // leaves no Picking row for the order.
            Assert.EndsWith("可用库存不足", (string)(await app.Call("ShipmentService", "STDAllocate", new { model = new { ShipmentId = shipment } }))["Msg"]);
            Assert.Equal(0, app.One<int>("SELECT COUNT(*) FROM Picking WHERE ShipmentKey = @key", new { key = await Key(shipment) }));
        }
        // One unit of SKU-OB6S is covered by the 2 on hand, so this refusal can only come from the
        // station "NO-SUCH".
        var nowhere = await Shipment(area, "SKU-OB6S", 1, place: "NO-SUCH");
        Assert.Contains("站点编码：【NO-SUCH】，不存在或站点类型不是出库口或出入口", (string)(await app.Call("ShipmentService", "STDAllocate", new { model = new { ShipmentId = nowhere } }))["Msg"]);
    }

    /// <summary>
    /// Pre-allocating 4 of 10 splits the stock row: the original keeps 6 and a new row of the same
    /// SKU holds 4 as expected quantity.
    /// </summary>
    [Fact]
    public async Task Pre_allocation_reserves_a_split_of_the_stock()
    {
        var (area, loc) = await FlatStore("OB7");
        var inventory = await Stock(area, loc, "SKU-OB7", 10);
        var shipment = await Shipment(area, "SKU-OB7", 4);
        await app.Ok("ShipmentService", "STDPreAllocate", new { model = new { ShipmentId = shipment } });
        // The original row drops from 10 to 6.
        Assert.Equal(6m, app.One<decimal>("SELECT Qty FROM Inventory WHERE Id = @inventory", new { inventory }));
        // The split row is found as the other row of the same SKU.
        Assert.Equal(4m, app.One<decimal>("SELECT QtyExpected FROM Inventory WHERE Sku = 'SKU-OB7' AND Id <> @inventory", new { inventory }));
        // The order line records the 4 units as pre-allocated.
        Assert.Equal(4m, app.One<decimal>("SELECT QtypreAllocated FROM ShipmentDetail WHERE ParentId = @shipment", new { shipment }));
    }

    /// <summary>
    /// Each SKU gets a row of 4 and a row of 10, 14 units in all, and an order of 8 must take
    /// exactly 8 across them, not whole rows.
    /// </summary>
    [Fact]
    public async Task A_line_covered_by_several_stock_rows_takes_only_what_it_needs()
    {
        var (area, loc, _) = await Store("OB14");
        foreach (var sku in new[] { "SKU-OB14A", "SKU-OB14P" })
        {
            await Stock(area, loc, sku, 4);
            // This second row has lot "LOT-{sku}B" but the same LPN as the Stock row, so both rows
            // are on one pallet.
            await app.Ok("InventoryService", "Add", new { model = new { WhseId = 1, AreaId = area, LocId = loc, StorerKey = "OWN", Sku = sku, Lot = "LOT-" + sku + "B", Lpn = "LPN-" + sku, Qty = 10, QcFlag = 1 } });
        }
        await app.Ok("ShipmentService", "STDAllocate", new { model = new { ShipmentId = await Shipment(area, "SKU-OB14A", 8) } });
        // The sum over both rows must be 8, not 14.
        Assert.Equal(8m, app.One<decimal>("SELECT SUM(QtyAllocated) FROM Inventory WHERE Sku = 'SKU-OB14A'"));
        await app.Ok("ShipmentService", "STDPreAllocate", new { model = new { ShipmentId = await Shipment(area, "SKU-OB14P", 8) } });
        // Pre-allocation is held to the same rule: 8 units expected in total.
        Assert.Equal(8m, app.One<decimal>("SELECT SUM(QtyExpected) FROM Inventory WHERE Sku = 'SKU-OB14P'"));
        // Two lines on one stock row: the second takes what the first's split left.
        await Stock(area, loc, "SKU-OB14Q", 10);
        // The two lines total 10, the full stock row, so the second line can only be met from what
        // the first line's split left, 10 - 4 = 6.
        var lines = new[] { new { Sku = "SKU-OB14Q", OriginalQty = 4m }, new { Sku = "SKU-OB14Q", OriginalQty = 6m } };
        // Create is called directly because the Shipment helper sends only one line.
        var two = await app.Ok("ShipmentService", "Create", new { model = new { ShipmentHeader = new { WhseId = 1, AreaId = area, StorerKey = "OWN", PlaceOfLoading = "PICK-" + area, Details = lines } } });
        await app.Ok("ShipmentService", "STDPreAllocate", new { model = new { ShipmentId = (long)two["ShipmentHeader"]["Id"] } });
        // 4 + 6 = 10 expected units shows the second line found the remainder of the split row.
        Assert.Equal(10m, app.One<decimal>("SELECT SUM(QtyExpected) FROM Inventory WHERE Sku = 'SKU-OB14Q'"));
    }

    /// <summary>
    /// Two orders are allocated by the batch call and a third by the task call; all three must hold
    /// stock.
    /// </summary>
    [Fact]
    public async Task Batch_and_task_allocation_allocate_every_open_order()
    {
        var (area, loc, _) = await Store("OB8");
        // Each of the three SKUs has 5 on hand, more than the 3 each order needs.
        foreach (var sku in new[] { "SKU-OB8A", "SKU-OB8B", "SKU-OB8C" }) await Stock(area, loc, sku, 5);
        await Shipment(area, "SKU-OB8A", 3);
        await Shipment(area, "SKU-OB8B", 3);
        // The batch call takes no arguments and must allocate both open orders.
        await app.Ok("ShipmentService", "STDBatchAllocate");
        var third = await Shipment(area, "SKU-OB8C", 3);
        // The shipment Id, not its key, is passed as the shipmentKey string.
        await app.Ok("ShipmentService", "STDAutoAllocateTask", new { shipmentKey = $"{third}" });
        // 3 orders of 3 units give 9; the LIKE pattern matches the three SKUs ending in one
        // character, A, B and C.
        Assert.Equal(9m, app.One<decimal>("SELECT SUM(QtyAllocated) FROM Inventory WHERE Sku LIKE 'SKU-OB8_'"));
    }

    [Fact]
    public async Task A_picking_order_is_created_with_its_lines_and_needs_a_source()
    {
        // ParentId 5 is the picking source; the two lines must end up under the header.
        await app.Ok("PickingService", "Create", new { model = new { PickingHeader = new { ParentId = 5, Lot = "PK-CREATE" }, Details = new[] { new { Barcode = "PK-B1" }, new { Barcode = "PK-B2" } } } });
        // The join needs both ParentId and PickingKey to match, so each line must take the
        // header's Id and key.
        Assert.Equal(2, app.One<int>("SELECT COUNT(*) FROM PickingDetail d JOIN Picking p ON p.Id = d.ParentId AND p.PickingKey = d.PickingKey WHERE p.Lot = 'PK-CREATE'"));
        // A ParentId of 0 counts as no source.
        Assert.Equal("必须要传入拣货来源Id", (string)(await app.Call("PickingService", "Create", new { model = new { PickingHeader = new { ParentId = 0 } } }))["Msg"]);
        // Leaving ParentId out is refused the same way, even with lines present.
        Assert.Equal("必须要传入拣货来源Id", (string)(await app.Call("PickingService", "Create", new { model = new { PickingHeader = new { Lot = "PK-NOSRC" }, Details = new[] { new { Barcode = "PK-B3" } } } }))["Msg"]);
    }

    [Fact]
    public async Task Shipment_lines_are_numbered_on_from_the_order_and_need_it()
    {
        // Lines added later must continue the numbering of the order's existing line.
        var (area, _) = await FlatStore("OB9");
        var shipment = await Shipment(area, "SKU-OB9", 1);
        await app.Ok("ShipmentDetailService", "Add", new { model = new { ParentId = shipment, Sku = "SKU-OB9B", OriginalQty = 2 } });
        var line = (await app.Ok("ShipmentDetailService", "Query", new { model = new { IsPaging = false } }))["Rows"].Single(r => (string)r["Sku"] == "SKU-OB9B");
        // The new line is numbered 2 and takes StorerKey "OWN" from the header, though the request
        // carried neither.
        Assert.Equal((2, "OWN"), ((int)line["ShipmentLine"], (string)line["StorerKey"]));
        var id = (long)line["Id"];
        var edit = await app.Ok("ShipmentDetailService", "Edit", new { id });
        // Edit returns the line model, which Update takes back with the changed quantity.
        edit["OriginalQty"] = 5;
        await app.Ok("ShipmentDetailService", "Update", new { model = edit });
        Assert.Equal(5m, (decimal)(await app.Ok("ShipmentDetailService", "Edit", new { id }))["OriginalQty"]);
        await app.Ok("ShipmentDetailService", "Delete", new { id });
        // A line whose ParentId matches no order is refused.
        Assert.False((bool)(await app.Call("ShipmentDetailService", "Add", new { model = new { ParentId = 999999, Sku = "X" } }))["Successful"]);
    }

    /// <summary>A storage location with an out port in its lane and a matching port of the same group and layer in an inbound area.</summary>
    private async Task<(int area, int loc, int port)> WithOutPorts(string code)
    {
        // A type 2 store whose zone receives an out location, paired through its group with an in
        // location in a second area of type 10.
        var (area, loc) = await FlatStore(code);
        var zone = app.One<int>("SELECT ZoneId FROM Location WHERE Id = @loc", new { loc });
        var (inbound, inLoc) = await FlatStore(code + "I", 10);
        var inZone = app.One<int>("SELECT ZoneId FROM Location WHERE Id = @inLoc", new { inLoc });
        // The out location sits in the stock location's zone on lane "1", with group code+"G" and
        // layer 1.
        await app.Ok("LocationService", "Add", new { model = new { ZoneId = zone, LocationCode = code + "-OUT", StationCode = code + "-OUT", LocationType = 5, Lane = "1", Group = code + "G", Layer = 1, Enabled = 1 } });
        // The in location has the same group and layer, the link by which it is found as the
        // stock's port; its Id is what this helper returns.
        await app.Ok("LocationService", "Add", new { model = new { ZoneId = inZone, LocationCode = code + "-IN", StationCode = code + "-IN", LocationType = 5, Lane = "1", Group = code + "G", Layer = 1, Enabled = 1 } });
        return (area, loc, app.One<int>("SELECT Id FROM Location WHERE LocationCode = @c", new { c = code + "-IN" }));
    }

    [Fact]
    public async Task Stock_out_ports_are_found_in_the_lane_and_the_form_config_comes_from_the_rule_service()
    {
        // The stock location's lane holds the out location, and the only port returned is the
        // paired in location.
        var (_, loc, port) = await WithOutPorts("OB10");
        // Single fails the test if more than one port or none comes back.
        Assert.Equal(port, (int)(await app.Ok("ShipmentService", "GetStockOutPorts", new { inventoryLocId = loc })).Single()["Id"]);
        var (_, bare) = await FlatStore("OB10B");
        // A store without an out location in its lane is refused with a message that names lane 1.
        Assert.Equal("库存所在巷道【1】没有配置立库出库口", (string)(await app.Call("ShipmentService", "GetStockOutPorts", new { inventoryLocId = bare }))["Msg"]);

        // Without the tactic the form config reports InventoryFilter 0.
        Assert.Equal(0, (int)(await app.Ok("ShipmentService", "GetModelBusConfig", new { model = new { BusType = "SO", BusCode = "10", BusInterfaceName = "出库单表单配置" } }))["InventoryFilter"]);
        // With tactic 9003 on, the same request returns InventoryFilter 2, so the value comes from
        // the rule service only while the tactic is set.
        await WithTactic(WorkflowStep.NodePoint, 9003, async () =>
            Assert.Equal(2, (int)(await app.Ok("ShipmentService", "GetModelBusConfig", new { model = new { BusType = "SO", BusCode = "10", BusInterfaceName = "出库单表单配置" } }))["InventoryFilter"]));
    }

    [Fact]
    public async Task An_inventory_row_is_stocked_out_through_a_chosen_port_unless_frozen()
    {
        // The port returned by WithOutPorts is the in location "OB11-IN".
        var (area, loc, port) = await WithOutPorts("OB11");
        var inventory = await Stock(area, loc, "SKU-OB11", 3);
        // The only offered station is labelled with that location's station code.
        Assert.Equal("OB11-IN", (string)(await app.Ok("InventoryService", "GetOutStation", new { inventoryId = inventory })).Single()["Label"]);
        await app.Ok("InventoryService", "StdInventoryOut", new { model = new { Id = inventory, StationId = port } });
        // The new shipment is found by the stock's receipt lot, "RLOT-SKU-OB11", and gets type
        // "20" and the chosen port's code as PlaceOfLoading.
        Assert.Equal(("20", "OB11-IN"), app.One<(string, string)>("SELECT ShipmentType, PlaceOfLoading FROM Shipment WHERE ExternShipmentKey = 'RLOT-SKU-OB11'"));
        var unchosen = await Stock(area, loc, "SKU-OB11U", 3);
        // No StationId is sent here, and the shipment still gets "OB11-IN", the only port this
        // stock has.
        await app.Ok("InventoryService", "StdInventoryOut", new { model = new { Id = unchosen } });
        Assert.Equal("OB11-IN", app.One<string>("SELECT PlaceOfLoading FROM Shipment WHERE ExternShipmentKey = 'RLOT-SKU-OB11U'"));

        // HoldFlag 0 freezes this row, so stocking it out is refused even with a valid port.
        var frozen = await Stock(area, loc, "SKU-OB11F", 3, holdFlag: 0);
        Assert.EndsWith("对应的库存已冻结", (string)(await app.Call("InventoryService", "StdInventoryOut", new { model = new { Id = frozen, StationId = port } }))["Msg"]);
        // An Id of 0 is refused as an invalid stock Id before any port is looked at.
        Assert.Equal("无效的库存ID", (string)(await app.Call("InventoryService", "StdInventoryOut", new { model = new { Id = 0 } }))["Msg"]);
    }

    /// <summary>
    /// Full path for one order: allocation of 4 from 10, a picking task with two barcodes, picking
    /// 2 + 2, and a refused second pick.
    /// </summary>
    [Fact]
    public async Task One_order_is_allocated_against_stock_and_picked()
    {
        var (area, loc, _) = await Store("OB1");
        var inventory = await Stock(area, loc, "SKU-OB1", 10);
        // A second barcode of 2 on the same lot gives the task list two barcodes to pick from.
        await app.Ok("InventoryDetailService", "Add", new { model = new { InventoryLot = "LOT-SKU-OB1", Sku = "SKU-OB1", Barcode = "BC-SKU-OB1B", Qty = 2, Enabled = 1 } });
        var shipment = await Shipment(area, "SKU-OB1", 4);

        await app.Ok("ShipmentService", "STDAllocate", new { model = new { ShipmentId = shipment } });
        // Allocation reserves 4 of the 10 units on the stock row.
        Assert.Equal(4m, app.One<decimal>("SELECT QtyAllocated FROM Inventory WHERE Id = @inventory", new { inventory }));
        var picking = (await app.Ok("PickingService", "Query", new { model = new { IsPaging = false } }))["Rows"].Single(r => (string)r["Lot"] == "LOT-SKU-OB1");
        Assert.Equal(4m, (decimal)picking["QtyAllocated"]);

        // The task for this lot lists its barcodes under "taskListDetail".
        var task = (await app.Ok("PickingService", "PickingTaskList", new { model = new { } })).Single(t => (string)t["Lot"] == "LOT-SKU-OB1");
        var barcodes = (JArray)task["taskListDetail"];
        Assert.Equal(2, barcodes.Count);
        // Each barcode is set to pick 2, so the two together give the 4 allocated units.
        foreach (var b in barcodes) b["Qty"] = 2;
        // Header fields come from the picking row read above, so the lines are filed under the
        // right picking.
        await app.Ok("PickingService", "PickingDetailList", new { model = new { PickingId = (long)picking["Id"], ParentId = (long)picking["ParentId"], PickingKey = (string)picking["PickingKey"], taskListDetail = barcodes } });
        // Picking moves the 4 units from allocated to picked on the stock row.
        Assert.Equal((0m, 4m), app.One<(decimal, decimal)>("SELECT QtyAllocated, QtyPicked FROM Inventory WHERE Id = @inventory", new { inventory }));
        // The lines written by the pick point back to the picking through ParentId and share its
        // PickingKey.
        Assert.Equal((long)picking["Id"], app.One<long>("SELECT ParentId FROM PickingDetail WHERE PickingKey = @key", new { key = (string)picking["PickingKey"] }));
        Assert.Equal((0m, 4m), app.One<(decimal, decimal)>("SELECT QtyAllocated, QtyPicked FROM Picking WHERE Id = @id", new { id = (long)picking["Id"] }));
        // The order line shows 4 picked and status 60.
        Assert.Equal((4m, 60), app.One<(decimal, int)>("SELECT QtyPicked, ShipmentDetailStatus FROM ShipmentDetail WHERE ParentId = @shipment", new { shipment }));
        // Sending the same barcodes again is refused with a message that names barcode BC-SKU-OB1;
        // this call also leaves out PickingKey.
        Assert.StartsWith("库存条码BC-SKU-OB1已被拣选", (string)(await app.Call("PickingService", "PickingDetailList", new { model = new { PickingId = (long)picking["Id"], ParentId = (long)picking["ParentId"], taskListDetail = barcodes } }))["Msg"]);
    }
}
