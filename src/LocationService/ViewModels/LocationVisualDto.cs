using System.Collections.Generic;

namespace SysaTro.Module.Wms.Application.LocationService.ViewModels
{
    /// <summary>
    /// Summary of a location area. It holds a count per status plus a nested layout of lane, then
    /// row, then column. The lists start empty, so an area with no locations gives empty maps
    /// rather than null. This holds unless a caller assigns null. ColList, LaneMap, RowMap and
    /// ColMap start as new lists. A LocationCol that is created without a status reads as Empty, so
    /// unfilled cells appear empty in the layout. TotalNum is a separate field and is not computed
    /// from the other counts here.
    /// </summary>
    public class LocationVisualDto
    {
        /// <summary>
        /// 空储位
        /// </summary>
        public int EmptyNum { get; set; }
        /// <summary>
        /// 满储位
        /// </summary>
        public int FullNum { get; set; }
        /// <summary>
        /// 入库锁定
        /// </summary>
        public int InNum { get; set; }
        /// <summary>
        /// 出库锁定
        /// </summary>
        public int OutNum { get; set; }
        /// <summary>
        /// 移动锁定
        /// </summary>
        public int MoveNum { get; set; }
        /// <summary>
        /// 锁定
        /// </summary>
        public int Allocate { get; set; }
        /// <summary>
        /// 打盘锁定
        /// </summary>
        public int DisableNum { get; set; }
        /// <summary>
        /// 警戒
        /// </summary>
        public int WarningNum { get; set; }
        /// <summary>
        /// 拣货站
        /// </summary>
        public int StationNum { get; set; }
        /// <summary>
        /// 存放容器
        /// </summary>
        public int ContainerNum { get; set; }
        /// <summary>
        /// 货位总数
        /// </summary>
        public int TotalNum { get; set; }
        /// <summary>
        /// 巷道列表
        /// </summary>
        public List<int> ColList { get; set; } = new List<int>() { };

        /// <summary>
        /// 厢式库
        /// </summary>
        public List<LocationLane> LaneMap { get; set; } = new List<LocationLane>() { };
    }

    /// <summary>
    /// 巷道
    /// </summary>
    public class LocationLane
    {
        /// <summary>
        /// 巷道
        /// </summary>
        public int Lane { get; set; }

        /// <summary>
        /// 子巷道
        /// </summary>
        public int LaneSite { get; set; }
        /// <summary>
        /// 排列表
        /// </summary>
        public List<LocationRow> RowMap { get; set; } = new List<LocationRow>() { };

    }
    
    /// <summary>
    /// 排
    /// </summary>
    public class LocationRow
    {
        /// <summary>
        /// 排号
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// 列
        /// </summary>
        public List<LocationCol> ColMap { get; set; } = new List<LocationCol>() { };
    }

    /// <summary>
    /// 储位信息
    /// </summary>
    public class LocationCol
    {
        /// <summary>
        /// 储位状态
        /// </summary>
        public LocationStatus LocationStatus { get; set; } = LocationStatus.Empty;
        /// <summary>
        /// 储位代码
        /// </summary>
        public string LocationCode { get; set; }
    }
}
