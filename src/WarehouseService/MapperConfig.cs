/*
 * Registers the warehouse AutoMapper maps. The add map skips null or empty source values so the
 * entity keeps its defaults. The update maps copy every member both ways, for loading an edit form
 * and saving it back.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.WarehouseService.ViewModels;
using SysaTro.Module.Wms.Domain.Warehouse;

namespace SysaTro.Module.Wms.Application.WarehouseService
{
    /// <summary>
    /// 配置AutoMapper
    /// </summary>
    public class MapperConfig : IMapperConfig
    {
        /// <summary>
        /// 绑定AutoMapper
        /// </summary>
        /// <param name="cfg"></param>
        public void Bind(IMapperConfigurationExpression cfg)
        {
            #region 添加

            // For example, a null Company is not copied, while Enabled is copied because the enum
            // always renders as a non-empty name.
            cfg.CreateMap<WarehouseAddModel, WarehouseEntity>()
                .ForAllMembers(opt =>
                    opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));

            #endregion

            #region 修改

            cfg.CreateMap<WarehouseEntity, WarehouseUpdateModel>();
            cfg.CreateMap<WarehouseUpdateModel, WarehouseEntity>();
            #endregion
        }
    }
}
