using System.Data;
using Dapper;
using Newtonsoft.Json.Linq;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using Xunit;

namespace Wms.Tests;

/// <summary>Outbound through the route: shipments, allocation against stock, picking.</summary>
[Collection("wms")]
public class OutboundTests(WmsApp app)
{
    private T One<T>(string sql, object args = null)
    {
        using IDbConnection db = app.Service<WmsDbContext>().NewConnection();
        return db.QueryFirst<T>(sql, args);
    }

    /// <summary>A flat area with one initialised zone; returns the area id and the first location id.</summary>
    private async Task<(int area, int loc)> FlatStore(string code, int areaType = 2)
    {
        await app.Ok("AreaService", "Add", new { model = new { WhseId = 1, AreaCode = code, AreaName = code, AreaType = areaType } });
        var area = (int)(await app.Ok("AreaService", "Query", new { model = new { IsPaging = false } }))["Rows"].Last(r => (string)r["AreaCode"] == code)["Id"];
        var zone = new { AreaId = area, ZoneCode = code + "Z", ZoneName = code + "Z", ZoneType = 1, Lane = 1, Rows = "1-2", Columns = "1-2", Layers = "1,2", Enabled = 1 };
        await app.Ok("ZoneService", "Add", new { model = zone });
        var zoneId = (int)(await app.Ok("ZoneService", "Query", new { model = new { IsPaging = false } }))["Rows"].Last(r => (string)r["ZoneCode"] == code + "Z")["Id"];
        await app.Ok("ZoneService", "ZoneInit", new
        {
            model = new
            {
                Id = zoneId, zone.AreaId, zone.ZoneCode, zone.ZoneName, zone.ZoneType, zone.Lane, zone.Rows, zone.Columns, zone.Layers, zone.Enabled,
                LocationType = 1, LocInGrid = 2, RowSorts = new[] { new { Id = 1, Label = "1", Sort = 1 }, new { Id = 2, Label = "我是巷道", Sort = 1 }, new { Id = 3, Label = "2", Sort = 2 } }
            }
        });
        return (area, One<int>("SELECT MIN(Id) FROM Location WHERE ZoneId = @zoneId", new { zoneId }));
    }

    /// <summary>Stock of a SKU on a location, with one barcode row of the same lot.</summary>
    private async Task<long> Stock(int area, int loc, string sku, decimal qty, int holdFlag = 0)
    {
        var lot = "LOT-" + sku;
        await app.Ok("InventoryService", "Add", new { model = new { WhseId = 1, AreaId = area, LocId = loc, StorerKey = "OWN", Sku = sku, SkuName = sku, Lot = lot, ReceiptLot = "R" + lot, Lpn = "LPN-" + sku, Qty = qty, HoldFlag = holdFlag, QcFlag = 1 } });
        await app.Ok("InventoryDetailService", "Add", new { model = new { InventoryLot = lot, Sku = sku, Barcode = "BC-" + sku, Qty = qty, Enabled = 1 } });
        return One<long>("SELECT Id FROM Inventory WHERE Lot = @lot", new { lot });
    }

    private async Task<long> Shipment(int area, string sku, decimal qty, string extern_ = "")
    {
        var created = await app.Ok("ShipmentService", "Create", new
        {
            model = new { ShipmentHeader = new { WhseId = 1, AreaId = area, StorerKey = "OWN", ExternShipmentKey = extern_, PlaceOfLoading = "OUT-" + sku, Details = new[] { new { Sku = sku, OriginalQty = qty } } } }
        });
        return (long)created["ShipmentHeader"]["Id"];
    }

    [Fact]
    public async Task One_order_is_allocated_against_stock_and_picked()
    {
        var (area, loc) = await FlatStore("OB1");
        var inventory = await Stock(area, loc, "SKU-OB1", 10);
        var shipment = await Shipment(area, "SKU-OB1", 4);

        await app.Ok("ShipmentService", "STDAllocate", new { model = new { ShipmentId = shipment } });
        Assert.Equal(4m, One<decimal>("SELECT QtyAllocated FROM Inventory WHERE Id = @inventory", new { inventory }));
        var picking = (await app.Ok("PickingService", "Query", new { model = new { IsPaging = false } }))["Rows"].Single(r => (string)r["Lot"] == "LOT-SKU-OB1");
        Assert.Equal(4m, (decimal)picking["QtyAllocated"]);

        var task = (await app.Ok("PickingService", "PickingTaskList", new { model = new { } })).Single(t => (string)t["Lot"] == "LOT-SKU-OB1");
        var barcodes = (JArray)task["taskListDetail"];
        foreach (var b in barcodes) b["Qty"] = 4;
        await app.Ok("PickingService", "PickingDetailList", new { model = new { PickingId = (long)picking["Id"], ParentId = (long)picking["ParentId"], PickingKey = (string)picking["PickingKey"], taskListDetail = barcodes } });
        Assert.Equal((0m, 4m), One<(decimal, decimal)>("SELECT QtyAllocated, QtyPicked FROM Inventory WHERE Id = @inventory", new { inventory }));
        Assert.StartsWith("库存条码BC-SKU-OB1已被拣选", (string)(await app.Call("PickingService", "PickingDetailList", new { model = new { PickingId = (long)picking["Id"], ParentId = (long)picking["ParentId"], taskListDetail = barcodes } }))["Msg"]);
    }
}
