/*
 * Paging request that adds a numeric ID, keeping the inherited page index and size defaults.
 */
using System.ComponentModel.DataAnnotations;
using System.Security.Claims;

namespace EvtaNo.Core.Common
{
    public class LogPageRequestModel : PageRequestModel
    {
        /// <summary>
        /// 控制器中ID参数
        /// </summary>
        public long ID { get; set; }

    }




}
