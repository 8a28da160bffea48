/*
 * Null-argument exception that passes a message template and the parameter name to the base
 * exception.
 */
namespace EvtaNo.Core.Common
{
    /// <summary>
	/// 值无效异常
	/// </summary>
    public class OBVOVANArgumentNullException : OBVOVANBaseException
    {
        public OBVOVANArgumentNullException(string paramName) : base("值不能为null。（参数名：{0}）", paramName
            )
        {
        }
    }
}
