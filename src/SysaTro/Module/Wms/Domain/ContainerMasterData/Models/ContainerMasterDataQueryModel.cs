using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.ContainerMasterData.Models
{
    /// <summary>
    /// 容器主档查询模型
    /// </summary>
    public class ContainerMasterDataQueryModel : QueryModel
    {
    }
}
