/*
 * Emails each entry that passes the base level filter, using the base error-report email with the
 * title given at construction; the default threshold is warning.
 */
using System;

namespace TORSARIA.App
{
    public class EmailLogger : Logger
    {
        private string mTitle;
        public EmailLogger(string inTitle, ELogLevel inLevel = ELogLevel.eWarning)
        {
            mTitle = inTitle;
            LogLevel = inLevel;
        }

        protected override void DoLog(DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext)
        {
            SendErrorReportEmail(inTimestamp, inThread, inLevel, mTitle, inMessage, inContext);
        }
    }
}
