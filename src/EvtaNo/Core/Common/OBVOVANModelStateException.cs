namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 模型验证强制异常
    /// </summary>
    public class OBVOVANModelStateException : OBVOVANBaseException
    {
        /// <summary>
        /// 属性名
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="msgCode"></param>
        /// <param name="arguments">参数</param>
        public OBVOVANModelStateException(string propertyName, string msgCode, params object[] arguments)
            : base(msgCode, arguments)
        {
            // PropertyName identifies the model property that failed. Message and MsgCode follow
            // the base rules.
            PropertyName = propertyName;
        }
    }
}
