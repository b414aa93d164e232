/*
 * Holds two location lists, out ports and stations, and both start empty rather than null.
 */
using System.Collections.Generic;
using SysaTro.Module.Wms.Domain.Location;

namespace SysaTro.Module.Wms.Application.ShipmentService.ViewModels
{
    public class ShipmentStationListModel
    {
        public List<LocationEntity> OutPorts { get; set; } = new List<LocationEntity>();
        public List<LocationEntity> Stations { get; set; } = new List<LocationEntity>();
    }
}
