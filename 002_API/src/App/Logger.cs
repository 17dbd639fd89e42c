using System;
using System.Diagnostics;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Threading;

namespace TORSARIA.App
{
    /// <summary>
    /// Base for all loggers. Log applies the Active flag, the level filter and the section indent,
    /// then hands the line to DoLog.
    /// </summary>
    public abstract class Logger
    {
        /// <summary>
        /// Modelled after the Apache Logging log4j logger library.
        /// </summary>
        public enum ELogLevel
        {
            /// <summary>
            /// Special level designed so all messages will be logged.
            /// </summary>
            eAll = 0,

            /// <summary>
            /// Used for debugging level information.
            /// </summary>
            eDebug,

            /// <summary>
            /// Designated for general information.
            /// </summary>
            eGeneral,

            /// <summary>
            /// For use with situations that aren't necessarily an error.
            /// </summary>
            eWarning,

            /// <summary>
            /// Used for errors which won't cause the system to fail.
            /// </summary>
            eError,

            /// <summary>
            /// Used for errors which will cause the system to fail.
            /// </summary>
            eFatal,

            /// <summary>
            /// Special level designed so no messages will be logged.
            /// </summary>
            eNone
        }

        protected abstract void DoLog(DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext);

        public virtual ELogLevel LogLevel { get; set; }

        public int Errors { get; set; }

        public virtual bool Active { get; set; }

        protected bool IndentSections { get; set; }
        protected int Section { get; set; }

        protected string mSMTPServer = "mail.company.example";
        protected string mMailFromAddress = "status@company.example";
        protected string mMailToAddress = "admin@company.example";

        /// <summary>
        /// Process-wide logger, used for example by CancellableThread. It holds a NullLogger until
        /// replaced.
        /// </summary>
        public static Logger gLogger = new NullLogger();

        public Logger()
        {
            // eAll lets every level through until a subclass or caller raises it.
            LogLevel = ELogLevel.eAll;

            IndentSections = true;
            Active = true;
        }

        public virtual void StartSection()
        {
            Section++;
        }

        public virtual void StopSection()
        {
            Section--;
            // Clamps at zero so an unmatched StopSection cannot drive the indentation negative.
            if (Section < 0)
                Section = 0;
        }

        public virtual void ResetSection()
        {
            Section = 0;
        }

        public virtual string Username { get; set; }

        /// <summary>
        /// Logs the message, the exception message and its stack trace, separated by line breaks. A
        /// null inErr leaves those parts empty.
        /// </summary>
        public virtual void Log(ELogLevel inLevel, Exception inErr, string inMessage, object inContext = null)
        {
            Log(inLevel, string.Format("{0}\r\n{1}\r\n\r\n{2}", inMessage, inErr?.Message, inErr?.StackTrace), inContext);
        }

        /// <summary>
        /// Logs the given message text under the given log level.
        /// <p/>
        /// In addition to the level specific methods this method gives you the ability to log under different log levels
        /// on the same code path.  The example below shows code that logs under general, debug, or error.
        /// <p/>
        /// <code>
        /// Logger.Log(someLogLevel, "Message that should be logged");
        /// </code>
        /// </summary>
        public virtual void Log(ELogLevel inLevel, string inMessage, object inContext = null)
        {
            if (!Active)
                return;
            // Drops messages below LogLevel. With LogLevel set to eNone, only eNone messages pass.
            if (LogLevel > inLevel)
                return;

            string desc = inMessage;

            if (IndentSections && Section > 0)
            {
                desc = "";
                // Index 0 is never used because Section is above zero here. Sections 1 to 4 use
                // the table; deeper ones build four spaces per level, so Section 6 gives 24
                // spaces.
                string[] ind = {null, "    ", "        ", "            ", "                "};
                if (Section < ind.Length)
                {
                    desc = ind[Section];
                }
                else
                {
                    for (int i = 0; i < Section; i++)
                        desc += "    ";
                }

                desc += inMessage;
            }

            // Only eError is counted; eFatal does not raise Errors.
            if (inLevel == ELogLevel.eError)
                Errors++;

            // The thread name is null for unnamed threads.
            DoLog(DateTime.Now, Thread.CurrentThread.Name, inLevel, desc, inContext);
        }

        /// <summary>
        /// Logs the given message text under a general log level.
        /// </summary>
        public virtual void Log(string inMessage, object inContext = null)
        {
            Log(ELogLevel.eGeneral, inMessage, inContext);
        }

        /// <summary>
        /// Unlike the other exception overloads, this one logs at eGeneral.
        /// </summary>
        public virtual void Log(Exception inErr, string inMessage, object inContext = null)
        {
            Log(ELogLevel.eGeneral, string.Format("{0}\r\n{1}\r\n\r\n{2}", inMessage, inErr?.Message, inErr?.StackTrace), inContext);
        }
        /// <summary>
        /// Logs the given message text under a debug log level.
        /// </summary>
        public virtual void Debug(string inMessage, object inContext = null)
        {
            Log(ELogLevel.eDebug, inMessage, inContext);
        }

        public virtual void Debug(Exception inErr, string inMessage, object inContext = null)
        {
            Log(ELogLevel.eDebug, string.Format("{0}\r\n{1}\r\n\r\n{2}", inMessage, inErr?.Message, inErr?.StackTrace), inContext);
        }

        /// <summary>
        /// Logs the given message text under a warning log level.
        /// </summary>
        public virtual void Warning(string inMessage, object inContext = null)
        {
            Log(ELogLevel.eWarning, inMessage, inContext);
        }

        public virtual void Warning(Exception inErr, string inMessage, object inContext = null)
        {
            Log(ELogLevel.eWarning, string.Format("{0}\r\n{1}\r\n\r\n{2}", inMessage, inErr?.Message, inErr?.StackTrace), inContext);
        }

        /// <summary>
        /// Logs the given message text under an error log level.
        /// </summary>
        public virtual void Error(string inMessage, object inContext = null)
        {
            Log(ELogLevel.eError, inMessage, inContext);
        }

        public virtual void Error(Exception inErr, string inMessage, object inContext = null)
        {
            Log(ELogLevel.eError, string.Format("{0}\r\n{1}\r\n\r\n{2}", inMessage, inErr?.Message, inErr?.StackTrace), inContext);
        }

        /// <summary>
        /// inBytes must not be null. Each byte becomes two uppercase hex digits, so "rx" with bytes
        /// 0x0A, 0xFF logs "rx - 2 Bytes: 0AFF".
        /// </summary>
        public virtual void Debug(string inMessage, byte[] inBytes)
        {
            StringBuilder bytesString = new StringBuilder(inMessage);
            bytesString.AppendFormat(" - {0} Bytes: ", inBytes.Length);
            foreach (byte b in inBytes)
                bytesString.AppendFormat("{0:X2}", b);
            Debug(bytesString.ToString());
        }

        /// <summary>
        /// Gets a logger that is synchronized with the given name which is defined by the name argument.
        /// <p/>
        /// A synchronized logger guarantees that all messages that were placed into the logger with the same name will
        /// be logged in the same order by one logger so there is no chance of log messages being out of order, or log
        /// entries being mixed up WHEN using one logger object from different threads.
        /// </summary>
        public virtual Logger GetThreadLogger(string inName)
        {
            return this;
        }

        public virtual void Close()
        {
        }

        public virtual string GetLevel(ELogLevel inLevel)
        {
            switch (inLevel)
            {
                case ELogLevel.eAll: return "All Levels";
                case ELogLevel.eDebug: return "Debug";
                case ELogLevel.eGeneral: return "Info";
                case ELogLevel.eWarning: return "Warning";
                case ELogLevel.eError: return "Error";
                case ELogLevel.eFatal: return "Fatal";
                case ELogLevel.eNone: return "No Levels";
                default: return "<Unknown>";
            }
        }

        public virtual void LogToFile(string inPrefix, DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext = null)
        {
            try
            {
                string debugLine = string.Format("{0} {1}  {2}",
                    inTimestamp.ToString("HH:mm:ss.ff"), GetLevel(inLevel),
                    inMessage);

                // The file is chosen by today's date, not by inTimestamp, under Logs relative to
                // the working directory. The name is the prefix, a space, yyyy-MM-dd, a space and
                // the thread name, with each space left out when its part is null.
                string fileName = string.Format(@".\Logs\{0}{1}{2:yyyy-MM-dd}{3}{4}.log",
                    inPrefix == null ? "" : inPrefix,
                    inPrefix == null ? "" : " ",
                    DateTime.Today,
                    inThread == null ? "" : " ",
                    inThread == null ? "" : inThread);

                // Serialises appends from threads that share this logger instance.
                lock (this)
                {
                    using StreamWriter logWriter = new StreamWriter(fileName, true);
                    logWriter.WriteLine(debugLine);
                    logWriter.Close();
                }
            }
            catch
            {
            }
        }

        public virtual void SetEmailOptions(string inSMTPServer, string inFrom, string inTo)
        {
            mSMTPServer = inSMTPServer;
            mMailFromAddress = inFrom;
            mMailToAddress = inTo;
        }

        public virtual void SendErrorReportEmail(DateTime inTimestamp, string inThread, ELogLevel inLevel, string inTitle, string inMessage, object inContext = null)
        {
            try
            {
                SmtpClient mySmtpClient = new SmtpClient(mSMTPServer);

                // Placeholder {3} puts the thread first, followed by time, level and message on
                // one line.
                string text = "An error has occurred while processing:\r\n\r\n{3}\r\n{0} {1}  {2}";
                string mail = string.Format(text,
                    inTimestamp.ToString("HH:mm:ss.ff"),
                    GetLevel(inLevel), inMessage, inThread);



                if (Username != null)
                    mail = "User: " + Username + "\r\n\r\n" + mail;

                // The send completes in the background. Only exceptions thrown by this call itself
                // reach the catch below.
                mySmtpClient.SendAsync(mMailFromAddress, mMailToAddress, inTitle, mail, null);
            }
            catch
            {
            }
        }
    }
}
