/*
 * Wraps one page of results with its page number, page size and total item count, and derives how
 * many pages the total spans.
 */
using System;
using System.Collections.Generic;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 增加分页数据支持实体
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PageModel<T>
    {
        public int page { get; set; } = 1;

        public int pageSize { get; set; } = 20;


        public int pageCount
        {
            get
            {
                // Rounds up, so 45 items at 20 per page give 2.25 and thus 3 pages.
                return Math.Ceiling(dataCount.ObjToDecimal() / pageSize.ObjToDecimal()).ObjToInt();
            }
        }

        public int dataCount { get; set; }

        public List<T> data { get; set; }
    }

    public static class PageModelExtensions
    {
        /// <summary>
        /// totalCount should be the count across all pages; this list's own length is not used.
        /// </summary>
        public static PageModel<T> ToPageModel<T>(this List<T> @this, int page, int pageSize, int totalCount = 0)
        {
            return new PageModel<T>
            {
                dataCount = totalCount,
                page = page,
                pageSize = pageSize,
                data = @this
            };
        }
    }
}
