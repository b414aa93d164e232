/*
 * Registers AutoMapper maps that convert logistics task entities to and from their add and update
 * view models, and from entities to route objects. The add map copies a member only when its
 * source value is non-null and its string form is not empty. The entity-to-add-model map leaves
 * status, start time and finish time at the model's defaults.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.LogisticsTask;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// 物流调度任务服务AutoMapper配置
    /// </summary>
    public class MapperConfig : IMapperConfig
    {
        /// <summary>
        /// The add-map condition checks each member's string form: a null Lpn or an empty
        /// ReceiptLot is skipped, but a Priority of 0 becomes "0" and is still copied.
        /// </summary>
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // 添加模型到实体的映射（只映射非空字段）
            cfg.CreateMap<LogisticsTaskAddModel, LogisticsTaskEntity>()
                .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) =>
                    sourceMember != null && sourceMember.ToString() != ""));

            // 修改模型到实体的映射
            cfg.CreateMap<LogisticsTaskEntity, LogisticsTaskUpdateModel>();
            // This map has no member condition, so null or empty values in an update model
            // overwrite the entity's fields.
            cfg.CreateMap<LogisticsTaskUpdateModel, LogisticsTaskEntity>();

            // 实体到添加模型的映射
            cfg.CreateMap<LogisticsTaskEntity, LogisticsTaskAddModel>()
                .ForMember(dest => dest.LogisticsStatus, opt => opt.Ignore())
                .ForMember(dest => dest.StartTime, opt => opt.Ignore())
                .ForMember(dest => dest.FinishTime, opt => opt.Ignore());

            // 物流调度任务实体到LogisticsTaskWay的映射
            cfg.CreateMap<LogisticsTaskEntity, LogisticsTaskWay>()
                .ForMember(dest => dest.TaskId, opt => opt.MapFrom(src => src.Id))
                .ForMember(dest => dest.From, opt => opt.MapFrom(src => src.LocFrom))
                .ForMember(dest => dest.To, opt => opt.MapFrom(src => src.LocTo));
        }
    }
}
