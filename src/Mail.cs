/*
 * Sends a support email over SMTP without blocking. The subject gets a fixed prefix, and the app's
 * platform and version are appended to the body. The three-argument overload swaps the static
 * sender for a single message. Errors raised while building or starting the send are logged and
 * handed to the same callback used on completion.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Mail;
using System.ComponentModel;
 
public class Mail : MonoBehaviour{

    public static string sender = "support@mailhost.example";


    static void SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
    {
		// Errors are ignored
    }

    public static void mail(string subject, string body, string from) {
        // The override lasts for one message only, since mail resets sender when it finishes.
        Mail.sender = from;
        mail(subject, body);
    }

    public static void mail(string subject, string body)
    {
        try
        {
			MailMessage mail = new MailMessage(sender, "support@mailhost.example");
			mail.Subject = "Idle Universe " + subject;
			mail.Body = body + "\n\nApplication data:\nPlatform: " + Application.platform + "\nVersion: v" + Application.version;

            SmtpClient client = new SmtpClient("smtp.mailhost.example", 587);
            client.EnableSsl = true;
            client.Credentials = new NetworkCredential("support@mailhost.example", "SMTP_PASSWORD");
            client.SendCompleted += new SendCompletedEventHandler(SendCompletedCallback);
            // The send runs on after SendAsync returns, so message and client go when it completes.
            client.SendCompleted += (o, e) => { mail.Dispose(); client.Dispose(); };
            client.SendAsync(mail, string.Empty);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex);
            // Routes a setup failure through the same callback that an asynchronous completion
            // would reach, marked as cancelled.
            SendCompletedCallback(string.Empty, new AsyncCompletedEventArgs(ex, true, string.Empty));
        }
        sender = "support@mailhost.example";
    }
}
