/*
 * Registers the AutoMapper maps between the message log view models and the entity, which the
 * message log service uses to add, edit and update records.
 */
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.MessageLogService.ViewModels;
using SysaTro.Module.Wms.Domain.MessageLog;

namespace SysaTro.Module.Wms.Application.MessageLogService
{
    using AutoMapper;

    /// <summary>
    /// 映射配置
    /// </summary>
    public class MapperConfig : IMapperConfig
    {
        /// <summary>
        /// 绑定类映射关系
        /// </summary>
        /// <param name="cfg"></param>
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // Copies a member only when its source value is non-null and its text is not empty, so
            // blank strings leave the entity's value as it was. A WhseId of 0 still maps, because
            // its text is "0".
            cfg.CreateMap<MessageLogAddModel, MessageLogEntity>().ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));
            cfg.CreateMap<MessageLogEntity, MessageLogUpdateModel>();
            // This map has no condition, so empty or null values in an update model are copied
            // onto the loaded entity.
            cfg.CreateMap<MessageLogUpdateModel, MessageLogEntity>();
        }
    }
}
