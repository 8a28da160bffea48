namespace EvtaNo.Core.Common.Captcha
{
    /// <summary>
    /// 票据
    /// </summary>
    public interface ITicketService
    {
        /// <summary>
        /// 生成并保存一个新票据
        /// </summary>
        string GenerateTicket();
    }
}
