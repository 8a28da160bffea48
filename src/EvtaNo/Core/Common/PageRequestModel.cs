/*
 * Paging input for queries, defaulting to page 1 with 10 items per page when a request omits them.
 */
using System.ComponentModel.DataAnnotations;

namespace EvtaNo.Core.Common
{
    public class PageRequestModel
    {
        /// <summary>
        /// 数据页码
        /// </summary>
        [UnsignedNumber]
        public int PageIndex { get; set; } = 1;
        /// <summary>
        /// 一页数据数
        /// </summary>
        [UnsignedNumber]
        public int PageSize { get; set; } = 10;
    }


}
