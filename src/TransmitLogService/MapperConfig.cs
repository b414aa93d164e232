/*
 * Registers the AutoMapper maps for transmit-log records. The add model maps onto a new entity and
 * copies only filled-in values. The update model maps both ways, so the service can turn a stored
 * entity into an edit form and write the edited form back.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.TransmitLogService.ViewModels;
using SysaTro.Module.Wms.Domain.TransmitLog;

namespace SysaTro.Module.Wms.Application.TransmitLogService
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

            // A member is skipped when its source value is null or its ToString is empty, so the
            // entity keeps its own default; a value such as 0 or YesOrNo.N renders as text and is
            // still copied.
            cfg.CreateMap<TransmitLogAddModel, TransmitLogEntity>()
                .ForAllMembers(opt =>
                    opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));

            #endregion

            #region 修改

            // The two update maps have no condition, so every member is copied, including null
            // strings.
            cfg.CreateMap<TransmitLogEntity, TransmitLogUpdateModel>();
            cfg.CreateMap<TransmitLogUpdateModel, TransmitLogEntity>();
            #endregion
        }
    }
}
