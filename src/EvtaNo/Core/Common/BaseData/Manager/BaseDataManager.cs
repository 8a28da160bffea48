namespace EvtaNo.Core.Common.BaseData.Manager
{
    /// <summary>
    /// Resolves base-data providers by name from a static registry, as JobManager does for jobs.
    /// </summary>
    internal class BaseDataManager : IBaseDataManager
    {
        private readonly IServiceProvider _serviceProvider;

        public BaseDataManager(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public async Task<string> InitAsync(string name, List<string> eventNames)
        {
            string key = GetName(name);
            if (!_providerTypes.ContainsKey(key))
            {
                return $"基础数据不存在({name})，请检查";
            }
            var provider = _serviceProvider.GetService(_providerTypes[key]) as IBaseDataProvider;
            return await provider!.InitAsync(eventNames);
        }

        /// <summary>
        /// 注册基础数据初始化者
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        public static void Regist(string name, Type type)
        {
            if (string.IsNullOrWhiteSpace(name)) return;
            string key = GetName(name);
            // First registration for a key wins.
            if (!_providerTypes.ContainsKey(key))
            {
                _providerTypes.Add(key, type);
            }
        }

        private static string GetName(string name) => name.ToLower().Trim();

        private static Dictionary<string, Type> _providerTypes = new Dictionary<string, Type>();
    }
}
