/*
 * Illegal-operation exception whose empty argument leaves the message ending in a colon.
 */
namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 非法操作异常
    /// </summary>
    public class IllegalOperationException : OBVOVANBaseException
    {
        public IllegalOperationException() : base("非法操作", "")
        {
        }
    }
}
