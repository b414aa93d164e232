using AutoMapper;
using SysaTro.Lib.Data.Abstractions.Repository;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.SpecialStorage;

namespace SysaTro.Module.Wms.Application.LocationService
{
    public partial class LocationService : ILocationService
    {
    }
}
