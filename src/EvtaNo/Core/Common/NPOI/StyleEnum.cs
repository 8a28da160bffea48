namespace EvtaNo.Core.Common.NPOI
{
    /// <summary>
    /// 表格样式枚举
    /// </summary>
    public enum StyleEnum
    {
        /// <summary>
        /// 标题
        /// </summary>
        Head,

        /// <summary>
        /// 网址
        /// </summary>
        Url,

        /// <summary>
        /// 时间
        /// </summary>
        Time,

        /// <summary>
        /// 纯数字：过小长度的数值会补充小数位数（和NumberDecimals属性绑定），过长的数值会使用“E”（科学计数显示模式）显示；
        /// </summary>
        Number,

        /// <summary>
        /// 金额
        /// </summary>
        Money,

        /// <summary>
        /// 百分比
        /// </summary>
        Percentage,

        /// <summary>
        /// 中文大写金额
        /// </summary>
        ChineseCapital,

        /// <summary>
        /// 自动适应长度
        /// </summary>
        textLength,

        /// <summary>
        /// 默认
        /// </summary>
        Default,
    }
}
