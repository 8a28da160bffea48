/*
 * Dispatches named events to handler types kept in a static registry shared by every instance.
 * Startup code calls RegistEvent to map a name to handler types. TriggerAsync later wraps its
 * payload in an EventArg, looks up the normalized name, resolves each registered type from the
 * service provider and awaits its HandleAsync in registration order. Names are compared after
 * lowercasing and trimming, so " Order " and "order" are one event.
 */
using Microsoft.Extensions.DependencyInjection;

namespace EvtaNo.Core.Common.Event
{
    /// <summary>
    /// 事件分发器
    /// </summary>
    public class EventManager : IEventManager
    {
        private readonly IServiceProvider _serviceProvider;

        public EventManager(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        #region 触发事件

        public async Task TriggerAsync(string eventName, long id)
        {
            await TriggerAsync(new EventArg() { Name = eventName, ID = id });
        }

        public async Task TriggerAsync(string eventName, string id)
        {
            await TriggerAsync(new EventArg() { Name = eventName, ID = id });
        }

        public async Task TriggerAsync(string eventName, List<long> ids)
        {
            // An empty list triggers nothing. The ids are boxed into a List<object> because
            // EventArg.IDList holds either long or string entries.
            if (!ids.Any()) return;
            var idList = new List<object>();
            ids.Each(id => idList.Add(id));
            await TriggerAsync(new EventArg() { Name = eventName, IDList = idList });
        }

        public async Task TriggerAsync(string eventName, List<string> ids)
        {
            if (!ids.Any()) return;
            var idList = new List<object>();
            ids.Each(id => idList.Add(id));
            await TriggerAsync(new EventArg() { Name = eventName, IDList = idList });
        }

        public async Task TriggerAsync(string eventName, object model)
        {
            await TriggerAsync(new EventArg() { Name = eventName, Model = model });
        }

        public async Task TriggerAsync(EventArg e)
        {
            if (string.IsNullOrWhiteSpace(e.Name)) return;
            string eventName = GetEventName(e.Name);
            //是否存在此监听事件的事件处理类
            if (_handlers.ContainsKey(eventName))
            {
                //遍历处理类
                foreach (var handlerType in _handlers[eventName])
                {
                    //触发事件
                    var eventHandle = _serviceProvider.GetService(handlerType) as IEventHandler;
                    // Types that the service provider cannot resolve, or that do not implement
                    // IEventHandler, yield null and are skipped. Handlers run one after another,
                    // so an exception from one stops the rest and reaches the caller.
                    if (eventHandle != null)
                    {
                        await eventHandle.HandleAsync(e);
                    }
                }
            }
        }

        #endregion

        #region 静态方法

        /// <summary>
        /// 注册事件处理器
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        public static void RegistEvent(string name, Type type)
        {
            // Blank names are ignored. A type is appended even if it is already listed, so
            // registering it twice under one name makes TriggerAsync resolve and call it twice.
            if (string.IsNullOrWhiteSpace(name)) return;
            //获取事件名称
            string eventName = GetEventName(name);
            //是否不存在此事件处理管理集合中
            if (!_handlers.ContainsKey(eventName))
            {
                //初始化当前事件的处理管理集合
                _handlers[eventName] = new List<Type>();
            }
            //添加事件处理类类型
            _handlers[eventName].Add(type);
        }

        public static bool Exist(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return false;
            //获取事件名称
            string eventName = GetEventName(name);
            return _handlers.ContainsKey(eventName);
        }

        /// <summary>
        /// Returns true as soon as any non-blank name is registered. An empty list, or one with no
        /// registered names, gives false.
        /// </summary>
        public static bool Exist(List<string> names)
        {
            if (names.Any())
            {
                foreach (var item in names)
                {
                    if (string.IsNullOrWhiteSpace(item)) continue;
                    //获取事件名称
                    string eventName = GetEventName(item);
                    if (_handlers.ContainsKey(eventName)) return true;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Registration, lookup and triggering all use this normalization; any of them skipping it
        /// would stop names from matching.
        /// </summary>
        private static string GetEventName(string name) => name.ToLower().Trim();
        /// <summary>
        /// 事件处理容器
        /// </summary>
        private static Dictionary<string, List<Type>> _handlers = new Dictionary<string, List<Type>>();
    }
}
