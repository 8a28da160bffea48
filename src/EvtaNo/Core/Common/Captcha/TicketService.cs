/*
 * Issues random tickets and records each one in captcha storage under its own value.
 */
using EvtaNo.Core.Common.Helper;

namespace EvtaNo.Core.Common.Captcha
{
    /// <summary>
    /// 票据：随机生成并按票据本身保存
    /// </summary>
    public class TicketService : ITicketService
    {
        private readonly ICaptchaCodeStorageProvider _captchaCodeStorageProvider;

        public TicketService(ICaptchaCodeStorageProvider captchaCodeStorageProvider)
        {
            _captchaCodeStorageProvider = captchaCodeStorageProvider;
        }

        public string GenerateTicket()
        {
            // 32 characters drawn from the 62 letters and digits, with no symbols.
            string ticket = RandomHelper.NextString(32, false);
            // The ticket is both key and value, so a later lookup by ticket finds it.
            _captchaCodeStorageProvider.SaveCode(ticket, ticket);
            return ticket;
        }
    }
}
