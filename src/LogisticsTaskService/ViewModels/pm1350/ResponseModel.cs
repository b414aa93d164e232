/*
 * Carries an interface response as a message string, a code string and a payload of any type.
 */
namespace SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels.pm1350
{
    /// <summary>
    /// 接口响应模型
    /// </summary>
    public class ResponseModel
    {
        public string msg { get; set; }
        public string code { get; set; }
        public object data { get; set; }
    }
}
