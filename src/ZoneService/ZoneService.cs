/*
 * Manages storage zones: paged queries, adding with a duplicate check, soft deletion blocked while
 * child records exist, editing, and an initialization that generates one location per row, column
 * and layer. Update and ZoneInit both set the zone's LocationQty and AvailableLocQty; Update
 * counts stored locations, while ZoneInit uses the locations it just built. ZoneInit writes the
 * new locations and the updated zone through one unit of work from the db context and commits only
 * at its end. The data-permission methods pass their arguments straight to the shared utils
 * service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Cms.Domain.Account.Models;
using SysaTro.Module.Cms.Domain.AccountDataPermission.Models;
using SysaTro.Module.Cms.Infrastructure.Queries;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Domain.Zone.Models;
using SysaTro.Lib.Utils.Core.Extensions;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Core;
using SysaTro.Module.Cms.Application.AccountDataPermissionService.ViewModels;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.ZoneService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using Microsoft.Extensions.Logging;

namespace SysaTro.Module.Wms.Application.ZoneService;

public class ZoneService : IZoneService
{
    private readonly IMapper _mapper;
    private readonly IZoneRepository _repository;
    private readonly IAreaRepository _areaRepository;
    private readonly ILocationRepository _locationrepository;
    private readonly IUtilsService _utilsService;
    /// <summary>
    /// Used here only to open the unit of work in ZoneInit.
    /// </summary>
    private readonly WmsDbContext _dbContext;
    public ZoneService(IMapper mapper, IZoneRepository repository, ILocationRepository locationrepository, IAreaRepository areaRepository, WmsDbContext dbContext, IUtilsService utilsService)
    {
        _mapper = mapper;
        _repository = repository;
        _locationrepository = locationrepository;
        _areaRepository = areaRepository;
        _dbContext = dbContext;
        _utilsService=utilsService;
    }

    public async Task<IResultModel> Query(ZoneQueryModel model)
    {
        var result = new QueryResultModel<ZoneEntity>();
        result.Rows = await _repository.Query(model);
        // Total is taken from the query model after the repository call rather than counted here.
        result.Total = model.TotalCount;
        return ResultModel.Success(result);
    }

    public async Task<IResultModel> Add(ZoneAddModel model)
    {
        var entity= _mapper.Map<ZoneEntity>(model);

        // A zone with the same area, lane, location size, rows, columns and layers counts as a
        // duplicate, and nothing is added.
        if (await _repository.ExistsAsync(m =>m.AreaId==model.AreaId&&m.Lane==model.Lane&&m.LocationSize==model.LocationSize&&m.Rows==model.Rows&&m.Columns==model.Columns&&m.Layers==model.Layers))
        {
            return ResultModel.HasExists;
        }

        // The area is looked up by its id, converted with ToInt and boxed to object, so that the
        // zone can inherit the area's warehouse id.
        var area = await _areaRepository.GetAsync((object)entity.AreaId.ToInt());
        entity.WhseId=area.WhseId;
        var result = await _repository.AddAsync(entity);

        return ResultModel.Result(result);
    }

    public async Task<IResultModel> Delete(int id)
    {
        // Deletion is refused while the zone still has child records, and otherwise it is soft.
        if(await _repository.ExistsChild(id))
            return ResultModel.Failed("该储区存在储位明细，请先删除储位明细！");

        var result = await _repository.SoftDeleteAsync(id);
        return ResultModel.Result(result);
    }

    public async Task<IResultModel> Edit(int id)
    {
        var entity = await _repository.GetAsync(id);
        if (entity == null) return ResultModel.NotExists;

        var model = _mapper.Map<ZoneUpdateModel>(entity);
        return ResultModel.Success(model);
    }

    public async Task<IResultModel> Update(ZoneUpdateModel model)
    {
        var entity = await _repository.GetAsync(model.Id);
        if (entity == null) return ResultModel.NotExists;

        _mapper.Map(model, entity);
        // Available locations are the enabled, exclusive-LPN ones with an empty Lpn, less the
        // zone's reserved quantity; for example, 20 free locations with 5 reserved give 15.
        var locationQty = await _locationrepository.Find(m => m.ZoneId == entity.Id,true).CountAsync();
        var availableLocQty = await _locationrepository.Find(m => m.ZoneId == entity.Id && m.Lpn == "" && m.TakeUpType == TakeUpType.ExclusiveLpn && m.Enabled == Enabled.Yes,true).CountAsync();
        entity.LocationQty = locationQty.ToInt();
        entity.AvailableLocQty = (int)(availableLocQty - entity.ReservedQty);
        var result = await _repository.UpdateAsync(entity);
        return ResultModel.Result(result);
    }

    public async Task<IResultModel> Get(int id)
    {
        // An id of 0 returns success with no data instead of querying.
        if (id == 0)
        {
            return ResultModel.Success();
        }

        var entity = await _repository.GetAsync(id);
        return entity != null ? ResultModel.Success(entity) : ResultModel.Failed();
    }

    /// <summary>
    /// 储区初始化（生成储位）
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public async Task<IResultModel> ZoneInit(ZoneInitModel model)
    {
        if (model==null)
        {
            return ResultModel.Failed("传入参数为空");
        }
        // The zone counts as initialized if it already has any location with the same size and
        // type.
        if (await _locationrepository.ExistsAsync(m =>m.ZoneId==model.Id&&m.LocationSize==model.LocationSize&&m.LocationType==model.LocationType))
        {
            return ResultModel.Failed("该储区已初始化过");
        }
        // Rows, columns and layers must each be a comma list or a dash range, so a single bare
        // value such as "3" is rejected.
        if (!model.Rows.Contains(",")&&!model.Rows.Contains("-"))
        {
            return ResultModel.Failed("排参数错误，请检查");
        }

        if (!model.Columns.Contains(",")&&!model.Columns.Contains("-"))
        {
            return ResultModel.Failed("列参数错误，请检查");
        }

        if (!model.Layers.Contains(",")&&!model.Layers.Contains("-"))
        {
            return ResultModel.Failed("层参数错误，请检查");
        }
        // At least two row-sort entries are required.
        if (model.RowSorts.Count<2)
        {
            return ResultModel.Failed("巷道内排序号错误，请检查");
        }

        // Both writes below go through this unit of work, and every early return after this point
        // leaves without calling Commit.
        using var uow = _dbContext.NewUnitOfWork();

        string[] rows;
        string[] columns;
        string[] layers;
        // For pallet locations a spec that contains a comma is split as it stands, and otherwise
        // "a-b" is expanded inclusively; for example, "1-4" gives "1","2","3","4".
        if (model.LocationType==SysaTro.Module.Wms.Domain.EnumCommon.LocationType.PalletLoc)
        {
            if (model.Rows.Contains(","))
            {
                rows = model.Rows.Contains(",") ? model.Rows.Split(',') : null;
            }
            else
            {
                var _rows = model.Rows.Contains("-") ? model.Rows.Split('-') : null;
                // The array is sized end minus start plus one, so the loop fills every slot
                // exactly once.
                rows = new string[_rows[1].ToInt() - _rows[0].ToInt()+1];
                for (int i = 0,row=_rows[0].ToInt(); row <= _rows[1].ToInt(); row++)
                {
                    rows[i++]=row.ToString();
                }
            }

            if (model.Columns.Contains(","))
            {
                columns = model.Columns.Contains(",") ? model.Columns.Split(',') : null;
            }
            else
            {
                var _columns = model.Columns.Contains("-") ? model.Columns.Split('-') : null;
                columns = new string[_columns[1].ToInt() - _columns[0].ToInt()+1];
                for (int i = 0,column=_columns[0].ToInt(); column <= _columns[1].ToInt(); column++)
                {
                    columns[i++]=column.ToString();
                }
            }

            if (model.Layers.Contains(","))
            {
                layers = model.Layers.Contains(",") ? model.Layers.Split(',') : null;
            }
            else
            {
                var _layers = model.Layers.Contains("-") ? model.Layers.Split('-') : null;
                layers = new string[_layers[1].ToInt() - _layers[0].ToInt()+1];
                for (int i = 0,layer=_layers[0].ToInt(); layer <= _layers[1].ToInt(); layer++)
                {
                    layers[i++]=layer.ToString();
                }
            }
        }
        else
        {
            // Other location types get one row per in/out port, numbered from 1, with a single
            // layer and column; for example, 3 ports give rows "1","2","3".
            rows = new string[model.InOutPortQty];
            for (int i = 0; i < model.InOutPortQty; i++)
                rows[i] = (i + 1).ToString();
            layers = ["1"] ;
            columns = ["1"] ;
        }
        // If any of the three arrays is null, the method aborts before any location is built.
        if (rows == null || columns == null || layers == null)
        {
            return ResultModel.Failed("排列层参数解构错误，请检查");
        }

        RowSort[] rowsorts;
        var lanesite = 0;
        if (model.LocationType==SysaTro.Module.Wms.Domain.EnumCommon.LocationType.PalletLoc)
        {
            // The entry whose label holds the lane marker text is dropped from the row sorts and
            // only supplies the lane position through its Sort, which is 0 when no marker exists.
            rowsorts = model.RowSorts.Where(m => !m.Label.Contains("我是巷道")).OrderBy(m => m.Id).Select(n =>
                new RowSort
                {
                    Id = n.Id,
                    Label = n.Label,
                    Sort = n.Sort,
                    Group = "",
                    InsideOrOutside = InsideOrOutside.Inside
                }).ToArray();
            lanesite = model.RowSorts.Where(m => m.Label.Contains("我是巷道")).Select(n => n.Sort).FirstOrDefault();
        }
        else
        {
            // Non-pallet types build one inside row sort per port with Sort 1..n.
            rowsorts = new RowSort[model.InOutPortQty];
            for (int i = 0; i < model.InOutPortQty; i++)
                rowsorts[i] = new RowSort
                {
                    Id = i + 1,
                    Label = $"排序号：{i + 1}",
                    Sort = i + 1,
                    Group = "",
                    InsideOrOutside = InsideOrOutside.Inside
                };
        }

        // Row sorts are read by row position in the generation loop, so both arrays must have the
        // same length.
        if (rows.Length != rowsorts.Length)
        {
            return ResultModel.Failed("排数与巷道内储位排序不一致，请检查");
        }

        // The rows on each side of the lane become outside rows, by array index; for example, with
        // 4 rows and a lane position of 2, indexes 1 and 2 are marked, and with a lane position of
        // 0, indexes 0 and 1 are marked.
        if (rowsorts.Length>1)
        {
            rowsorts[lanesite == 0 ? 1 : lanesite - 1].InsideOrOutside = InsideOrOutside.Outside;
        }
        if (lanesite < rowsorts.Length)
        {
            rowsorts[lanesite].InsideOrOutside = InsideOrOutside.Outside;
        }

        // Rows whose Sort is at or below the lane position form group "1" and the rest group "2";
        // for example, with a lane position of 2, sorts 1–2 go to "1" and sorts 3–4 go to "2".
        foreach (var item in rowsorts)
        {
            if (item.Sort<=lanesite)
            {
                item.Group = "1";
            }
            else
            {
                item.Group = "2";
            }
        }

        var loctionentitys = new List<LocationEntity>();
        // A single template entity is mutated for each position and deep-copied on each add,
        // because adding the template itself would leave every list entry as the same object
        // holding the last values.
        var loctionentity = _mapper.Map<LocationEntity>(model);
        var area = await _areaRepository.GetAsync((object)model.AreaId.ToInt());

        loctionentity.AreaType = area.AreaType;
        loctionentity.ExAreaType = area.AreaType;
        loctionentity.ExZoneType = model.ZoneType.Value;
        loctionentity.Lane = model.Lane;
        // Layers are the outer loop and columns the inner one, giving layers × rows × columns
        // locations; for example, 2 × 4 × 10 gives 80.
        for (int layer = 0; layer < layers.Length; layer++)
        {
            loctionentity.Layer = layers[layer].ToInt();
            for (int row = 0; row < rows.Length; row++)
            {
                loctionentity.Row = rows[row].ToInt();
                loctionentity.Group = rowsorts[row].Group;
                loctionentity.InsideOrOutside = rowsorts[row].InsideOrOutside;
                loctionentity.PickOrder =
                    (short)(loctionentity.InsideOrOutside.ToInt() * 10); //内外侧Enum值为1、2,直接乘10,数据库字段类型设定为SMALLINT
                for (int col = 0; col < columns.Length; col++)
                {
                    // Grid is ceiling(max(column, LocInGrid) / LocInGrid); for example, with
                    // LocInGrid 3, columns 1–3 fall in grid 1, columns 4–6 in grid 2, and column 7
                    // in grid 3.
                    loctionentity.Grid = Math
                        .Ceiling((columns[col].ToInt() < model.LocInGrid ? model.LocInGrid : columns[col].ToInt()) /
                                 (decimal)model.LocInGrid).ToString();
                    loctionentity.Column = columns[col].ToInt();
                    // The code joins row, column and layer, each left-padded to two digits; for
                    // example, row 1, column 12, layer 3 gives "011203".
                    loctionentity.LocationCode =
                        $"{loctionentity.Row.ToString().PadLeft(2, '0')}{loctionentity.Column.ToString().PadLeft(2, '0')}{loctionentity.Layer.ToString().PadLeft(2, '0')}";
                    var loc = DeepCopyByXml(loctionentity);
                    loctionentitys.Add(loc);
                }
            }
        }

        if (loctionentitys.Any())
        {
            await _locationrepository.AddAsync(loctionentitys,uow);
        }
        //更新最大最小行
        if (model.LocationType==SysaTro.Module.Wms.Domain.EnumCommon.LocationType.PalletLoc)
        {
            // For pallet locations the zone is reloaded, the init parameters are copied onto it
            // through ZoneUpdateModel, and its counts are set from the generated list minus
            // ReservedQty.
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;

            var updatemodel = _mapper.Map<ZoneUpdateModel>(model);
            _mapper.Map(updatemodel, entity);
            entity.LocationQty = loctionentitys.Count;
            entity.AvailableLocQty = loctionentitys.Count-entity.ReservedQty;
            await _repository.UpdateAsync(entity,uow);
        }

        uow.Commit();
        return ResultModel.Success();
    }
    
    /// <summary>  
    /// 利用xml序列化和方序列化实现对象的深拷贝  
    /// </summary>  
    /// <typeparam name="T">对象类型</typeparam>  
    /// <param name="obj">对象实例</param>  
    /// <returns></returns>  
    public static T DeepCopyByXml<T>(T obj)
    {
        // The copy is a round trip through XmlSerializer, so only members that the serializer
        // handles survive it, and T needs a public parameterless constructor.
        object retval;
        using (MemoryStream ms = new MemoryStream())
        {
            System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(typeof(T));
            //序列化对象  
            xml.Serialize(ms, obj);
            // Writing leaves the stream at its end, so it is rewound before reading back.
            ms.Seek(0, SeekOrigin.Begin);
            //反序列化对象  
            retval = xml.Deserialize(ms);
            ms.Close();
        }
        return (T)retval;
    }
    
    public async Task<IResultModel> GetZoneList(ZoneQueryModel model)
    {
        var all = await _repository.QueryAll(model);
        // Options are labelled "code(name)", carry the zone id as both value and data, and are
        // de-duplicated and ordered by that id.
        var result = all.Select(m => new OptionResultModel
        {
            Label = $"{m.ZoneCode}({m.ZoneName})",
            Value = m.Id,
            Data = m.Id
        }).DistinctBy(p => p.Value).OrderBy(o => o.Value).ToList();
        return ResultModel.Success(result);
    }
    
    #region 数据绑定权限

    /// <summary>
    /// Data-permission calls are forwarded unchanged to the utils service.
    /// </summary>
    public async Task<IResultModel> QueryBindDataPermissions(AccountDataPermissionQueryModel model)
    {
        return await _utilsService.QueryBindDataPermissions(model);
    }

    public async Task<IResultModel> GetAccount(AccountQueryModel model, AccountType type)
    {
        return await _utilsService.GetAccount(model, type);
    }

    public async Task<IResultModel> BindDataPermissions(AccountDataPermissionAddModel model)
    {
        return await _utilsService.BindDataPermissions(model);
    }
    #endregion

}
