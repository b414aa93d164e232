/*
 * Drives the transfer workflow through TransferService and TransferDetailService and checks the
 * database with SQL after each step. Helpers build a flat area, stock SKU-T of storer ST-T on a
 * lot, add an order and read back its id, and add one batch line. Each test uses its own area
 * codes, TA1 to TA5, so their rows do not mix. The checked flow covers order and line upkeep, then
 * Create, which writes a shipment and a receipt keyed by the TransferKey. It continues to
 * TransferExecute, which moves stock and sets status 20, then to redirection (30) and palletizing
 * (40).
 */
using Newtonsoft.Json.Linq;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Infrastructure;
using Xunit;

namespace Wms.Tests;

/// <summary>Transfers through the route: orders and lines, creation into a shipment and a receipt, execution into stock.</summary>
[Collection("wms")]
public class TransferTests(WmsApp app)
{
    /// <summary>A flat area (no stations needed for its shipments) with one initialised zone; returns the area and a location id.</summary>
    private async Task<(int area, int loc)> FlatArea(string code)
    {
        // Store is asked for two locations in one zone. Only the first is returned, and tests
        // reach nearby locations as loc + 1 and loc + 2.
        var (area, _, locations) = await app.Store(code, 2, 1, "1-1");
        return (area, locations[0]);
    }

    /// <summary>
    /// Every stock row uses SKU-T and ST-T, matching the FromSku and FromStorerKey of the transfer
    /// lines. The pallet code is P- plus the lot.
    /// </summary>
    private Task<JToken> Stock(int area, int loc, string lot, decimal qty) =>
        app.Ok("InventoryService", "Add", new { model = new { WhseId = 1, AreaId = area, LocId = loc, Lot = lot, Lpn = "P-" + lot, Sku = "SKU-T", StorerKey = "ST-T", Qty = qty } });

    /// <summary>
    /// Type defaults to "1". The execution test shows that type "0" is refused for manual
    /// execution.
    /// </summary>
    private async Task<long> NewTransfer(int from, int to, string type = "1")
    {
        await app.Ok("TransferService", "Add", new { model = new { FromAreaId = from, ToAreaId = to, TransferType = type } });
        // Lists every order unpaged and takes the Id of the last row, so it relies on the newest
        // order coming last.
        return (long)(await app.Ok("TransferService", "Query", new { model = new { IsPaging = false } }))["Rows"].Last["Id"];
    }

    /// <summary>
    /// Sends a one-line batch. RefLot names the stock lot the line draws from when the order is
    /// executed.
    /// </summary>
    private Task<JToken> Lines(long id, string lot, decimal qty) =>
        app.Ok("TransferService", "STDBatchAddDetail", new { model = new { TransferDetailList = new[] { new { ParentId = id, RefLot = lot, Qty = qty, FromSku = "SKU-T", FromStorerKey = "ST-T" } } } });

    [Fact]
    public async Task Transfer_orders_take_batch_lines_are_edited_and_deleted_and_ask_the_rule_check()
    {
        var (area, _) = await FlatArea("TA1");
        var id = await NewTransfer(area, area);
        var edit = await app.Ok("TransferService", "Edit", new { id });
        // A newly added order opens in status 10.
        Assert.Equal(10, (int)edit["TransferStatus"]);
        await Lines(id, "L-TA1", 3);
        // The first batch line is numbered 1 under its order.
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM TransferDetail WHERE ParentId = @id AND TransferLine = 1", new { id }));
        edit["Remarks"] = "edited";
        // Update takes the whole model that Edit returned, with only Remarks changed.
        await app.Ok("TransferService", "Update", new { model = edit });
        Assert.Equal("edited", (string)(await app.Ok("TransferService", "Edit", new { id }))["Remarks"]);
        Assert.NotNull(await app.Ok("TransferService", "GetModelBusConfig", new { model = new { BusType = "Transfer", BusCode = "TA1" } }));
        await app.Ok("TransferService", "Delete", new { id });
        // After Delete, no line of the order is left with Deleted = 0, so the lines go with the
        // header.
        Assert.Equal(0, app.One<int>("SELECT COUNT(*) FROM TransferDetail WHERE ParentId = @id AND Deleted = 0", new { id }));
        // An unknown FromAreaId makes Add fail with the creation-error prefix. A batch line for a
        // missing ParentId is refused because no header is found.
        Assert.StartsWith("调拨单创建异常", (string)(await app.Call("TransferService", "Add", new { model = new { FromAreaId = 999999, ToAreaId = area } }))["Msg"]);
        Assert.Equal("找不到调拨单头信息", (string)(await app.Call("TransferService", "STDBatchAddDetail", new { model = new { TransferDetailList = new[] { new { ParentId = 999999 } } } }))["Msg"]);
    }

    [Fact]
    public async Task Transfer_lines_are_numbered_under_their_order()
    {
        var (area, _) = await FlatArea("TA2");
        var id = await NewTransfer(area, area);
        await app.Ok("TransferDetailService", "Add", new { model = new { ParentId = id, Qty = 1, FromSku = "SKU-T" } });
        await app.Ok("TransferDetailService", "Add", new { model = new { ParentId = id, Qty = 2, FromSku = "SKU-T" } });
        // The unpaged query returns lines of every order, so the rows are filtered to this
        // ParentId on the client.
        var rows = (await app.Ok("TransferDetailService", "Query", new { model = new { IsPaging = false } }))["Rows"].Where(r => (long)r["ParentId"] == id).ToList();
        // Lines added one at a time get TransferLine 1 and 2 in the order they were added.
        Assert.Equal(new[] { 1, 2 }, rows.Select(r => (int)r["TransferLine"]));
        var line = await app.Ok("TransferDetailService", "Edit", new { id = (long)rows[1]["Id"] });
        line["Qty"] = 5;
        await app.Ok("TransferDetailService", "Update", new { model = line });
        Assert.Equal(5m, (decimal)(await app.Ok("TransferDetailService", "Edit", new { id = (long)rows[1]["Id"] }))["Qty"]);
        await app.Ok("TransferDetailService", "Delete", new { id = (long)rows[1]["Id"] });
        // A line for a missing order is refused.
        Assert.False((bool)(await app.Call("TransferDetailService", "Add", new { model = new { ParentId = 999999 } }))["Successful"]);
    }

    [Fact]
    public async Task A_transfer_is_created_into_a_shipment_and_a_receipt_and_executed_into_stock()
    {
        var (area, loc) = await FlatArea("TA3");
        var create = new { model = new { TransferHeader = new { ExternKey = "EXT-TA3", FromAreaId = area, ToAreaId = area, Details = new[] { new { Qty = 4, FromSku = "SKU-T", FromStorerKey = "ST-T" } } } } };
        await app.Ok("TransferService", "Create", create);
        var key = app.One<string>("SELECT TransferKey FROM Transfer WHERE ExternKey = 'EXT-TA3'");
        // Create writes one shipment and one receipt whose extern keys are the generated
        // TransferKey, which links both back to the order.
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM Shipment WHERE ExternShipmentKey = @key", new { key }));
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM Receipt WHERE ExternReceiptKey = @key", new { key }));
        // Creating again with the same ExternKey returns the HasExists message instead of a second
        // order.
        Assert.Equal(SysaTro.Lib.Utils.Core.Result.ResultModel.HasExists.Msg, (string)(await app.Call("TransferService", "Create", create))["Msg"]);
        var (other, _) = await FlatArea("TA3b");
        await app.Ok("TransferService", "Create", new { model = new { TransferHeader = new { ExternKey = "EXT-TA3b", FromAreaId = area, ToAreaId = other, Details = new[] { new { Qty = 1, FromSku = "SKU-T", FromStorerKey = "ST-T" } } } } });
        // When FromAreaId and ToAreaId differ, the receipt is placed in the target area.
        Assert.Equal(other, app.One<int>("SELECT r.AreaId FROM Receipt r JOIN Transfer t ON r.ExternReceiptKey = t.TransferKey WHERE t.ExternKey = 'EXT-TA3b'"));
        // While its receipt has an open task, the transfer and its shipment are not deleted.
        var (transferB, receiptKeyB) = app.One<(long, string)>("SELECT t.Id, r.ReceiptKey FROM Receipt r JOIN Transfer t ON r.ExternReceiptKey = t.TransferKey WHERE t.ExternKey = 'EXT-TA3b'");
        // A type 10 task whose SourceOrder is the receipt key counts as open work on that receipt.
        await app.Ok("LogisticsTaskService", "Add", new { model = new { WhseId = 1, AreaId = other, SourceOrder = receiptKeyB, LogisticsType = 10, LocFrom = loc, LocTo = loc + 1 } });
        Assert.False((bool)(await app.Call("TransferService", "Delete", new { id = transferB }))["Successful"]);
        // Deleted is read as a boolean here, so NOT t.Deleted selects live rows; both header and
        // shipment survive the refused delete.
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM Transfer t JOIN Shipment s ON s.ExternShipmentKey = t.TransferKey WHERE t.Id = @transferB AND NOT t.Deleted AND NOT s.Deleted", new { transferB }));

        // Create gave the line a lot of its own. Stocking 10 on that lot gives the execution
        // something to draw from.
        var lot = app.One<string>("SELECT RefLot FROM TransferDetail WHERE TransferKey = @key", new { key });
        await Stock(area, loc, lot, 10);
        var id = app.One<long>("SELECT Id FROM Transfer WHERE TransferKey = @key", new { key });
        await app.Ok("TransferService", "TransferExecute", new { model = new { Id = id } });
        // Execution marks 4 of the 10 as QtyTransfer on the source row. It also writes a new row
        // of 4, found by the transfer key with a -1 suffix.
        Assert.Equal(4m, app.One<decimal>("SELECT QtyTransfer FROM Inventory WHERE Lot = @lot", new { lot }));
        Assert.Equal(4m, app.One<decimal>("SELECT Qty FROM Inventory WHERE SourceOrder = @src", new { src = key + "-1" }));
        // Status 20 marks the order executed, and one TransmitLog row is written under the
        // TransferKey.
        Assert.Equal(20, app.One<int>("SELECT TransferStatus FROM Transfer WHERE Id = @id", new { id }));
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM TransmitLog WHERE TransmitLogKey = @key", new { key }));
    }

    [Fact]
    public async Task Execution_refuses_stocktransfers_cross_area_orders_reserved_stock_and_a_second_run()
    {
        var (area, loc) = await FlatArea("TA4");
        var (other, _) = await FlatArea("TA4b");
        await Stock(area, loc, "L-TA4", 5);
        var cross = await NewTransfer(area, other);
        // An order between two different areas is refused with the cross-area prefix.
        Assert.StartsWith("调拨执行异常=>跨库区调拨单", (string)(await app.Call("TransferService", "TransferExecute", new { model = new { Id = cross } }))["Msg"]);
        var move = await NewTransfer(area, area, "0");
        // A type "0" order is refused for manual execution.
        Assert.EndsWith("不可手动执行", (string)(await app.Call("TransferService", "TransferExecute", new { model = new { Id = move } }))["Msg"]);

        var first = await NewTransfer(area, area);
        await Lines(first, "L-TA4", 5);
        await app.Ok("TransferService", "TransferExecute", new { model = new { Id = first } });
        // After a run, the order's lines are no longer new, so a second run finds no new-status
        // lines and fails.
        Assert.Contains("新建状态明细", (string)(await app.Call("TransferService", "TransferExecute", new { model = new { Id = first } }))["Msg"]);
        await Stock(area, loc, "L-TA4c", 1);
        var second = await NewTransfer(area, area);
        await Lines(second, "L-TA4c", 1);
        await Lines(second, "L-TA4", 1);
        // The first run moved all 5 of L-TA4. The second order's L-TA4 line finds no stock even
        // though L-TA4c has enough, and the whole run fails.
        Assert.EndsWith("的库存数据", (string)(await app.Call("TransferService", "TransferExecute", new { model = new { Id = second } }))["Msg"]);
        await Stock(area, loc, "L-TA4", 1);
        // A further L-TA4 row of 1 covers that line, and the same order now executes, so the
        // failed run left it runnable.
        await app.Ok("TransferService", "TransferExecute", new { model = new { Id = second } });
    }
    
    [Fact]
    public async Task An_executed_transfer_is_redirected_to_a_station_and_palletized_in()
    {
        var (area, loc) = await FlatArea("TA5");
        await app.Ok("TransferService", "Create", new { model = new { TransferHeader = new { ExternKey = "EXT-TA5", FromAreaId = area, ToAreaId = area, Details = new[] { new { Qty = 2, FromSku = "SKU-T", FromStorerKey = "ST-T" } } } } });
        var (id, key, lot) = app.One<(long, string, string)>("SELECT t.Id, t.TransferKey, d.RefLot FROM Transfer t JOIN TransferDetail d ON d.ParentId = t.Id WHERE t.ExternKey = 'EXT-TA5'");
        // The stock carries ReceiptLot RL-TA5 and pallet P-TA5, the keys that the later outbound,
        // redirect and palletize calls look up.
        await app.Ok("InventoryService", "Add", new { model = new { WhseId = 1, AreaId = area, LocId = loc, Lot = lot, ReceiptLot = "RL-TA5", Lpn = "P-TA5", Sku = "SKU-T", StorerKey = "ST-T", Qty = 2 } });
        // Before execution, the order's status blocks any change of discharge place.
        Assert.StartsWith("修改调拨单目标站点执行异常=>调拨状态", (string)(await app.Call("TransferService", "UpdatePlaceOfDischarge", new { model = new { Id = id, PlaceOfDischarge = "501" } }))["Msg"]);
        await app.Ok("TransferService", "TransferExecute", new { model = new { Id = id } });

        // A picking in status 20 with 2 allocated, plus a type 10 task from loc to loc + 1, are
        // the outbound work the next calls find by receipt lot.
        await app.Ok("PickingService", "Add", new { model = new { WhseId = 1, AreaId = area, Lot = lot, RefLot = lot, ReceiptLot = "RL-TA5", Lpn = "P-TA5", Sku = "SKU-T", QtyAllocated = 2, PickingStatus = 20, Enabled = 1 } });
        await app.Ok("LogisticsTaskService", "Add", new { model = new { WhseId = 1, AreaId = area, Lpn = "P-TA5", ReceiptLot = "RL-TA5", LogisticsType = 10, LocFrom = loc, LocTo = loc + 1, GroupPriority = 1 } });
        var task = app.One<int>("SELECT Id FROM LogisticsTask WHERE ReceiptLot = 'RL-TA5'");
        // At this point the call succeeds, and its result text reports that there is no
        // intermediate station.
        Assert.Contains("没有中间站点", (string)await app.Ok("TransferService", "TransferOutLogisticsTask", new { model = new { ReceiptLot = "RL-TA5" } }));
        // An unknown receipt lot fails for lack of picking data.
        Assert.Contains("拣货数据", (string)(await app.Call("TransferService", "TransferOutLogisticsTask", new { model = new { ReceiptLot = "RL-NONE" } }))["Msg"]);

        // Along a transfer template (TA5X, then TA5Y on to TA5Z) the first leg has an end station only; the next leg makes the TransferIn task.
        var (_, _, board) = await app.Store("TA5B", 10, 1, "1-1");
        // loc + 2 becomes station TA5X with LocationType 3, and two locations of the new area
        // become TA5Y and TA5Z.
        await app.EditLocation(loc + 2, l => { l["StationCode"] = "TA5X"; l["LocationType"] = 3; });
        await app.EditLocation(board[0], l => l["StationCode"] = "TA5Y");
        await app.EditLocation(board[1], l => l["StationCode"] = "TA5Z");
        var transfer = await app.Ok("TransferService", "Edit", new { id });
        transfer["PlaceOfLoading"] = "TA5X";
        // PlaceOfLoading TA5X ties the order to the start of the path template added next.
        await app.Ok("TransferService", "Update", new { model = transfer });
        // The template goes straight into the WmsConfig returned by the config provider. TA5Y is
        // flagged Next as the station after the first leg.
        app.Service<IConfigProvider>().Get<WmsConfig>().PathTemplateConfig.Add(new PathTemplateConfiguration { Path = "TA5X-TA5Z", PathType = PathType.Transfer, Enabled = Enabled.Enable, PathRoute =
            { new PathStation { StationType = StationType.StorageArea, StationCode = "TA5X" }, new PathStation { StationType = StationType.Station, StationCode = "TA5Y", Next = true }, new PathStation { StationType = StationType.Station, StationCode = "TA5Z" } } });
        await app.Ok("TransferService", "TransferOutLogisticsTask", new { model = new { ReceiptLot = "RL-TA5", PlaceOfDischarge = "TA5Z", ToBarCode = "P-TA5" } });
        // The type 11 task runs from TA5Y's location to TA5Z's, that is from board[0] to board[1].
        Assert.Equal((board[0], board[1]), app.One<(int, int)>("SELECT LocFrom, LocTo FROM LogisticsTask WHERE ReceiptLot = 'RL-TA5' AND LogisticsType = 11"));

        var station = await app.Ok("LocationService", "Edit", new { id = loc + 1 });
        station["StationCode"] = "501";
        station["LocationType"] = 2;
        // loc + 1, the LocTo of the type 10 task, becomes station 501 with LocationType 2.
        await app.Ok("LocationService", "Update", new { model = station });
        // Redirecting that task to 501 sets the order to 30, copies 501 into the receipt's
        // PlaceOfLoading and moves the task to status 30.
        await app.Ok("TransferService", "UpdatePlaceOfDischarge", new { model = new { Id = id, PlaceOfDischarge = "501", LogisticsTaskId = task } });
        Assert.Equal(30, app.One<int>("SELECT TransferStatus FROM Transfer WHERE Id = @id", new { id }));
        Assert.Equal("501", app.One<string>("SELECT PlaceOfLoading FROM Receipt WHERE ExternReceiptKey = @key", new { key }));
        Assert.Equal(30, app.One<int>("SELECT LogisticsStatus FROM LogisticsTask WHERE Id = @task", new { task }));

        // Palletizing by receipt lot moves the order to 40 and the line to 30, and writes one
        // Palletize row loading at 501.
        await app.Ok("TransferService", "TransferInPalletize", new { model = new { ReceiptLot = "RL-TA5" } });
        Assert.Equal(40, app.One<int>("SELECT TransferStatus FROM Transfer WHERE Id = @id", new { id }));
        Assert.Equal(30, app.One<int>("SELECT TransferDetailStatus FROM TransferDetail WHERE RefLot = @lot", new { lot }));
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM Palletize WHERE LocOfLoading = '501'"));
    }
}
