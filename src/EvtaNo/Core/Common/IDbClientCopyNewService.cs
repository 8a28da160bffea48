/*
 * Declares only a settable Enabled flag.
 */
namespace EvtaNo.Core.Common
{
    public interface IDbClientCopyNewService
    {
        bool Enabled { get; set; }
    }
}
