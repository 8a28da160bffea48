/*
 * Holds one on/off flag, Enabled, which starts as false.
 */
namespace EvtaNo.Core.Common
{
    public class DbClientCopyNewService : IDbClientCopyNewService
    {
        public bool Enabled { get; set; } = false;
    }
}
