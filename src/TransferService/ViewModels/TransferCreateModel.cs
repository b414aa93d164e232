/*
 * Wraps a transfer header add model, created empty by default.
 */
namespace SysaTro.Module.Wms.Application.TransferService.ViewModels
{
    public class TransferCreateModel
    {
        public TransferAddModel TransferHeader { get; set; } = new TransferAddModel();
    }
}
