/*
 * Resolves logistics task paths: parses a template of a given path type into path steps, and finds
 * the pair of locations for a step.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Location;

namespace SysaTro.Module.Wms.Application.Abstractions
{
    public interface IPathRoute
    {
        Task<(LocationEntity, LocationEntity)> GetStationEntity(LogisticsTaskPath taskPath);

        Task<IResultModel<List<LogisticsTaskPath>>> ResolvePathTemplate(string path, PathType pathType);
    }
}
