/*
 * Tests the core services that other services rely on. Each test calls them through the app's
 * service route, then checks either the returned message or the database through app.One. The
 * classes in the wms collection are run one after another by xUnit rather than in parallel. No
 * test here removes the rows it writes, so the counts filter on keys such as core-log- or TL-.
 * Expected texts are matched whole or by their start or end, so changing a service's wording
 * breaks these tests.
 */
using Xunit;

namespace Wms.Tests;

/// <summary>The core services that the other services call (message log, routes, tactics, devices, transmit log), through the route.</summary>
[Collection("wms")]
public class CoreTests(WmsApp app)
{
    [Fact]
    public async Task The_message_logger_writes_a_log_row_and_a_repository_is_not_served()
    {
        // A repository is not reachable as a route: a POST to its Query path answers 404, while
        // the service calls below go through.
        Assert.Equal(System.Net.HttpStatusCode.NotFound, (await app.CreateClient().PostAsync("/api/AreaRepository/Query", new StringContent("{\"model\":{}}"))).StatusCode);
        // MessageLog accepts a bare msg argument and answers with plain true; the row it writes is
        // then found by that text in ResultMesssage.
        Assert.True((bool)await app.Call("MessageLogger", "MessageLog", new { msg = "core-log-1" }));
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM MessageLog WHERE ResultMesssage = @m", new { m = "core-log-1" }));
        // The same method also takes a full model; the count of MessageNo M-1 below assumes no
        // other row uses that number.
        await app.Ok("MessageLogger", "MessageLog", new { model = new { MessageNo = "M-1", ResultMesssage = "core-log-2", SourceType = 0 } });
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM MessageLog WHERE MessageNo = 'M-1'"));
        // The app is expected to run as the account with this Guid, and the logger stamps it into
        // both CreatedBy and ModifiedBy of the row written from the bare msg.
        var login = Guid.Parse("00000000-0000-0000-0000-000000000001");
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM MessageLog WHERE ResultMesssage = 'core-log-1' AND CreatedBy = @login AND ModifiedBy = @login", new { login }));
    }

    [Fact]
    public async Task A_route_template_must_be_start_dash_end_and_configured()
    {
        // Both calls pass pathType 0, so only the path shape differs: A has no dash and fails with
        // a message containing the format-error text.
        Assert.Contains("格式错误", (string)(await app.Call("PathRoute", "ResolvePathTemplate", new { path = "A", pathType = 0 }))["Msg"]);
        // X-Y has the start-dash-end shape but no template type is configured for it, so the
        // message instead starts with the template-type-not-found text.
        Assert.StartsWith("未找到路线模板类型", (string)(await app.Call("PathRoute", "ResolvePathTemplate", new { path = "X-Y", pathType = 0 }))["Msg"]);
    }

    [Fact]
    public async Task Tactics_split_into_four_digit_codes_and_interfaces_resolve_from_the_settings()
    {
        // Worked example: 900290031 is cut into 9002, 9003 and a leftover 1, and the leftover
        // single digit is not returned.
        Assert.Equal(new[] { 9002, 9003 }, (await app.Call("UtilsService", "ResolveTactics", new { tactics = "900290031" })).Select(t => (int)t));
        Assert.EndsWith("/wcs/stacker-task", (string)await app.Ok("UtilsService", "GetInterfaceConfigurationUrl", new { interfaceName = "堆垛机任务下发" }));
        Assert.Equal("在WMS接口配置中未找到【无此接口】的配置", (string)(await app.Call("UtilsService", "GetInterfaceConfigurationUrl", new { interfaceName = "无此接口" }))["Msg"]);
    }

    [Fact]
    public async Task Putaway_devices_are_found_for_an_area_lane()
    {
        Assert.StartsWith("目标库区【77】，目标巷道【1】，未找到可用上下架设备", (string)(await app.Call("UtilsService", "GetFacility", new { area = 77, lane = 1 }))["Msg"]);
        await app.Ok("FacilityService", "Add", new { model = new { FacilityCode = "SC-77", AreaId = 77, Lane = 1, FacilityType = "STACKER", FacilityStatus = "Normal", Enabled = 1 } });
        await app.Ok("FacilityService", "Add", new { model = new { FacilityCode = "SC-77F", AreaId = 77, Lane = 1, FacilityType = "STACKER", FacilityStatus = "Fault", Enabled = 1 } });
        // Of the two stackers added, only SC-77 has status Normal, and Single shows that the Fault
        // one is left out.
        Assert.Equal("SC-77", (string)(await app.Ok("UtilsService", "GetFacility", new { area = 77, lane = 1 })).Single()["FacilityCode"]);
        // An AGV in the same lane puts two device types there, and the lookup then fails with the
        // text ending in the only-one-kind message.
        await app.Ok("FacilityService", "Add", new { model = new { FacilityCode = "AGV-77", AreaId = 77, Lane = 1, FacilityType = "AGV", FacilityStatus = "Normal", Enabled = 1 } });
        Assert.EndsWith("只能绑定一种", (string)(await app.Call("UtilsService", "GetFacility", new { area = 77, lane = 1 }))["Msg"]);
    }

    [Fact]
    public async Task Transmit_log_events_are_written_only_when_configured()
    {
        // Receipt/Create is a configured event, so a row is written and true returned;
        // Receipt/Unknown is not, so false comes back and no row is written.
        Assert.True((bool)await app.Call("UtilsService", "TransmitLog", new { tableName = "Receipt", eventName = "Create", transmitLogKey = "TL-1" }));
        Assert.False((bool)await app.Call("UtilsService", "TransmitLog", new { tableName = "Receipt", eventName = "Unknown", transmitLogKey = "TL-2" }));
        // Only TL-1 is stored, so exactly one key starting with TL- exists, provided no other test
        // writes such a key.
        Assert.Equal(1, app.One<int>("SELECT COUNT(*) FROM TransmitLog WHERE TransmitLogKey LIKE 'TL-%'"));
    }
}
