/*
 * Turns one EventArg into calls on typed virtual hooks that subclasses override to react to an
 * event. HandleAsync(EventArg) checks the four payload forms in a fixed order (single ID, ID list,
 * single model, model list) and forwards each one that is present, so one argument may reach
 * several hooks. List forms are split into batches of the constructor's page size through Page.
 * The generic subclass narrows the object-based model hooks to items of type T.
 */
namespace EvtaNo.Core.Common.Event
{
    /// <summary>
    /// 事件处理器抽象
    /// </summary>
    public abstract class AbstractEventHandler : IEventHandler
    {
        /// <summary>
        /// Batch size handed to Page for ID and model lists. The constructor stores it as given,
        /// with a default of 1000.
        /// </summary>
        private readonly int _pageSize;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageSize">一次最大处理量，超过该量分页处理，防止大量数据引起事件处理超时</param>
        public AbstractEventHandler(int pageSize = 1000)
        {
            _pageSize = pageSize;
        }

        #region 分发

        /// <summary>
        /// 事件处理
        /// </summary>
        /// <param name="e"></param>
        public virtual async Task HandleAsync(EventArg e)
        {
            await HandleIDAsync(e);

            // Page waits for each async batch in turn, so the batches finish before the next form
            // is dispatched and their exceptions reach the caller.
            HandleIDList(e);

            await HandleModelAsync(e);

            HandleModelList(e);
        }

        private async Task HandleIDAsync(EventArg e)
        {
            if (e.ID == null) return;
            // Only a boxed long above zero or a non-blank string is forwarded. Zero, negatives and
            // other numeric types such as int fall through both checks and are ignored. A string
            // ID is trimmed, so " A1 " reaches the hook as "A1".
            if (e.ID is long longID && longID > 0)
            {
                await HandleAsync(longID);
                return;
            }
            if (e.ID is string strID && !string.IsNullOrWhiteSpace(strID))
            {
                await HandleAsync(strID.Trim());
            }
        }

        private void HandleIDList(EventArg e)
        {
            if(e.IDList == null || e.IDList.Count< 1) return;
            // The first element's runtime type picks the branch, and each element is then cast to
            // that type. Zero or negative numbers and blank strings are filtered out of each batch
            // before the hook sees it. A list whose first entry is neither long nor string is not
            // dispatched.
            if (e.IDList.FirstOrDefault() is long)
            {
                e.IDList.Page(_pageSize, async list =>
                {
                    await HandleAsync(list.Select(a => (long)a).Where(a => a > 0).ToList());

                });
            }
            else if (e.IDList.FirstOrDefault() is string)
            {
                e.IDList.Page(_pageSize, async list =>
                {
                    await HandleAsync(list.Select(a => (string)a).Where(a => !string.IsNullOrWhiteSpace(a)).ToList());

                });
            }
        }

        private async Task HandleModelAsync(EventArg e)
        {
            if (e.Model == null) return;
            await HandleAsync(e.Model);
        }

        private void HandleModelList(EventArg e)
        {
            // Unlike IDList, an empty ModelList is not stopped here and still goes to Page. Null
            // entries are removed within each batch.
            if (e.ModelList == null) return;

            e.ModelList.Page(_pageSize, async list =>
             {
                 await HandleAsync(list.Where(a => a != null).ToList());
             });
        }

        #endregion

        #region 具体处理者

        /// <summary>
        /// 此处理者监听的事实中，ID参数都是编号时，可重写
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected virtual Task HandleAsync(long id) => Task.CompletedTask;

        /// <summary>
        /// 此处理者监听的事实中，ID的参数都是字符串可以重写
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected virtual Task HandleAsync(string id) => Task.CompletedTask;

        /// <summary>
        /// 此处理者监听的事实中，IDList参数都是编号列表时，可重写
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        protected virtual Task HandleAsync(List<long> ids) => Task.CompletedTask;

        /// <summary>
        /// 此处理者监听的参数都是字符串编号列表时可重写
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        protected virtual Task HandleAsync(List<string> ids) => Task.CompletedTask;

        /// <summary>
        /// 此处理者监听的事实中Model参数时可重写
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        protected virtual Task HandleAsync(object model) => Task.CompletedTask;

        /// <summary>
        /// 此处理者监听的事实中ModelList参数时可重写
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        protected virtual Task HandleAsync(List<object> models) => Task.CompletedTask;

        #endregion
    }

    /// <summary>
    /// 事件处理器抽象
    /// </summary>
    /// <typeparam name="T">泛型</typeparam>
    public abstract class AbstractEventHandler<T> : AbstractEventHandler
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageSize">一次最大处理量，超过该量分页处理，防止大量数据引起事件处理超时</param>
        public AbstractEventHandler(int pageSize = 1000) : base(pageSize)
        {
        }

        /// <summary>
        /// Keeps only the items that are T, in their order, and calls the typed list hook only when
        /// at least one matched. For [a, "x", b] with a and b of type T, it passes [a, b].
        /// </summary>
        protected override async Task HandleAsync(List<object> models)
        {
            List<T> list = new List<T>();
            foreach (var item in models)
            {
                if (item is T model)
                {
                    list.Add(model);
                }
            }
            if (list.Count > 0)
            {
                await HandleAsync(list);
            }
        }

        /// <summary>
        /// Forwards the model to the typed hook only when it is a T; other models are dropped
        /// silently.
        /// </summary>
        protected override async Task HandleAsync(object model)
        {
            if (model is T t)
            {
                await HandleAsync(t);
            }
        }

        protected virtual Task HandleAsync(T model) => Task.CompletedTask;

        protected virtual Task HandleAsync(List<T> models) => Task.CompletedTask;
    }
}
