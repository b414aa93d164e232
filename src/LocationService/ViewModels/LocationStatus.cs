using SysaTro.Lib.Mapper.AutoMapper;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace SysaTro.Module.Wms.Application.LocationService.ViewModels
{
    /// <summary>
    /// Storage location states. Numbering starts at zero with Full, so a default-initialized
    /// LocationStatus reads as Full, not Empty. Reordering or renumbering these members changes the
    /// meaning of any integer already stored or exchanged.
    /// </summary>
    public enum LocationStatus
    {
        /// <summary>
        /// The text in each Description attribute is what users see for that state; the numeric
        /// value carries the meaning.
        /// </summary>
        [Description("在库占用")]
        Full = 0,
        /// <summary>
        /// Empty is the only state here that means the location holds nothing and is not reserved.
        /// </summary>
        [Description("储位空闲")]
        Empty = 1,
        [Description("入库占用")]
        In = 2,
        [Description("出库占用")]
        Out = 3,
        [Description("移库占用")]
        Move = 4,
        [Description("分配占用")]
        Allocate = 5,
        [Description("储位禁用")]
        Disabled = 6,
        [Description("数据异常")]
        Warning = 7,
        /// <summary>
        /// Station marks a location that serves as a station, not as storage.
        /// </summary>
        [Description("储位站点")]
        Station = 8,
        /// <summary>
        /// Container is the last state, numbered 9.
        /// </summary>
        [Description("容器占用")]
        Container = 9,
        /// <summary>
        /// Names the task flow uses for the states above: Occupy is Full, Free is Empty, Error is Warning.
        /// </summary>
        Occupy = Full,
        Free = Empty,
        Error = Warning,
    }
}
