/*
 * Registers the AutoMapper maps between message backup view models and the entity for the backup
 * service.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Domain.MessageBackup;
using SysaTro.Module.Wms.Application.MessageBackupService.ViewModels;

namespace SysaTro.Module.Wms.Application.MessageBackupService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // Copies a member only when its source is non-null and not an empty string, so blank
            // input keeps the entity defaults.
            cfg.CreateMap<MessageBackupAddModel, MessageBackupEntity>().ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => (sourceMember != null && sourceMember.ToString() != "")));
            cfg.CreateMap<MessageBackupEntity, MessageBackupUpdateModel>();
            cfg.CreateMap<MessageBackupUpdateModel, MessageBackupEntity>();
        }
    }
}
