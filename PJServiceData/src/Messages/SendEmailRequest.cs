/*
 * Holds a user's emails, account id and full name, plus the recipient address, subject, body and
 * attachment URLs for one email. All start null.
 */
namespace PJService.Data.Messages
{
    public class SendEmailRequest
    {
        public string UserEmail { get; set; }
        public string UserContactEmail { get; set; }
        public string UserAccountId { get; set; }
        public string UserFullName { get; set; }
        public string SendToEmail { get; set; }
        public string EmailBody { get; set; }
        public string EmailSubject { get; set; }
        public string[] EmailAttachmentsUrls { get; set; }
    }
}
