using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.MessageBackup
{
    /// <summary>
    /// 接口报文
    /// </summary>
    public class MessageBackupEntity : EntityBase<long>
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// 报文号
        /// </summary>
        public string MessageNo { get; set; }

        /// <summary>
        /// 报文行号
        /// </summary>
        public string MessageLine { get; set; }

        /// <summary>
        /// 来源类型
        /// </summary>
        public string SoureType { get; set; }

        /// <summary>
        /// 报文代码
        /// </summary>
        public string MessageCode { get; set; }

        /// <summary>
        /// 报文名称
        /// </summary>
        public string MessageName { get; set; }

        /// <summary>
        /// 文本1
        /// </summary>
        public string Ctext1 { get; set; }

        /// <summary>
        /// 文本2
        /// </summary>
        public string Ctext2 { get; set; }

        /// <summary>
        /// 文本3
        /// </summary>
        public string Ctext3 { get; set; }

        /// <summary>
        /// 文本4
        /// </summary>
        public string Ctext4 { get; set; }

        /// <summary>
        /// 文本5
        /// </summary>
        public string Ctext5 { get; set; }

        /// <summary>
        /// 文本6
        /// </summary>
        public string Ctext6 { get; set; }

        /// <summary>
        /// 文本7
        /// </summary>
        public string Ctext7 { get; set; }

        /// <summary>
        /// 文本8
        /// </summary>
        public string Ctext8 { get; set; }

        /// <summary>
        /// 文本9
        /// </summary>
        public string Ctext9 { get; set; }

        /// <summary>
        /// 文本10
        /// </summary>
        public string Ctext10 { get; set; }

        /// <summary>
        /// 文本11
        /// </summary>
        public string Ctext11 { get; set; }

        /// <summary>
        /// 文本12
        /// </summary>
        public string Ctext12 { get; set; }

        /// <summary>
        /// 文本13
        /// </summary>
        public string Ctext13 { get; set; }

        /// <summary>
        /// 文本14
        /// </summary>
        public string Ctext14 { get; set; }

        /// <summary>
        /// 文本15
        /// </summary>
        public string Ctext15 { get; set; }

        /// <summary>
        /// 文本16
        /// </summary>
        public string Ctext16 { get; set; }

        /// <summary>
        /// 文本17
        /// </summary>
        public string Ctext17 { get; set; }

        /// <summary>
        /// 文本18
        /// </summary>
        public string Ctext18 { get; set; }

        /// <summary>
        /// 文本19
        /// </summary>
        public string Ctext19 { get; set; }

        /// <summary>
        /// 文本20
        /// </summary>
        public string Ctext20 { get; set; }

        /// <summary>
        /// 备注1
        /// </summary>
        public string Cmemo1 { get; set; }

        /// <summary>
        /// 备注2
        /// </summary>
        public string Cmemo2 { get; set; }

        /// <summary>
        /// 备注3
        /// </summary>
        public string Cmemo3 { get; set; }

        /// <summary>
        /// 数值1
        /// </summary>
        public decimal? Ntext1 { get; set; }

        /// <summary>
        /// 数值2
        /// </summary>
        public decimal? Ntext2 { get; set; }

        /// <summary>
        /// 数值3
        /// </summary>
        public decimal? Ntext3 { get; set; }

        /// <summary>
        /// 数值4
        /// </summary>
        public decimal? Ntext4 { get; set; }

        /// <summary>
        /// 数值5
        /// </summary>
        public decimal? Ntext5 { get; set; }

        /// <summary>
        /// 报文UUID
        /// </summary>
        public string MessageUuid { get; set; }

        /// <summary>
        /// 报文体
        /// </summary>
        public string MessageBody { get; set; }

        /// <summary>
        /// 报文分组
        /// </summary>
        public string MessageGroup { get; set; }

        /// <summary>
        /// 日期1
        /// </summary>
        public string Dtext1 { get; set; }

        /// <summary>
        /// 日期2
        /// </summary>
        public string Dtext2 { get; set; }

        /// <summary>
        /// 日期3
        /// </summary>
        public string Dtext3 { get; set; }

        /// <summary>
        /// 报文状态
        /// </summary>
        public MessageStatus MessageStatus { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }

        /// <summary>
        /// 导入方式
        /// </summary>
        public YesOrNo InputType { get; set; }
    }
}
