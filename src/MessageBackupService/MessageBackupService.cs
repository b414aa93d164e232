/*
 * Manages message backup records and imports them from uploaded Excel sheets. Query, Delete, Edit
 * and Update call the backup repository directly. Add and ExcelImport run inside unit-of-work
 * scopes, so backup rows and their transmit log entry are committed together. ExcelImport spans
 * two contexts: it records the file and its owners through the content-module context and uploads
 * the file to storage. It then reads rows from the sheet at the upload's physical path, fills
 * missing message numbers and line numbers, and writes the rows plus one log entry through the
 * warehouse context. It returns Failed before either commit if a backup or log insert fails.
 */
using AutoMapper;
using SysaTro.Lib.Currency;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core.Extensions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Lib.OSS.Abstractions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Cms.Application.FileService.ViewModels;
using SysaTro.Module.Cms.Domain.File;
using SysaTro.Module.Cms.Domain.FileOwner;
using SysaTro.Module.Cms.Domain.Mime;
using SysaTro.Module.Wms.Application.MessageBackupService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.MessageBackup;
using SysaTro.Module.Wms.Domain.MessageBackup.Models;
using SysaTro.Module.Wms.Domain.TransmitLog;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.MessageBackupService
{
    public class MessageBackupService : IMessageBackupService
    {
        private readonly IMapper _mapper;
        private readonly IMessageBackupRepository _repository;
        private readonly IExcelHandler _excelHandler;
        private readonly IFileRepository _filerepository;
        private readonly IFileStorageProvider _fileStorageProvider;
        private readonly IMimeRepository _mimeRepository;
        private readonly IFileOwnerRepository _ownerRepository;
        private readonly ITransmitLogRepository _transmitLogRepository;
        /// <summary>
        /// File and owner writes join a unit of work from this context; backup and log writes join
        /// one from WmsDbContext.
        /// </summary>
        private readonly SysaTro.Module.Cms.Infrastructure.Repositories.CmsDbContext _cmsdbContext;
        private readonly WmsDbContext _wmsdbContext;
        public MessageBackupService(
            IMapper mapper,
            IMessageBackupRepository repository,
             IExcelHandler excelHandler,
        IFileRepository filerepository,
             IFileStorageProvider fileStorageProvider,
             IMimeRepository mimeRepository,
             IFileOwnerRepository ownerRepository,
              ITransmitLogRepository transmitLogRepository,
             SysaTro.Module.Cms.Infrastructure.Repositories.CmsDbContext cmsdbContext,
             WmsDbContext wmsdbContext
            )
        {
            _mapper = mapper;
            _repository = repository;
            _excelHandler = excelHandler;
            _filerepository = filerepository;
            _fileStorageProvider = fileStorageProvider;
            _mimeRepository = mimeRepository;
            _ownerRepository = ownerRepository;
            _transmitLogRepository = transmitLogRepository;
            _cmsdbContext = cmsdbContext;
            _wmsdbContext = wmsdbContext;
        }

        /// <summary>
        /// 接口报文查询
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Query(MessageBackupQueryModel model)
        {
            // Rows is evaluated before Total, so TotalCount is read from the model only after the
            // awaited query.
            var result = new QueryResultModel<MessageBackupEntity>
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(result);
        }

        /// <summary>
        /// 接口报文新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Add(MessageBackupAddModel model)
        {
            var entity = _mapper.Map<MessageBackupEntity>(model);
            // The backup insert and its log entry share this unit; an early return leaves the
            // scope without reaching Commit.
            using (var uow = _wmsdbContext.NewUnitOfWork())
            {
                // entity.Id and entity.MessageNo are read for the log entry only after this insert
                // has run.
                var result = await _repository.AddAsync(entity, uow);
                if (!result)
                {
                    return ResultModel.Failed();
                }
                //同步到事务日志
                var transmit = new TransmitLogEntity
                {
                    WhseId = entity.WhseId,
                    AreaId = entity.AreaId,
                    TableName = "MessageBackup",
                    EventName = "MessageBackup",
                    TransmitLogId = entity.Id,
                    TransmitLogKey = entity.MessageNo
                };
                // TableName and EventName are both the literal MessageBackup here, while the
                // import path uses the row's message code as EventName.
                result = await _transmitLogRepository.AddAsync(transmit, uow);
                if (!result)
                { return ResultModel.Failed(); }
                // Reached only when both inserts returned true.
                uow.Commit();
                return ResultModel.Result(result);
            }
        }

        /// <summary>
        /// 接口报文删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<IResultModel> Delete(long id)
        {
            // Delete and Update pass no unit of work, so each writes on its own.
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 接口报文修改显示
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity is null) return ResultModel.NotExists;
            var model = _mapper.Map<MessageBackupUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        /// <summary>
        /// 接口报文修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Update(MessageBackupUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity is null) return ResultModel.NotExists;
            // The update map has no null or empty condition, so null strings on the model replace
            // stored values.
            _mapper.Map(model, entity);

            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 上传EXCEL导入
        /// </summary>
        /// <param name="model">文件信息</param>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public async Task<IResultModel> ExcelImport(FileUploadModel model, Lib.Utils.Core.Files.FileInfo fileInfo)
        {
            // SaveId is the saved name up to its first dot: for "abc.x.xlsx" it is "abc", and a
            // name without a dot is kept whole.
            var fileentity = new FileEntity
            {
                ModuleCode = model.ModuleCode,
                Group = model.Group,
                AccessMode = model.AccessMode,
                FileName = fileInfo.FileName,
                SaveId = fileInfo.SaveName.Split('.')[0],
                Path = fileInfo.Path,
                FullPath = fileInfo.FullPath,
                Ext = fileInfo.Ext,
                Size = fileInfo.Size.Size,
                SizeName = fileInfo.Size.ToString(),
                Md5 = fileInfo.Md5
            };
            // Ext is lowercased for the MIME lookup; with no match, Mime is left unset.
            var mime = await _mimeRepository.Get(fileInfo.Ext.ToLower());
            if (mime != null)
            { fileentity.Mime = mime.Value; }

            // Two nested scopes: file and owner rows join cmsuow, and backup and log rows join
            // wmsuow.
            using (var cmsuow = _cmsdbContext.NewUnitOfWork())
            using (var wmsuow = _wmsdbContext.NewUnitOfWork())
            {
                await _filerepository.AddAsync(fileentity, cmsuow);

                if (model.AccessMode == Lib.Utils.Core.Enums.FileAccessMode.Private)
                {
                    // Owner rows are written only for private files with a non-empty Accounts
                    // string.
                    if (model.Accounts != null && model.Accounts.Any())
                    {
                        // Accounts is split on commas with one owner row per entry, all sharing
                        // the file's SaveId; for "a,b" two rows are made. Guid.Parse throws on any
                        // entry that is not a GUID, including the empty entry a trailing comma
                        // yields.
                        var owners = model.Accounts.Split(',')
                            .Select(accountId => new FileOwnerEntity
                            {
                                SaveId = fileentity.SaveId,
                                AccountId = Guid.Parse(accountId)
                            }).ToList();
                        await _ownerRepository.AddAsync(owners, cmsuow);
                    }
                }
                //上传至OSS文件服务器
                var fileObject = new FileObject
                {
                    ModuleCode = fileentity.ModuleCode,
                    Group = fileentity.Group,
                    AccessMode = fileentity.AccessMode,
                    PhysicalPath = model.PhysicalPath,
                    FileInfo = fileInfo
                };
                // The upload happens before the sheet is read.
                await _fileStorageProvider.Upload(fileObject);
                // Url is set after the file insert call, so it shows on the returned entity.
                fileentity.Url = fileInfo.Url;

                //读取excel
                var importmodel = new ImportModel()
                {
                    FilePath = model.PhysicalPath,
                    DataColStart = 1,
                    RowProperty = 5,
                    DataRowStart = 6
                };
                var list = new List<MessageBackupEntity>();
                // The parsed rows come from Import's return value, copied with ToList so they can
                // be indexed and changed below.
                var messages = _excelHandler.Import<MessageBackupEntity>(importmodel, list).ToList();

                // An empty sheet skips both inserts, yet both units still commit and the file
                // record is returned.
                if (messages.Any())
                {
                    // One generated number is shared by every row lacking MessageNo, so blank rows
                    // from one sheet fall under the same message number.
                    var messageno = OrderPrefix.MessageBackup.ToString() + IdHelper.NextId();
                    for (int i = 0; i < messages.Count; i++)
                    {
                        messages[i].MessageNo = string.IsNullOrEmpty(messages[i].MessageNo) ? messageno : messages[i].MessageNo;
                        // A blank MessageLine becomes the zero-based row index, so the third
                        // parsed row gets "2".
                        messages[i].MessageLine = string.IsNullOrEmpty(messages[i].MessageLine) ? i.ToString() : messages[i].MessageLine;
                    }

                    // A failed batch insert returns before either Commit, including the
                    // content-module one.
                    if (!await _repository.AddAsync(messages, wmsuow))
                    { return ResultModel.Failed(); }

                    //同步信息到事务日志
                    var transmit = new TransmitLogEntity
                    {
                        WhseId = messages[0].WhseId,
                        AreaId = messages[0].AreaId,
                        TableName = "Messagebackup",
                        EventName = messages[0].MessageCode,
                        TransmitLogId = messages[0].Id,
                        TransmitLogKey = messages[0].MessageNo
                    };
                    // Only one log entry is written per import, built from the first row after the
                    // batch insert, with the row's MessageCode as EventName.
                    if (!await _transmitLogRepository.AddAsync(transmit, wmsuow))
                    { return ResultModel.Failed(); }
                }

                // The two units commit one after the other, each on its own context, content
                // module first.
                cmsuow.Commit();
                wmsuow.Commit();
                    // Returns the file record, not the imported rows.
                    return ResultModel.Success(fileentity);

            }
        }
    }
}
