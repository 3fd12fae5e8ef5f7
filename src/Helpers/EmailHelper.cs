/*
 * Sends e-mail through System.Net.Mail: the short SendEmail wraps one recipient and a server name
 * into an EmailSettings with no login and passes them to the full overload, which builds the
 * SmtpClient and MailMessage from those settings and sends synchronously. Nothing is kept between
 * calls, and any failure in address parsing or sending reaches the caller as an exception.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Text;
using GoldLimiterShared.Models;

namespace GoldLimiterShared.Helpers
{
    public static class EmailHelper
    {
        /// <summary>
        /// Only ports other than this one are passed to the SmtpClient constructor.
        /// </summary>
        private const int DefaultSmtpPort = 25;

        /// <summary>
        /// Milliseconds for SmtpClient.Timeout, so a send not finished within 20 seconds fails.
        /// </summary>
        private const int SendMailTimeout = 20000;


        /// <summary>
        /// Send an Email using the specified settings
        /// </summary>
        public static void SendEmail(
            String from,
            String to,
            String subject,
            String body,
            String smtpServer)
        {
            // Only the server and login switch are set; port and SSL keep whatever a new
            // EmailSettings holds.
            EmailSettings settings = new EmailSettings();
            settings.SmtpServer = smtpServer;
            settings.SmtpRequiresAuthentication = false;

            // Sent as HTML with an empty display name.
            SendEmail(from, String.Empty, new String[] { to }, subject, body, true, settings);
        }

        /// <summary>
        /// Send an email message
        /// </summary>
        /// <param name="from">From email address</param>
        /// <param name="fromName">From name</param>
        /// <param name="recipientEmails">Array of recipients e-mail addresses</param>
        /// <param name="subject">Subject of the email</param>
        /// <param name="body">Email body</param>
        /// <param name="asHtml">If true, content sent as HTML</param>        
        /// <param name="emailSettings">SMTP Settings used for sending</param>        
        public static void SendEmail(
            String from,
            String fromName,
            String[] recipientEmails,
            String subject,
            String body,
            bool asHtml,
            EmailSettings emailSettings)
        {

            // smtp client
            System.Net.Mail.SmtpClient client = null;
            // At 25 the single-argument constructor leaves the port to SmtpClient's default or
            // configuration.
            if (emailSettings.SmtpServerPort != DefaultSmtpPort)
            {
                // custom port
                client = new System.Net.Mail.SmtpClient(emailSettings.SmtpServer, emailSettings.SmtpServerPort);
            }
            else
            {
                // default port
                client = new System.Net.Mail.SmtpClient(emailSettings.SmtpServer);

            }


            // recipient email addresses
            List<System.Net.Mail.MailAddress> recipients = new List<MailAddress>();
            for (int i = 0; i < recipientEmails.Length; i++)
            {
                // Each address is trimmed before parsing; an empty or malformed entry makes
                // MailAddress throw, so nothing is sent if one recipient is bad.
                System.Net.Mail.MailAddress address = new System.Net.Mail.MailAddress(recipientEmails[i].Trim());
                recipients.Add(address);
            }

            // message to send
            System.Net.Mail.MailMessage message = new MailMessage();
            foreach (System.Net.Mail.MailAddress recipient in recipients)
            {
                message.To.Add(recipient);
            }
            message.From = new MailAddress(from, fromName);
            message.Sender = new MailAddress(from, fromName);
            message.Body = body;
            message.IsBodyHtml = asHtml;
            message.ReplyTo = new MailAddress(from, fromName);
            message.Subject = subject;
            message.BodyEncoding = Encoding.UTF8;
            message.SubjectEncoding = Encoding.UTF8;
            // Requests a delivery status notice only when delivery fails.
            message.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;

            // smtp client
            client.EnableSsl = emailSettings.UsesSsl;
            client.DeliveryMethod = SmtpDeliveryMethod.Network;
            // Without a login the client sends the current Windows user's default credentials;
            // with one, the stored username and password replace them.
            client.UseDefaultCredentials = !emailSettings.SmtpRequiresAuthentication;
            if (emailSettings.SmtpRequiresAuthentication)
            {
                client.Credentials = new NetworkCredential(emailSettings.Username, emailSettings.Password);
            }
            client.Timeout = SendMailTimeout;

            // send message
            client.Send(message);
        }
    }
}
