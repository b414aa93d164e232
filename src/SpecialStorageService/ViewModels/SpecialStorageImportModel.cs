/*
 * Wraps a list of long record Ids as a request body; it holds no logic.
 */
using SysaTro.Module.Wms.Domain.EnumCommon;
using System.Collections.Generic;

namespace SysaTro.Module.Wms.Application.SpecialStorageService.ViewModels
{
    public class SpecialStorageImportModel
    {
        public List<long> Ids { get; set; }
    }
}
