namespace SysaTro.Module.Wms.Domain.SkuMasterData.Interfaces
{
    /// <summary>
    /// 物料主档仓储（供只引用Interfaces命名空间的调用方）
    /// </summary>
    public interface ISkuMasterDataRepository : SkuMasterData.ISkuMasterDataRepository
    {
    }
}
