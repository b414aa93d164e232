using SysaTro.Module.Wms.Domain.EnumCommon;
using System;

namespace SysaTro.Module.Wms.Application.MessageBackupService.ViewModels
{
    /// <summary>
    /// Input for a new interface message record; also the base of the update model.
    /// </summary>
    public class MessageBackupAddModel
    {
        /// <summary>
        /// 管辖仓库ID
        /// </summary>
        public int WhseId { get; set; }

        /// <summary>
        /// 区域ID
        /// </summary>
        public long AreaId { get; set; }

        /// <summary>
        /// 接口请求单号
        /// </summary>
        public string MessageNo { get; set; }

        /// <summary>
        /// 接口消息序号
        /// </summary>
        public string MessageLine { get; set; }

        /// <summary>
        /// 来源类型(PDA，SYS)
        /// </summary>
        public string SoureType { get; set; }

        /// <summary>
        /// 接口消息类型
        /// </summary>
        public string MessageCode { get; set; }

        /// <summary>
        /// 接口消息名称
        /// </summary>
        public string MessageName { get; set; }

        /// <summary>
        /// 文本备用信息1
        /// </summary>
        public string Ctext1 { get; set; }/// <summary>
                                          /// 文本备用信息2
                                          /// </summary>
        public string Ctext2 { get; set; }/// <summary>
                                          /// 文本备用信息3
                                          /// </summary>
        public string Ctext3 { get; set; }/// <summary>
                                          /// 文本备用信息4
                                          /// </summary>
        public string Ctext4 { get; set; }/// <summary>
                                          /// 文本备用信息5
                                          /// </summary>
        public string Ctext5 { get; set; }/// <summary>
                                          /// 文本备用信息6
                                          /// </summary>
        public string Ctext6 { get; set; }/// <summary>
                                          /// 文本备用信息7
                                          /// </summary>
        public string Ctext7 { get; set; }/// <summary>
                                          /// 文本备用信息8
                                          /// </summary>
        public string Ctext8 { get; set; }/// <summary>
                                          /// 文本备用信息9
                                          /// </summary>
        public string Ctext9 { get; set; }/// <summary>
                                          /// 文本备用信息10
                                          /// </summary>
        public string Ctext10 { get; set; }/// <summary>
                                           /// 文本备用信息11
                                           /// </summary>
        public string Ctext11 { get; set; }/// <summary>
                                           /// 文本备用信息12
                                           /// </summary>
        public string Ctext12 { get; set; }/// <summary>
                                           /// 文本备用信息13
                                           /// </summary>
        public string Ctext13 { get; set; }/// <summary>
                                           /// 文本备用信息14
                                           /// </summary>
        public string Ctext14 { get; set; }/// <summary>
                                           /// 文本备用信息15
                                           /// </summary>
        public string Ctext15 { get; set; }/// <summary>
                                           /// 文本备用信息16
                                           /// </summary>
        public string Ctext16 { get; set; }/// <summary>
                                           /// 文本备用信息17
                                           /// </summary>
        public string Ctext17 { get; set; }/// <summary>
                                           /// 文本备用信息18
                                           /// </summary>
        public string Ctext18 { get; set; }/// <summary>
                                           /// 文本备用信息19
                                           /// </summary>
        public string Ctext19 { get; set; }/// <summary>
                                           /// 文本备用信息20
                                           /// </summary>
        public string Ctext20 { get; set; }/// <summary>
                                           /// 备用信息1
                                           /// </summary>
        public string Cmemo1 { get; set; }/// <summary>
                                          /// 备用信息2
                                          /// </summary>
        public string Cmemo2 { get; set; }/// <summary>
                                          /// 备用信息3
                                          /// </summary>
        public string Cmemo3 { get; set; }/// <summary>
                                          /// 数值备用信息1
                                          /// </summary>
        public decimal? Ntext1 { get; set; }/// <summary>
                                            /// 数值备用信息2
                                            /// </summary>
        public decimal? Ntext2 { get; set; }/// <summary>
                                            /// 数值备用信息3
                                            /// </summary>
        public decimal? Ntext3 { get; set; }/// <summary>
                                            /// 数值备用信息4
                                            /// </summary>
        public decimal? Ntext4 { get; set; }/// <summary>
                                            /// 数值备用信息5
                                            /// </summary>
        public decimal? Ntext5 { get; set; }
        /// <summary>
        /// Every member is mapped to the entity, but the add map skips null and empty values, so
        /// leaving this unset keeps the entity's own default.
        /// </summary>
        public string MessageUuid { get; set; }/// <summary>
                                               /// 接口消息数据体
                                               /// </summary>
        public string MessageBody { get; set; }/// <summary>
                                               /// 接口包组名称
                                               /// </summary>
        public string MessageGroup { get; set; } = string.Empty;
        /// <summary>
        /// 预定义时间1
        /// </summary>
        public string Dtext1 { get; set; } = DateTime.Now.ToString();

        /// <summary>
        /// 预定义时间2
        /// </summary>
        public string Dtext2 { get; set; } = DateTime.Now.ToString();

        /// <summary>
        /// 预定义时间3 （时间戳）
        /// </summary>
        public string Dtext3 { get; set; } = DateTime.Now.ToString();

        /// <summary>
        /// 接口消息状态
        /// </summary>
        public MessageStatus MessageStatus { get; set; } = MessageStatus.Default;

        /// <summary>
        /// 数据状态
        /// </summary>
        public Enabled Enabled { get; set; } = Enabled.Yes;

        /// <summary>
        /// 手工输入标识
        /// </summary>
        public YesOrNo InputType { get; set; } = YesOrNo.No;
        
    }
}
