/*
 * Static helpers used by the workers. They read the Environment setting from appSettings,
 * normalize strings before storage, parse Y/N/1/0 flags, extract file extensions, and send HTML
 * error mails through an SmtpClient configured by the application. BaseWorker calls SendEmail when
 * DoWork or the run log fails, and every exception inside SendEmail is caught, so a mail failure
 * does not reach the caller. ThreadStatus carries the name, description and message passed with
 * BackgroundWorker progress.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Mail;
using System.Configuration;
using System.Collections.Specialized;


namespace VaultProcessor.BLL
{
    class GlobalMethods
    {
        /// <summary>
        /// Returns true only when the Environment setting equals PROD, ignoring case. A missing key
        /// counts as an empty string, so the result is false.
        /// </summary>
        public static bool EnvironmentIsProd()
        {
            string curEnv = string.Empty;

            NameValueCollection nvc =  ConfigurationManager.GetSection("appSettings") as NameValueCollection;

            curEnv = nvc["Environment"] ?? string.Empty;
            if(curEnv.ToUpper() == "PROD")
            {
                return true;
            }

            return false;
            
        }

        /// <summary>
        /// Null stays null, a blank or all-space string becomes null, and anything else is trimmed,
        /// e.g. "  abc " gives "abc".
        /// </summary>
        public static string FormatStringForDatabase(string value)
        {
            // Used to store data in the database where the value has a length of NULL
            if (value == null)
            {
                return value;
            }

            // Used to store data in the database for a string that only contains spaces
            if (value.Trim() == string.Empty)
            {
                return null;
            }

            // Used to store data in the database for a string that has a value surrounded by spaces
            return value.Trim();
        }

        /// <summary>
        /// Matches Y, 1, N or 0 without regard to case. Any other value, e.g. "yes", returns
        /// paramDefault. A null paramValue throws from ToUpper.
        /// </summary>
        public static bool ReturnStringAsBoolean(string paramValue, bool paramDefault)
        {
            bool returnValue = paramDefault;
            switch (paramValue.ToUpper())
            {
                case "Y":
                    returnValue = true;
                    break;
                case "1":
                    returnValue = true;
                    break;
                case "N":
                    returnValue = false;
                    break;
                case "0":
                    returnValue = false;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Builds an HTML body from the module name, the formatted exception and the extra text,
        /// then sends it to a fixed recipient.
        /// </summary>
        public static void SendEmail(Exception paramEx, string paramModule = "", string paramExtraInfo = "")
        {
            try
            {
                string subject = "VaultProcessor - " + paramModule + " Error";

                String errorMsg = FormatErrorMessage(paramEx);

                StringBuilder body = new StringBuilder(); ;

                body.AppendLine("<font face='Tahoma' size='1'>");
                body.AppendLine("<font color='red'><b>An error has occurred in the following ");
                body.AppendLine("CALVINO application</b></font><br><br>");
                body.AppendLine("<b>Application Name:</b> VaultIntegrationProcessor <br>");
                body.AppendLine("<b>Module:</b> " + paramModule + "<br><br>");
                body.AppendLine("<b>Error Message:</b><br>");
                body.AppendLine(errorMsg + "<br><br>");
                body.AppendLine("<b>Additional Information:</b><br>");
                // Adding the closing font tag to the extra text closes the tag opened on the first
                // body line.
                paramExtraInfo = paramExtraInfo + "</font>";
                body.AppendLine(paramExtraInfo);
                
                
                // Email errors to web developers...
                MailMessage mail = new MailMessage();
                mail.Subject = subject;
                mail.Body = body.ToString();
                mail.IsBodyHtml = true;
                mail.To.Add("weberrors@company.example");
                mail.From = new System.Net.Mail.MailAddress("VaultProcessor@company.example");

                // The parameterless SmtpClient takes its host and port from the application's mail
                // configuration.
                System.Net.Mail.SmtpClient smtp = new SmtpClient();
               
                smtp.Send(mail);   

                smtp.Dispose();
                mail.Dispose();
                smtp = null;
                mail = null;

            }
            catch (Exception)
            {
                //  nothing we can do other than continue.
            }

        }

        /// <summary>
        /// Overload that takes a ready-made message instead of an exception. With no extra text,
        /// the closing font tag goes on the Additional Information line.
        /// </summary>
        public static void SendEmail(string paramModule, string paramErrorMsg)
        {
            try
            {

                string subject = "VaultProcessor - " + paramModule + " Error";

                string errorMsg = paramErrorMsg;

                StringBuilder body = new StringBuilder(); ;

                body.AppendLine("<font face='Tahoma' size='1'>");
                body.AppendLine("<font color='red'><b>An error has occurred in the following ");
                body.AppendLine("CALVINO application</b></font><br><br>");
                body.AppendLine("<b>Application Name:</b> VaultIntegrationProcessor <br>");
                body.AppendLine("<b>Module:</b> " + paramModule + "<br><br>");
                body.AppendLine("<b>Error Message:</b><br>");
                body.AppendLine(errorMsg + "<br><br>");
                body.AppendLine("<b>Additional Information:</b><br></font>");

                // Email errors to web developers...
                MailMessage mail = new MailMessage();
                mail.Subject = subject;
                mail.Body = body.ToString();
                mail.IsBodyHtml = true;
                mail.To.Add("weberrors@company.example");
                mail.From = new System.Net.Mail.MailAddress("VaultProcessor@company.example");

                System.Net.Mail.SmtpClient smtp = new SmtpClient();

                smtp.Send(mail);

                smtp.Dispose();
                mail.Dispose();
                mail = null;

            }
            catch (Exception)
            {
                //  nothing we can do other than continue.
            }

        }

        /// <summary>
        /// Returns only the message, unless the message points to an inner exception. In that case
        /// it returns the full ToString, with inner exceptions and stack trace, after two HTML
        /// breaks so it starts on its own line in the mail.
        /// </summary>
        public static string FormatErrorMessage(Exception paramEx)
        {
            string retMessage = paramEx.Message;
            if (paramEx.Message.Contains("See the inner exception for details."))
            {
                retMessage = "<br /><br />" + paramEx.ToString();
            }
            return retMessage;
        }

        /// <summary>
        /// Returns the text from the last dot onward, dot included, e.g. "report.final.csv" gives
        /// ".csv". A name with no dot gives an empty string.
        /// </summary>
        public static string ReturnFileExtension(string paramFileName)
        {
            string fileExtension = string.Empty;
            int pos = paramFileName.LastIndexOf(".");
            if (pos != -1)
            {
                fileExtension = paramFileName.Substring(pos);
            }

            return fileExtension;
        }
    }

    /// <summary>
    /// The UserState object that ReportStatus passes to ReportProgress.
    /// </summary>
    class ThreadStatus
    {
        public string WorkerDescription = string.Empty;
        public string WorkerName = string.Empty;
        public string Message = string.Empty;
    }
}
