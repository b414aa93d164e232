/*
 * Shared helpers used across the WMS services. They parse tactics strings, find logistics devices
 * and facilities for stations, locations and lanes, and read interface URLs and dictionary
 * entries. They also check stations against a blacklist, handle account data permissions and write
 * transmit logs. Several return IResultModel wrappers rather than bare values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Cms.Domain.Account.Models;
using SysaTro.Module.Cms.Domain.AccountDataPermission.Models;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Location;

namespace SysaTro.Module.Wms.Application.Core
{
    public interface IUtilsService
    {
        List<WorkflowTactics> ResolveTactics(string tactics);

        Task<LogisticsDevice> GetLogisticsDeviceIn(long stationId);

        Task<LogisticsDevice> GetLogisticsDeviceOut(long stationId);

        Task<LogisticsDevice> GetLogisticsDeviceOutForLane(LocationEntity locationEntity);

        Task<IResultModel<List<FacilityEntity>>> GetAsrsFacility(LocationEntity locationEntity);

        /// <summary>
        /// areaId defaults to 0 when no area is given, and the URL comes back wrapped in a result
        /// model.
        /// </summary>
        IResultModel<string> GetInterfaceConfigurationUrl(string interfaceName, int areaId = 0);

        Task<IResultModel<List<LocationEntity>>> CheckStationBlacnlist(List<LocationEntity> portList, BlacklistChekType blacklistChekType, LocationEntity checkStation);

        Task<IResultModel<List<FacilityEntity>>> GetFacility(int area, int lane);

        Task<IResultModel> QueryBindDataPermissions(AccountDataPermissionQueryModel model);

        Task<IResultModel> GetAccount(AccountQueryModel model, AccountType type);

        Task<IResultModel> BindDataPermissions(Cms.Application.AccountDataPermissionService.ViewModels.AccountDataPermissionAddModel model);

        /// <summary>
        /// Returns one page of sourceList together with a total record count, as a tuple.
        /// </summary>
        Task<(List<T> paginatedData, int totalRecords)> FilterDataPermissions<T>(List<T> sourceList, int pageIndex, int pageSize);

        Task<List<OptionResultModel>> GetDict(string dictGroup, string dictCode);

        /// <summary>
        /// Every argument after transmitLogKey is optional; uow defaults to null, so a caller can
        /// pass the unit of work it is already using.
        /// </summary>
        Task<bool> TransmitLog(string tableName, string eventName, string transmitLogKey, long transmitLogId = 0, int whseId = 0, int areaId = 0, string udf1 = null, string udf2 = null, string udf3 = null, IUnitOfWork uow = null);

        /// <summary>
        /// Generic over the request model, with areaId defaulting to 0 as in
        /// GetInterfaceConfigurationUrl.
        /// </summary>
        IResultModel ModelTacticsCheck<T>(T requstModel, string Tactics, string interfaceName, int areaId = 0);

        Task<InventoryFilter> GetDictInventoryFilter(string dictGroup, string dictCode, string value);

        Task<IResultModel<BusCheckResultModel>> GetModelBusConfig(BusCheckRequestModel model);
    }
}
