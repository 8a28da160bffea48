namespace EvtaNo.Core.Common
{
    /// <summary>
    /// MessageModel状态码枚举
    /// </summary>
    public enum MessageModelStatusCode
    {
        /// <summary>
        /// 请求成功
        /// </summary>
        Code200 = 200,

        /// <summary>
        /// 自定义状态码，只代表成功，不包含已读标志位
        /// </summary>
        Code203 = 203,

        /// <summary>
        /// 操作成功，无返回结果
        /// </summary>
        Code204 = 204,

        /// <summary>
        /// 签名验证失败
        /// </summary>
        Code401 = 401,

        /// <summary>
        /// 禁止访问
        /// </summary>
        Code402 = 402,

        /// <summary>
        /// Token被禁用使用
        /// </summary>
        Code403 = 403,

        /// <summary>
        /// 资源不存在
        /// </summary>
        Code404 = 404,

        /// <summary>
        /// 其它序列化数据包含的错误请求操作
        /// </summary>
        Code500 = 500,

        /// <summary>
        /// 错误或缺失参数
        /// </summary>
        Code3001 = 3001,

        /// <summary>
        /// token验证失败，非本人操作
        /// </summary>
        Code4001 = 4001,

        /// <summary>
        /// token缺失或为空
        /// </summary>
        Code4002 = 4002,

        /// <summary>
        /// 无操作权限
        /// </summary>
        Code4003 = 4003,

        /// <summary>
        /// 操作失败
        /// </summary>
        Code4004 = 4004
    }
}
