/*
 * Writes message logs through overloads that range from a bare message to one with the calling
 * method, number, key, data, code, log type and command type.
 */
using System.Reflection;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.MessageLogService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.Abstractions
{
    public interface IMessageLogger
    {
        /// <summary>
        /// Only this model overload returns a result model; the others report success as a bool.
        /// </summary>
        Task<IResultModel> MessageLog(MessageLogAddModel model);

        Task<bool> MessageLog(string msg);

        Task<bool> MessageLog(string msg, MethodBase method);

        Task<bool> MessageLog(string msg, MethodBase method, string msgno, string msgkey, string data);

        Task<bool> MessageLog(string msg, MethodBase method, string msgno, string msgkey, string data, string code, LogType logtype, CmdType cmdType);
    }
}
