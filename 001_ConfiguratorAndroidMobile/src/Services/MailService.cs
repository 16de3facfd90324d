using System;
using System.IO;
using Configurator.AndroidMobile.Helpers;

namespace Configurator.AndroidMobile.Services
{
    /// <summary>
    /// Sends crash reports. No mail server is used: each report is appended to CrashReports.txt in
    /// the app's files folder (FileUtils.ROOT_FILES_DIR, which a start does not clear), where a test
    /// or the user reads it.
    /// </summary>
    public class MailService
    {
        public const string REPORTS_FILE_NAME = "CrashReports.txt";

        private static MailService _instance;

        public static MailService Instance()
        {
            if (_instance == null)
            {
                _instance = new MailService();
            }
            return _instance;
        }

        public void SendEmail(string body)
        {
            File.AppendAllText(Path.Combine(FileUtils.ROOT_FILES_DIR.AbsolutePath, REPORTS_FILE_NAME), body + Environment.NewLine + Environment.NewLine);
        }
    }
}
