/*
 * Writes message log records through the repository using several MessageLog overloads. The short
 * string overloads fill in defaults and hand off to the longest MethodBase overload. That overload
 * takes group, code and name from the method's declaring type, then either updates a matching
 * stored record or adds a new one. The model overload only inserts, and the explicit-field
 * overload repeats the find-then-update-or-add step with values the caller supplies.
 */
using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Cms.Domain.Content;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.MessageLogService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.MessageLog;
using SysaTro.Lib.Utils.Core.Helpers;
using System;
using System.Reflection;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;

namespace SysaTro.Module.Wms.Application.Core
{
    public class MessageLogger : IMessageLogger
    {
        private readonly IMessageLogRepository _repository;

        public MessageLogger(IMessageLogRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// 消息日志 带参数
        /// </summary>
        public async Task<IResultModel> MessageLog(MessageLogAddModel model)
        {
            // Empty fields get defaults. Group and code are namespace segments 2 and 4 of the
            // running method's declaring type, so SysaTro.Module.Wms.Application.Core gives Wms
            // and Core. The name is the text between the first '<' and the next '>' of that type's
            // name. The number is the MsgLog prefix's integer followed by a new IdHelper id, and
            // the result code is "0". SourceType is forced to Log whenever the model's own
            // MessageNo was empty.
            var entity = new MessageLogEntity
            {
                WhseId = model.WhseId,
                AreaId = model.AreaId,
                MessageGroup = string.IsNullOrEmpty(model.MessageGroup) ? MethodBase.GetCurrentMethod().DeclaringType.Namespace.Split('.')[2] : model.MessageGroup,
                MessageCode = string.IsNullOrEmpty(model.MessageCode) ? MethodBase.GetCurrentMethod().DeclaringType.Namespace.Split('.')[4] : model.MessageCode,
                MessageName = string.IsNullOrEmpty(model.MessageName) ? MethodBase.GetCurrentMethod().DeclaringType.Name.Split('>')[0].Split('<')[1] : model.MessageName,
                MessageNo = string.IsNullOrEmpty(model.MessageNo) ? OrderPrefix.MsgLog.ToInt().ToString() + IdHelper.NextId().ToString() : model.MessageNo,
                TransmitKey = model.TransmitKey,
                ResultCode = string.IsNullOrEmpty(model.ResultCode) ? "0" : model.ResultCode,
                ResultMesssage = model.ResultMesssage,
                ResultData = model.ResultData,
                Filename = model.Filename,
                SourceType = string.IsNullOrEmpty(model.MessageNo) ? LogType.Log : (model.SourceType ?? LogType.Log),
                Udf1 = model.Udf1,
                Udf2 = model.Udf2,
                Udf3 = model.Udf3
            };

            // No lookup of an earlier record here, so every call inserts a new row.
            var result = await _repository.AddAsync(entity);

            return ResultModel.Result(result);
        }

        /// <summary>
        /// Passes this logger's own current method, so group, code and name describe this logger's
        /// code, not the caller's.
        /// </summary>
        public async Task<bool> MessageLog(string msg)
        {
            return await MessageLog(msg, MethodBase.GetCurrentMethod());
        }

        public async Task<bool> MessageLog(string msg, MethodBase method)
        {
            return await MessageLog(msg, method, null, null, null);
        }

        public async Task<bool> MessageLog(string msg, MethodBase method, string? msgno, string? msgkey, string? data)
        {
            // Code "0", Log and Add are fixed here, so this path always inserts.
            return await MessageLog(msg, method, msgno, msgkey, data, "0", LogType.Log, CmdType.Add);
        }

        public async Task<bool> MessageLog(string msg, MethodBase method, string? msgno, string? msgkey, string? data, string code = "0", LogType logtype = LogType.Log, CmdType cmdType = CmdType.Add)
        {
            // Short namespaces fall back to the whole string: for A.B.C the group is C but the
            // code is A.B.C.
            var messageGroup = method.DeclaringType.Namespace.Split('.').Length > 2 ? method.DeclaringType.Namespace.Split('.')[2] : method.DeclaringType.Namespace;
            var messagecode = method.DeclaringType.Namespace.Split('.').Length > 4 ? method.DeclaringType.Namespace.Split('.')[4] : method.DeclaringType.Namespace;
            // When the text before the first '>' contains '<', the name is what follows that '<',
            // so "<Send>x" gives "Send"; other names are used whole.
            var messagename = method.DeclaringType.Name.Split('>').Length == 0 ? method.DeclaringType.Name : method.DeclaringType.Name.Split('>')[0].Split('<').Length > 1 ? method.DeclaringType.Name.Split('>')[0].Split('<')[1] : method.DeclaringType.Name;
            // A generated number is new, so updating an earlier record needs its number passed in
            // msgno.
            var messageno = string.IsNullOrEmpty(msgno) ? OrderPrefix.MsgLog.ToInt().ToString() + IdHelper.NextId().ToString() : msgno;
            var entity = new MessageLogEntity()
            {
                MessageGroup = messageGroup,
                MessageCode = messagecode,
                MessageName = messagename,
                MessageNo = messageno,
                TransmitKey = msgkey,
                ResultCode = code,
                ResultMesssage = msg,
                ResultData = data,
                SourceType = logtype
            };
            var repository = _repository;
            // Matches group, code, name and number, narrowed by transmit key through WhereNotNull;
            // the result is used only for Update.
            var messageLogEntity = await repository.Find(m => m.MessageGroup == messageGroup
                   && m.MessageCode == messagecode
                   && m.MessageName == messagename
                   && m.MessageNo == messageno, true)
                   .WhereNotNull(msgkey, m => m.TransmitKey == msgkey)
                   .FirstAsync();
            // Only Update with a match changes a row, copying the four result fields. Every other
            // case, including Update with no match, inserts, so Add can store a second row with
            // the same keys.
            if (messageLogEntity != null && cmdType == CmdType.Update)
            {
                messageLogEntity.ResultCode = entity.ResultCode;
                messageLogEntity.ResultMesssage = entity.ResultMesssage;
                messageLogEntity.ResultData = entity.ResultData;
                messageLogEntity.SourceType = entity.SourceType;
                return await repository.UpdateAsync(messageLogEntity);
            }
            return await repository.AddAsync(entity);


        }

        /// <summary>
        /// Nothing is generated here: every identifying field, even an empty messageNo, is stored
        /// as the caller gives it.
        /// </summary>
        public async Task<bool> MessageLog(string resultMesssage, string messageGroup, string messageCode, string messageName, string messageNo, string transmitKey, string ResultData, string ResultCode = "0", LogType logtype = LogType.Log, CmdType cmdType = CmdType.Add)
        {
            // Only this overload sets the creator (empty Guid) and local creation time; an update
            // leaves the existing row's values.
            var entity = new MessageLogEntity()
            {
                SourceType = logtype,
                MessageGroup = messageGroup,
                MessageCode = messageCode,
                MessageName = messageName,
                MessageNo = messageNo,
                TransmitKey = transmitKey,
                ResultData = ResultData,
                ResultCode = ResultCode,
                ResultMesssage = resultMesssage,
                CreatedBy = Guid.Empty,
                CreatedTime = DateTime.Now,
            };
            var repository = _repository;
            var messageLogEntity = await repository.Find(m => m.MessageGroup == messageGroup
                    && m.MessageCode == messageCode
                    && m.MessageName == messageName
                    && m.MessageNo == messageNo, true)
                    .WhereNotNull(transmitKey, m => m.TransmitKey == transmitKey)
                    .FirstAsync();
            if (messageLogEntity != null && cmdType == CmdType.Update)
            {
                messageLogEntity.ResultCode = entity.ResultCode;
                messageLogEntity.ResultMesssage = entity.ResultMesssage;
                messageLogEntity.ResultData = entity.ResultData;
                messageLogEntity.SourceType = entity.SourceType;
                return await repository.UpdateAsync(messageLogEntity);
            }
            return await repository.AddAsync(entity);
        }
    }
}
