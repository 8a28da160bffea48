namespace EvtaNo.Core.Common.BaseData.Manager
{
    /// <summary>
    /// 基础数据运行时管理
    /// </summary>
    public interface IBaseDataManager
    {
        /// <summary>
        /// 按名称执行基础数据初始化
        /// </summary>
        /// <param name="name">BaseDataAttribute的名称</param>
        /// <param name="eventNames">事件名称</param>
        /// <returns>处理结果</returns>
        Task<string> InitAsync(string name, List<string> eventNames);
    }
}
