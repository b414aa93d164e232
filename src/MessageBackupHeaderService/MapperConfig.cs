/*
 * Registers the AutoMapper maps that the header service uses to turn view models into entities and
 * back.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Domain.MessageBackupHeader;
using SysaTro.Module.Wms.Application.MessageBackupHeaderService.ViewModels;

namespace SysaTro.Module.Wms.Application.MessageBackupHeaderService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // A member is copied only when its source is non-null and its ToString is not empty,
            // so blank input leaves the entity's defaults in place.
            cfg.CreateMap<MessageBackupHeaderAddModel, MessageBackupHeaderEntity>().ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => (sourceMember != null && sourceMember.ToString() != "")));
            cfg.CreateMap<MessageBackupHeaderEntity, MessageBackupHeaderUpdateModel>();
            cfg.CreateMap<MessageBackupHeaderUpdateModel, MessageBackupHeaderEntity>();
        }
    }
}
