/*
 * Data-only node of a location tree, where ParentId with the ParentEntity text points at the
 * parent. Type is a LocationType, and location code, area, zone, lane and a Checked flag ride
 * along.
 */
using SysaTro.Module.Wms.Domain.EnumCommon;
using System;

namespace SysaTro.Module.Wms.Application.SpecialStorageService.ViewModels
{
    public class LocationTreeResultModel
    {
        public long Id { get; set; }
        public string ParentEntity { get; set; }
        public long ParentId { get; set; }
        public LocationType Type { get; set; }
        public string Name { get; set; }

        public string LocationCode { get; set; }
        public int AreaId { get; set; }
        public int ZoneId { get; set; }


        public int Lane { get; set; }


        public bool Checked { get; set; }
    }
}
