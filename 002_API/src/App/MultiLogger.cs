/*
 * Passes log calls on to a list of child loggers. Log is overridden to hand each call straight to
 * every child, and each child applies its own Active, level and section handling, so this logger's
 * own filters and DoLog are bypassed. The child list is locked for adds, removes, logging and
 * email-option changes. An exception from one child is swallowed so that the remaining children
 * still receive the message.
 */
using System.Collections.Generic;

namespace TORSARIA.App
{
    public class MultiLogger : Logger 
    {
        protected List<Logger> mOutputLoggers;

        public MultiLogger()
        {
            mOutputLoggers = new List<Logger>();
        }

        public override string Username
        {
            get => base.Username;
            set
            {
                base.Username = value;
                foreach (var l in mOutputLoggers)
                    l.Username = value;
            }
        }

        public override void SetEmailOptions(string inSMTPServer, string inFrom, string inTo)
        {
            lock (mOutputLoggers)
            {
                foreach (Logger outputLogger in mOutputLoggers)
                {
                    try
                    {
                        outputLogger.SetEmailOptions(inSMTPServer, inFrom, inTo);
                    }
                    catch
                    {
                    }
                }
            }
        }

        public void AddOutputLogger(Logger inLogger)
        {
            lock (mOutputLoggers)
                mOutputLoggers.Add(inLogger);

            // A newly added child takes the current Username and this logger's own SMTP fields;
            // later changes reach it through the Username setter and SetEmailOptions.
            inLogger.Username = Username;
            inLogger.SetEmailOptions(mSMTPServer, mMailFromAddress, mMailToAddress);
        }

        public void RemoveOutputLogger(Logger inLogger)
        {
            lock (mOutputLoggers)
                mOutputLoggers.Remove(inLogger);
        }

        public override void Log(ELogLevel inLevel, string inMessage, object inContext = null)
        {
            lock (mOutputLoggers)
            {
                foreach (Logger outputLogger in mOutputLoggers)
                {
                    try
                    {
                        outputLogger.Log(inLevel, inMessage, inContext);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Every Log overload ends in the Log override above, so this empty DoLog is not reached
        /// through them.
        /// </summary>
        protected override void DoLog(System.DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext)
        {
        }
    }
}
