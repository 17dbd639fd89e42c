using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace TORSARIA.App
{
    /// <summary>
    /// Used on the debugging interface mainstream to queue up entries until the formal GUI can be 
    /// constructed and answer the request for debugging information.  Until that point we can't 
    /// link up to an actual debug GUI so this is the default ...
    /// </summary>
    public class LogHolder : Logger
    {
        protected int mTimeoutSeconds;
        protected Timer mTimer;
        protected Queue<LogEntry> mEntries;

        protected class LogEntry
        {
            public DateTime TimeStamp { get; set; }
            public string Thread { get; set; }
            public ELogLevel LogLevel { get; set; }
            public string Message { get; set; }
            public object Context { get; set; }
        }

        /// <summary>
        /// So we use a double buffer approach where the main queue collects objects, 
        /// while substantial processing is done on the alternate queue, so adding to the main queue
        /// doesn't block while the processing occurs.  Once complete the queues are switched, 
        /// and generally the processed queue is back empty and the main queue got all the added
        /// elements while the processing was occurring.
        /// </summary>
        protected Queue<LogEntry> mEntries2;
        private object mDoubleBufferLock = new object();

        /// <summary>
        /// An inPruneSeconds of zero starts no prune timer. Entries then stay until PruneLogs is
        /// called.
        /// </summary>
        public LogHolder(int inTimeoutSeconds, int inPruneSeconds)
        {
            mTimeoutSeconds = inTimeoutSeconds;
            mEntries = new Queue<LogEntry>();
            mEntries2 = new Queue<LogEntry>();
            SetPruneTime(inPruneSeconds);
        }

        /// <summary>
        /// Zero stops pruning. Otherwise both the due time and the period take the same interval,
        /// so 60 becomes 60000 ms for each.
        /// </summary>
        public void SetPruneTime(int inSeconds)
        {
            if (inSeconds == 0)
            {
                Stop();
                return;
            }
            if (mTimer == null)
                mTimer = new Timer(TimerCallBack_PruneLogs, null, inSeconds * 1000, inSeconds * 1000);
            else
                mTimer.Change(inSeconds * 1000, inSeconds * 1000);
        }

        /// <summary>
        /// Clearing mTimer lets a later SetPruneTime create a fresh timer.
        /// </summary>
        public void Stop()
        {
            if (mTimer != null)
            {
                mTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                mTimer.Dispose();
                mTimer = null;
            }
        }

        protected override void DoLog(DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext)
        {
            LogEntry entry = new LogEntry();
            entry.TimeStamp = inTimestamp;
            entry.Thread = inThread;
            entry.LogLevel = inLevel;
            entry.Message = inMessage;
            entry.Context = inContext;
            // Locks whichever queue object mEntries holds right now. PruneLogs and Playback swap
            // that field, so a new entry lands in the current front queue.
            lock (mEntries)
            {
                mEntries.Enqueue(entry);
            }
        }

        protected void TimerCallBack_PruneLogs(object o)
        {
            PruneLogs();
        }

        public void PruneLogs()
        {
            // Skips all locking when nothing is queued.
            if (mEntries.Count == 0)
                return;

            // Serialises PruneLogs against Playback, because both swap the two queues.
            lock (mDoubleBufferLock)
            {
                DateTime expiredTime = DateTime.Now.AddSeconds(-1 * mTimeoutSeconds);
                Queue<LogEntry> tmp = mEntries;
                Queue<LogEntry> tmp2 = mEntries2;

                lock (tmp)
                {
                    lock (tmp2)
                    {
                        // From here DoLog enqueues into the empty spare queue, so it waits only
                        // for the swap, not for the pruning.
                        mEntries = tmp2;
                        mEntries2 = tmp;
                    }

                    //remove expired from tmp.
                    while (tmp.Count > 0 && tmp.Peek().TimeStamp < expiredTime)
                    {
                        tmp.Dequeue();
                    }


                    lock (tmp2)
                    {
                        //move the entries added meanwhile from tmp2 into tmp.
                        while (tmp2.Count > 0)
                        {
                            LogEntry entry = tmp2.Dequeue();
                            tmp.Enqueue(entry);
                        }

                        mEntries = tmp;
                        mEntries2 = tmp2;
                    }
                }
            }
        }

        public interface IPlayback
        {
            /// <summary>
            /// Receives the number of entries that will follow.
            /// </summary>
            void StartPlayback(int inPlaybackEntriesCount);
            void LogPlayback(DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext);
            void StopPlayback();
        }

        /// <summary>
        /// Replays without removing anything; entries stay until pruned. Entries logged during
        /// playback go to the spare queue and are appended afterwards, so they are neither replayed
        /// now nor lost.
        /// </summary>
        public void Playback(IPlayback inLogger)
        {
            if (mEntries.Count == 0)
                return;

            lock (mDoubleBufferLock)
            {
                Queue<LogEntry> playbackQueue = mEntries;
                Queue<LogEntry> otherQueue = mEntries2;

                lock (playbackQueue)
                {
                    lock (otherQueue)
                    {
                        mEntries = otherQueue;
                        mEntries2 = playbackQueue;
                    }

                    inLogger.StartPlayback(playbackQueue.Count);

                    for (int i = 0; i < playbackQueue.Count; i++)
                    {
                        var entry = playbackQueue.ElementAt(i);
                        inLogger.LogPlayback(entry.TimeStamp, entry.Thread, entry.LogLevel, entry.Message, entry.Context);
                    }
                    inLogger.StopPlayback();

                    lock (otherQueue)
                    {
                        //move all entries from queue 2 to queue 1.
                        while (otherQueue.Count > 0)
                        {
                            LogEntry entry = otherQueue.Dequeue();
                            playbackQueue.Enqueue(entry);
                        }

                        mEntries = playbackQueue;
                        mEntries2 = otherQueue;
                    }
                }
            }

        }
    }
}
