/*
 * Collects formatted log lines in a buffer and sends them as one email. A send happens on a timer
 * period, when a count limit is reached, or when a line meets the ImmediateSend level. A batch is
 * emailed only if at least one of its lines reached MinimumForSend; otherwise it is discarded when
 * flushed. All buffer state is guarded by one lock, which is shared by the logging path and the
 * timer.
 */
using System;
using System.Text;
using System.Threading;

namespace TORSARIA.App
{
    public class LogAccumulator : Logger
    {
        protected string mTitle;
        protected StringBuilder mBuffer;
        protected TimeSpan mPeriod;
        protected int mMaxCount;
        protected int mCurCount;
        protected Timer mTimer;
        protected object mLock = new object();

        public LogAccumulator(string inTitle, TimeSpan inPeriod, int inMaxCount = Int32.MaxValue, DateTime? inFirstReport = null)
        {
            mTitle = inTitle ?? "Log Report (compilation)";
            mBuffer = new StringBuilder();
            mPeriod = inPeriod;
            mMaxCount = inMaxCount;
            ImmediateSend = ELogLevel.eNone;
            MinimumForSend = ELogLevel.eWarning;

            // A zero period creates no timer, so sends then happen only through the count limit,
            // ImmediateSend or explicit SendLogs calls. Otherwise the first report defaults to one
            // period from now, and a first-report time already in the past gives a wait of 0, so
            // the timer fires at once.
            if (mPeriod == TimeSpan.Zero)
                return;
            if (inFirstReport == null)
                inFirstReport = DateTime.Now + mPeriod;
            long wait = Math.Max(0, (long)(inFirstReport.Value - DateTime.Now).TotalMilliseconds);
            long period = (long)mPeriod.TotalMilliseconds;
            mTimer = new Timer(TimerCallBack_SendLogs, null, wait, period);
        }

        public ELogLevel ImmediateSend { get; set; }
        public ELogLevel MinimumForSend { get; set; }
        public bool WillSend { get; set; }

        public override void Close()
        {
            mTimer?.Dispose();
        }

        protected void TimerCallBack_SendLogs(object o)
        {
            SendLogs();
        }

        protected override void DoLog(DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext)
        {
            string msg = $"{inTimestamp.ToShortDateString()} {inTimestamp.ToShortTimeString()} {inLevel} {inThread} {inMessage}\r\n";
            lock (mLock)
            {
                WillSend = WillSend || inLevel >= MinimumForSend;
                mCurCount++;
                mBuffer.Append(msg);
                // ImmediateSend defaults to eNone, so by default only the count limit triggers a
                // send here. SendLogs takes the same lock again, which a Monitor lock allows on
                // the same thread.
                if (mCurCount >= mMaxCount || inLevel >= ImmediateSend)
                    SendLogs();
            }
        }

        public void SendLogs(string inTitle = null)
        {
            StringBuilder buffer;
            lock (mLock)
            {
                if (mCurCount == 0)
                    return;
                // The filled buffer is swapped for an empty one while the lock is held, and the
                // email text is built from the detached buffer once the lock is released.
                buffer = mBuffer;
                mBuffer = new StringBuilder();
                mCurCount = 0;
                if (!WillSend)
                    return;     // nothing at the minimum level for sending: these lines are dropped
                WillSend = false;
            }

            string msg = $"Accumulated Logs:\r\n\r\n{buffer}";
            SendErrorReportEmail(DateTime.Now, "", ELogLevel.eNone, inTitle ?? mTitle, msg);
        }
    }
}
