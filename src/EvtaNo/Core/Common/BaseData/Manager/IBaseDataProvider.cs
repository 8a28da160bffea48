namespace EvtaNo.Core.Common.BaseData.Manager
{
    /// <summary>
    /// 基础数据初始化者【须标记BaseDataAttribute】
    /// </summary>
    public interface IBaseDataProvider
    {
        /// <summary>
        /// 初始化基础数据
        /// </summary>
        /// <param name="eventNames">触发的事件名称</param>
        /// <returns>处理结果</returns>
        Task<string> InitAsync(List<string> eventNames);
    }
}
