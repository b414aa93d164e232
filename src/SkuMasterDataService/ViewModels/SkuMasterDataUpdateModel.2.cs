/*
 * Request models for changing material master records: a single-record update that carries all the
 * add model's fields plus the target id, and two batch payloads that each apply one loose-part
 * flag or one production date to every id in their list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.SkuMasterDataService.ViewModels
{
    /// <summary>
    /// Inherits every field of SkuMasterDataAddModel, so an update carries the same data as an add,
    /// plus the id of the record to change.
    /// </summary>
    public class SkuMasterDataUpdateModel : SkuMasterDataAddModel
    {
        /// <summary>
        /// 要修改的数据id
        /// </summary>
        [Required(ErrorMessage = "请选择要修改的物料数据")]
        public long Id { get; set; }

    }

    /// <summary>
    /// 物料是否散件批量修改数据实体
    /// </summary>
    public class SkuMasterDataUpdateReport
    {
        //需要修改的数据集
        public List<long> Ids = new List<long>();

        //是否散件
        public YesOrNo yesOrNo { get; set; }
    }

    /// <summary>
    /// 物料修改生产日期
    /// </summary>
    public class SkuMasterDataUpdateDateReport
    {
        //需要修改的数据集
        public List<long> Ids = new List<long>();

        //生产日期
        public DateTime startDate { get; set; }

    }
}
