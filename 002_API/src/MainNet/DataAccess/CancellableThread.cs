/*
 * Wraps a Thread with a cooperative cancel flag and an interruptible wait. The worker delegate
 * runs inside RunThread, which tracks IsRunning and logs exceptions. The worker polls Cancel and
 * pauses through Wait, which Cancel or CancelWait can wake early. WaitForTermination and
 * SafeThreadCancel set Cancel, then spin until the worker ends or ten seconds pass.
 */
using System;
using System.Threading;
using Microsoft.Maui.Controls;

namespace TORSARIA {
    public class CancellableThread : IDisposable {
        protected volatile bool mRunning;
        protected volatile bool mCancelThread;
        protected ThreadStart mThreadStart;
        protected ParameterizedThreadStart mParamThreadStart;
        protected Thread mThread;
        protected Semaphore mSemaphore;

        protected bool mUseObject;
        protected object mObject;

        protected CancellableThread() {

        }

        public CancellableThread(ThreadStart inTS, string inName) {
            mThreadStart = inTS;
            mThread = new Thread(new ThreadStart(RunThread));
            Setup(inName);
        }

        public CancellableThread(ParameterizedThreadStart inTS, string inName) {
            mParamThreadStart = inTS;
            mThread = new Thread(new ParameterizedThreadStart(RunThreadParam));
            Setup(inName);
        }

        /// <summary>
        /// For subclasses that use the parameterless constructor; it must run before Start, which
        /// relies on mThread.
        /// </summary>
        protected void Setup(ThreadStart inTS, string inName) {
            mThreadStart = inTS;
            mThread = new Thread(new ThreadStart(RunThread));
            Setup(inName);
        }

        protected void Setup(string inName) {
            mThread.Name = inName;
        }

        public void Dispose() {
            if (mSemaphore != null) {
                mSemaphore.Close();
                mSemaphore = null;
            }
        }

        public Thread Thread { get { return mThread; } }

        public bool IsRunning { get { return mRunning; } }

        public virtual void Start() {
            Start(false, null);
        }

        public virtual void Start(object inObject) {
            Start(true, inObject);
        }

        /// <summary>
        /// mRunning is set before the thread starts, so IsRunning is true at once. A Thread can
        /// start only once, and the object overload needs the ParameterizedThreadStart constructor.
        /// </summary>
        protected virtual void Start(bool inUseObject, object inObject) {
            mUseObject = inUseObject;
            mObject = inObject;
            mRunning = true;
            if (mUseObject) {
                mThread.Start(mObject);
            } else {
                mThread.Start();
            }
        }

        protected virtual void RunThreadParam(object inObject) {
            mUseObject = mUseObject || inObject != null;
            mObject = inObject;
            RunThread();
        }

        protected virtual void RunThread() {
            mRunning = true;
            try {
                if (mParamThreadStart != null) {
                    mParamThreadStart(mObject);
                } else {
                    mThreadStart();
                }
            } catch (Exception e) {
                // An exception raised after cancellation is treated as the worker stopping and is
                // not logged. Other exceptions are logged, and the thread then ends normally.
                if (mCancelThread) {
                    mRunning = false;
                    return;
                }
                App.Logger.gLogger.Error(e, "Error while running thread");
            }
            mRunning = false;
        }

        /// <summary>
        /// Blocks up to inMSTimeout ms on a semaphore created on first use with a count of zero,
        /// and returns true only if Cancel or CancelWait released it. A release made while nobody
        /// waits is kept and ends the next Wait at once.
        /// </summary>
        public bool Wait(int inMSTimeout) {
            if (mSemaphore == null) {
                mSemaphore = new Semaphore(0, 1);
            }
            return mSemaphore.WaitOne(inMSTimeout, false);
        }

        public void CancelWait() {
            if (mSemaphore == null) return;
            // A second release before a Wait would exceed the maximum count of one and throw; that
            // exception is ignored.
            try {
                mSemaphore.Release(1);
            } catch { }
        }

        public bool Cancel {
            get {
                return mCancelThread;
            }
            set {
                // Only the change from false to true releases the semaphore; setting true again
                // does nothing.
                if (mCancelThread == value) return;
                mCancelThread = value;
                if (mCancelThread && mSemaphore != null) {
                    // Cancelation requested and we can release our wait
                    try {
                        mSemaphore.Release(1);
                    } catch { }
                }
            }
        }

        /// <summary>
        /// Does not abort the thread. After ten seconds it returns whether or not the worker has
        /// stopped.
        /// </summary>
        public void WaitForTermination() {
            DateTime timeout = DateTime.Now.AddSeconds(10.0);
            Cancel = true;
            while (IsRunning && DateTime.Now < timeout) {
                Thread.Yield();
            }
        }

        /// <summary>
        /// Flagging every thread first lets them all wind down in parallel instead of one after
        /// another. Null entries are skipped.
        /// </summary>
        public static void SafeThreadCancel(params CancellableThread[] inThreads) {
            if (inThreads == null || inThreads.Length == 0) return;
            // -- cancel first
            foreach (var t in inThreads) {
                if (t == null) continue;
                t.Cancel = true;
            }
            // -- then wait
            foreach (var t in inThreads) {
                if (t == null) continue;
                t.WaitForTermination();
            }
        }
    }
}
