using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Utils.Extension;
using SysaTro.Lib.Utils.Helper;
using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Application.LocationService.ViewModels;
using SysaTro.Module.Wms.Application.ZoneService;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.LocationService
{
    /// <summary>
    /// 储位服务
    /// </summary>
    public partial class LocationService : ILocationService
    {
    }
}
