/*
 * Appends log lines to daily files under a settable folder. One StreamWriter stays open and is
 * reused until the date changes or, when files are split by thread, until the thread name changes.
 * Each line is flushed after it is written, and any IO failure is swallowed, which drops that
 * line. The writer, current date and current thread are shared state guarded by a lock on the
 * logger.
 */
using System;
using System.IO;

namespace TORSARIA.App
{
    public class FileLogger : Logger 
    {
        private string mPrefix;
        private string mPath;
        private DateTime mCurrentDate;
        private string mCurrentThread;
        private bool mUseThreadAsName;
        private StreamWriter mLogWriter;

        public FileLogger(string inPrefix, string inAppName, bool inUseThreadAsName = true)
        {
            mUseThreadAsName = inUseThreadAsName;
            mPrefix = inPrefix;
            // Setting LogsPath creates the folder right away, so the constructor throws if that
            // folder can't be created.
            LogsPath = @"C:\Logs\" + inAppName;
        }

        public bool UseThreadAsName
        { get { return mUseThreadAsName; } set { mUseThreadAsName = value; } }

        public string LogsPath
        {
            get { return mPath; }
            set
            {
                mPath = value;
                Directory.CreateDirectory(mPath);
            }
        }

        protected override void DoLog(DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext)
        {
            LogToFile(mPrefix, inTimestamp, inThread, inLevel, inMessage, inContext);
        }

        public override void LogToFile(string inPrefix, DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext = null)
        {
            try
            {
                // When files are named by thread, the thread is left out of each line because it
                // is already in the file name. Otherwise each line starts with the thread and a
                // tab.
                string debugLine = string.Format("{0}{1}{2}\t{3}\t{4}",
                    mUseThreadAsName ? "" : inThread,
                    mUseThreadAsName ? "" : "\t",
                    inTimestamp.ToString("HH:mm:ss.ff"), GetLevel(inLevel),
                    inMessage);

                lock (this)
                {
                    if (mLogWriter != null)
                    {
                        // In thread-named mode, logging that alternates between threads closes and
                        // reopens the file on every switch. Because files are opened in append
                        // mode, earlier contents are kept.
                        if (mCurrentDate != DateTime.Today || (mUseThreadAsName && mCurrentThread != inThread))
                        {
                            mLogWriter.Close();
                            mLogWriter = null;
                        }
                    }

                    if (mLogWriter == null)
                    {
                        mCurrentDate = DateTime.Today;
                        mCurrentThread = inThread;

                        // With prefix "App" and thread "Worker", the name is <path>\App
                        // <yyyy-MM-dd> Worker.log. A null prefix or thread, or thread naming
                        // turned off, drops that part together with its separating space.
                        string fileName = string.Format(@"{0}\{1}{2}{3:yyyy-MM-dd}{4}{5}.log",
                            mPath,
                            inPrefix == null ? "" : inPrefix,
                            inPrefix == null ? "" : " ",
                            mCurrentDate,
                            !mUseThreadAsName || inThread == null ? "" : " ",
                            !mUseThreadAsName || inThread == null ? "" : inThread);

                        mLogWriter = new StreamWriter(fileName, true);
                    }

                    mLogWriter.WriteLine(debugLine);
                    mLogWriter.Flush();
                }
            }
            catch
            {
            }
        }
    }
}
