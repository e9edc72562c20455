/*
 * Sends error mail through GlobalMethods.SendEmail. The application name and module are joined
 * with " - ", so "Sync" and "Orders" become "Sync - Orders", and one overload also passes the
 * exception.
 */
using System;
using VaultProcessor.BLL;

namespace Calvino.EnterpriseLibrary
{
    /// <summary>The error mail of GlobalMethods.SendEmail, under the application's name.</summary>
    public static class Email
    {
        public static void SendErrorEmail(Exception exception, string applicationName, string module, string message)
        {
            GlobalMethods.SendEmail(exception, applicationName + " - " + module, message);
        }

        public static void SendErrorEmail(string applicationName, string module, string message)
        {
            GlobalMethods.SendEmail(applicationName + " - " + module, message);
        }
    }
}
