/*
 * Paging request that also carries a KeyWords string alongside page index and size.
 */
using System.ComponentModel.DataAnnotations;

namespace EvtaNo.Core.Common
{
    public class KeyWordRequestModel : PageRequestModel
    {
        public string KeyWords { get; set; }
    }


}
