/*
 * Picks putaway locations, returned as a list of location codes in the order they should be tried.
 * GetFlatLocation first looks up the SKU master for the owner and SKU. For a hand or recommended
 * putaway of a SKU whose grade flag is not "01", it gathers enabled fixed ordinary locations whose
 * special flag sorts at or below that grade. Otherwise it takes the special flag of the first
 * enabled special-storage record tied to the warehouse and gathers locations with exactly that
 * flag. Both paths sort and filter the candidates the same way and stop once a location matches
 * the target flag or belongs to a zero-reserve special storage; GetLowerSpecial finds flags whose
 * free capacity is close to the reserve.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Common;
using System.Linq.Expressions;
using System;
using SysaTro.Lib.Utils;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Lib.Utils.Core;

using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core;
using SysaTro.Lib.Data.Query;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.SpecialStorage;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain;
using SysaTro.Module.Wms.Application.LocationService.ViewModels;

namespace SysaTro.Module.Wms.Application.LocationService
{
    /// <summary>
    /// 储位管理应用服务实现。
    /// </summary>
    public partial class LocationService : ILocationService
    {
        #region Private

        #region WMSII
        /// <summary>
        /// Collects special flags whose free capacity is at or near the reserve: enabled ordinary
        /// Target locations with an empty Lpn, minus pallets already headed there. Example: 10 such
        /// locations, 4 pending pallets and ReservedQty 5 give 6 &lt;= 6, so the flag is included.
        /// </summary>
        private List<string> GetLowerSpecial()
        {
            List<string> lowerSpecialflagList = new List<string>();
            // Distinct works on the (SpecialFlag, ReservedQty) pair, so one flag stored with two
            // reserve values is checked twice; the Distinct on return removes repeated flags.
            var specialstorageList = _specialStorageRepository.Find(m => (int)m.Enabled == 1).Select(t => new { t.SpecialFlag, t.ReservedQty }).Distinct().ToList();
            foreach (var item in specialstorageList)
            {
                var selectLowerSpecialflagList = _repository.Find(m => m.SpecialFlag == item.SpecialFlag
                    && (int)m.Enabled == 1
                    && m.Lpn == ""
                    && (int)m.TakeUpType == (int)TakeUpType.Target
                    && (int)m.LocationType == (int)LocationStatisticalType.Ordinary).ToList();
                int selectLowerSpecialCount = selectLowerSpecialflagList.Count();
                // Pending pallets are enabled palletize rows for the flag that have a lane (ToLane
                // > 0) but no location yet (ToLoc == 0), counted by distinct Lpn so several rows
                // for one pallet count once.
                int palletizeCount = _repositoryPalletize.Find(m => m.SpecialFlag == item.SpecialFlag
                    && m.ToLane > 0
                    && m.ToLoc == 0
                    && (int)m.Enabled == 1).Select(t => t.Lpn).Distinct().Count();
                if ((selectLowerSpecialCount - palletizeCount) <= (item.ReservedQty + 1))
                {
                    // Flags come from the matched locations, so a flag with zero free locations
                    // adds nothing here even when the condition holds.
                    lowerSpecialflagList.AddRange(selectLowerSpecialflagList.Select(m => m.SpecialFlag).Distinct());
                }
            }
            return lowerSpecialflagList.Distinct().ToList();
        }
        #endregion WMSII

        #endregion Private

        #region 库区管理模块

        #region WMSII

        public async Task<IResultModel<List<string>>> GetFlatLocation(FlatLocationQueryModel model)
        {

            IResultModel<List<string>> resultList = new ResultModel<List<string>>();
            List<string> listEntity = new List<string>();
            string specialflag = "";
            // When no enabled SKU master matches, the grade path is skipped and only the warehouse
            // path below runs.
            SkuMasterDataEntity skuMaster = await _skuMasterDataRepository.Find(t => (int)t.Enabled == 1 && t.StorerKey == model.Owner && t.Sku == model.SkuNo).FirstAsync();
            //获取不平等库位
            string specialstr = "";
            List<LocInfo> mergeList = new List<LocInfo>();
            if (skuMaster != null)
            {
                SpecialStorageEntity specialstorage = await _specialStorageRepository.Find(t => (int)t.Enabled == 1 && t.SpecialFlag == skuMaster.GradeFlag).FirstAsync();


                // The grade path applies only to non-"01" grades and only to hand or recommended
                // putaway; any other case falls through to the warehouse path.
                if (skuMaster.GradeFlag != "01" && (model.PutawayType == PutawayType.PutawayHand || model.PutawayType == PutawayType.PutawayRecommend))
                {
                    // The CompareTo filter keeps locations whose flag sorts at or below the SKU's
                    // grade flag. The per-list layer order here is replaced by the full sort
                    // below.
                    var locationEntitys1 = (await _repository.Find(t => (int)t.Enabled == 1 && t.Fixed == 1 && (int)t.LocationType == (int)LocationStatisticalType.Ordinary && t.InsideOrOutside == InsideOrOutside.Inside && t.SpecialFlag.CompareTo(skuMaster.GradeFlag) <= 0).ToListAsync()).OrderBy(t => t.Layer).ToList();
                    var locationEntitys2 = (await _repository.Find(t => (int)t.Enabled == 1 && t.Fixed == 1 && (int)t.LocationType == (int)LocationStatisticalType.Ordinary && t.InsideOrOutside == InsideOrOutside.Outside && t.SpecialFlag.CompareTo(skuMaster.GradeFlag) <= 0).ToListAsync()).OrderByDescending(t => t.Layer).ToList();
                    // Both branches append the outside locations after the inside ones, and the
                    // sort that follows sets the final order anyway.
                    if (locationEntitys1.Count() <= locationEntitys2.Count())
                    {
                        locationEntitys1.AddRange(locationEntitys2);
                    }
                    else
                    {
                        locationEntitys2.ForEach(m => locationEntitys1.Add(m));
                    }
                    // Ordering by descending on a bool puts Outside locations (true) first, then
                    // by layer, column and grid ascending.
                    locationEntitys1 = locationEntitys1.OrderByDescending(t => t.InsideOrOutside == InsideOrOutside.Outside).ThenBy(t => t.Layer).ThenBy(t => t.Column).ThenBy(t => t.Grid).ToList();
                    foreach (var entity in locationEntitys1)
                    {
                        // Skips a location when its grid, column and layer cell holds more than
                        // one location, at least one of them has an empty Lpn, and this location
                        // has no inventory with ExAvailableQty > 0. The inventory query runs once
                        // per location that passes the first two tests.
                        if (locationEntitys1.Where(t => t.Grid == entity.Grid && t.Column == entity.Column && t.Layer == entity.Layer).Count() > 1 &&
                            locationEntitys1.Where(t => t.Grid == entity.Grid && t.Column == entity.Column && t.Layer == entity.Layer && t.Lpn == "").Count() > 0 &&
                            (await _inventoryRepository.Find(t => t.LocId == entity.Id).ToListAsync()).Where(s => s.ExAvailableQty > 0).Count() == 0)
                        {
                            continue;
                        }
                        listEntity.Add(entity.ExLocationCode);
                        // Stops at the first kept location whose flag equals the SKU grade or
                        // whose warehouse-linked special storage has ReservedQty 0. The returned
                        // list therefore ends with that location, preceded by every earlier kept
                        // one.
                        if (skuMaster.GradeFlag == entity.SpecialFlag || (await _specialStorageRepository.Find(t => (int)t.Enabled == 1 && t.SpecialFlag == entity.SpecialFlag && (t.FromWhouse == model.Whouse || t.ToWhouse == model.Whouse)).FirstAsync()).ReservedQty == 0)
                        {
                            resultList.ResultCode = 1;
                            resultList.Data = listEntity;
                            return resultList;
                        }
                    }
                    // With no stopping location, every kept code is returned; ResultCode is 1 even
                    // when the list is empty.
                    resultList.ResultCode = 1;
                    resultList.Data = listEntity;
                    return resultList;
                }
            }

            // The first enabled special-storage record for the warehouse decides the flag; if
            // there is none, specialflag stays "" and only locations with an empty flag match
            // below.
            var specialflagList = (await _specialStorageRepository.Find(t => (int)t.Enabled == 1 && (t.FromWhouse == model.Whouse || t.ToWhouse == model.Whouse)).ToListAsync()).Select(t => new { t.FromWhouse, t.ToWhouse, t.SpecialFlag }).ToList();
            foreach (var specialEntity in specialflagList)
            {
                if (specialEntity.FromWhouse == model.Whouse || specialEntity.ToWhouse == model.Whouse)
                {
                    specialflag = specialEntity.SpecialFlag;
                    break;
                }
            }
            //获取下等级
            List<string> lowerSpecialflagList = new List<string>();
            // The lower-grade list is built only when the warehouse flag is not "01".
            if (specialflag != "01")
            {
                lowerSpecialflagList = GetLowerSpecial();
            }
            var EnablelocList = (await _repository.Find(t => (int)t.Enabled == 1 && t.Fixed == 1).ToListAsync()).Where(x => lowerSpecialflagList.Any(z => x.SpecialFlag != z));


            // Unlike the grade path, this path matches the flag exactly instead of taking every
            // lower-sorting flag.
            List<LocationEntity> locationEntitys_1 = (await _repository.Find(t => (int)t.Enabled == 1 && t.Fixed == 1 && (int)t.LocationType == (int)LocationStatisticalType.Ordinary && t.InsideOrOutside == InsideOrOutside.Inside && t.SpecialFlag == specialflag).ToListAsync()).OrderBy(t => t.Layer).ToList();
            List<LocationEntity> locationEntitys_2 = (await _repository.Find(t => (int)t.Enabled == 1 && t.Fixed == 1 && (int)t.LocationType == (int)LocationStatisticalType.Ordinary && t.InsideOrOutside == InsideOrOutside.Outside && t.SpecialFlag == specialflag).ToListAsync()).OrderBy(t => t.Layer).ToList();
            if (locationEntitys_1.Count() <= locationEntitys_2.Count())
            {
                locationEntitys_1.AddRange(locationEntitys_2);
            }
            else
            {
                locationEntitys_1.AddRange(locationEntitys_2);
            }

            // Same ordering as the grade path: outside first, then layer, column and grid.
            IList<LocationEntity> locationEntitys = locationEntitys_1.OrderByDescending(t => t.InsideOrOutside == InsideOrOutside.Outside).ThenBy(t => t.Layer).ThenBy(t => t.Column).ThenBy(t => t.Grid).ToList();

            foreach (var entity in locationEntitys)
            {
                // Same shared-cell skip rule as the grade path, here applied to the exact-flag
                // candidates.
                if (locationEntitys.Where(t => t.Grid == entity.Grid && t.Column == entity.Column && t.Layer == entity.Layer).Count() > 1 &&
                    locationEntitys.Where(t => t.Grid == entity.Grid && t.Column == entity.Column && t.Layer == entity.Layer && t.Lpn == "").Count() > 0 &&
                    (await _inventoryRepository.Find(t => t.LocId == entity.Id).ToListAsync()).Where(s => s.ExAvailableQty > 0).Count() == 0)
                {
                    continue;
                }
                listEntity.Add(entity.ExLocationCode);
                // Stops once the location's flag equals the warehouse flag or its special storage
                // has no reserve.
                if (specialflag == entity.SpecialFlag || (await _specialStorageRepository.Find(t => (int)t.Enabled == 1 && t.SpecialFlag == entity.SpecialFlag && (t.FromWhouse == model.Whouse || t.ToWhouse == model.Whouse)).FirstAsync()).ReservedQty == 0)
                {
                    resultList.ResultCode = 1;
                    resultList.Data = listEntity;
                    return resultList;
                }
            }
            // Reached when no location meets the stop rule; all kept codes are returned with
            // ResultCode 1.
            resultList.ResultCode = 1;
            resultList.Data = listEntity;
            return resultList;
        }
        #endregion WMSII

        #endregion 库区管理模块
    }
}
