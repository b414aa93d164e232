using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.LocationService.ViewModels;
using SysaTro.Module.Wms.Domain.Udone;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Lib.Utils.Core.Result;

namespace SysaTro.Module.Wms.Application.LocationService
{
    /// <summary>
    /// 储位表 
    /// </summary>
    public interface ILocationService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(LocationQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(LocationAddModel model);

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Delete(int id);

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Edit(int id);
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Update(LocationUpdateModel model);

        /// <summary>
        /// 通过站点编号与站点类型查询储位
        /// </summary>
        /// <param name="sationCode"></param>
        /// <param name="sationType"></param>
        /// <returns></returns>
        Task<IResultModel> Get(string sationCode, StationType sationType);
        /// <summary>
        /// 查询入库或者出库所有站点
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> QueryStation(LocationQueryModel model);

        /// <summary>
        /// 获取任意一个为空闲的存储位置和它的站点
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<LocationEntity> QueryEmpty(LocationQueryModel model);

        /// <summary>
        /// 储位导出
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel<ExcelExportResultModel>> ExportLocation(LocationQueryModel model);
        #region 储位可视化
        /// <summary>
        /// 储位可视化查询
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> LocationVisualQuery(LocationQueryModel model);

        /// <summary>
        /// 储位可视化查询
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> LocationVisualGetLayer(LocationQueryModel model);
        #endregion

        /// <summary>
        /// 获取空闲的储位
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel<LocationEntity>> GetEmptyLocation(LocationQueryModel model);

        /// <summary>
        /// 获取流利货架的储位
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel<List<string>>> GetFlatLocation(FlatLocationQueryModel model);

        /// <summary>
        /// Unlike the other members, this returns a bare string instead of an IResultModel. The
        /// location is looked up by area id together with its code, so the same code can mean
        /// different locations in different areas.
        /// </summary>
        Task<string> GetLocationErrorByLocationCode(int areaId, string locationCode);

        /// <summary>
        /// 更新储位状态（在调用方的连接及事务内）
        /// </summary>
        Task UpdateLocationStatus(List<int> locationIds, LocationStatus status, IDbConnection connection);

        /// <summary>
        /// 更新储位状态（在调用方的连接及事务内）
        /// </summary>
        Task UpdateLocationStatus(int locationId, LocationStatus status, IDbConnection connection);
    }
}
