/*
 * Carries a warehouse Id, an area Id, a Special value as text and a list of record Ids; it holds
 * no logic.
 */
using SysaTro.Module.Wms.Domain.EnumCommon;
using System.Collections.Generic;

namespace SysaTro.Module.Wms.Application.SpecialStorageService.ViewModels
{
    public class LocationTreeBindtModel
    {
        public int WhseId { get; set; }

        public int AreaId { get; set; }

        public string Special { get; set; }


        public List<long> Ids { get; set; }
    }
}
