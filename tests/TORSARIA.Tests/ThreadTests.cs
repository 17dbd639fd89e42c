/*
 * Tests CancellableThread: starting named work, the IsRunning flag, the countable CancelWait/Wait
 * signal, cancellation with WaitForTermination and SafeThreadCancel, and error logging.
 * StartWaitingLoop builds a thread that sleeps in Wait until cancelled, so the tests can check
 * that ending it releases the wait quickly. The error test swaps the global logger and so sits in
 * the shared "Requester" collection.
 */
using System.Diagnostics;
using TORSARIA.App;
using Xunit;

namespace TORSARIA.LibraryTests;

public class ThreadTests {
	[Fact]
	public void StartRunsTheWorkOnANamedThreadThatReportsRunning() {
		using var inside = new ManualResetEventSlim();
		using var release = new ManualResetEventSlim();
		string name = null;
		object received = null;
		// The work records its thread name and argument, then blocks so IsRunning can be checked
		// while it is still inside.
		var t = new CancellableThread(o => {
			name = Thread.CurrentThread.Name;
			received = o;
			inside.Set();
			release.Wait(10000);
		}, "Scanner");
		t.Start("payload");

		Assert.True(inside.Wait(10000));
		Assert.True(t.IsRunning);
		release.Set();
		// Joining the underlying thread guarantees the captured values are written before they are
		// read.
		Assert.True(t.Thread.Join(10000));
		Assert.False(t.IsRunning);
		Assert.Equal("Scanner", name);
		Assert.Equal("payload", received);
	}

	[Fact]
	public void WaitTimesOutUntilCancelWaitReleasesItOnce() {
		using var t = new CancellableThread(() => { }, "Idle");
		// One release given before any Wait is not seen by the first Wait; two later releases let
		// exactly one Wait through, and the next one times out again.
		t.CancelWait();
		Assert.False(t.Wait(20));
		t.CancelWait();
		t.CancelWait();
		Assert.True(t.Wait(20));
		Assert.False(t.Wait(20));
	}

	static CancellableThread StartWaitingLoop(string inName) {
		using var ready = new ManualResetEventSlim();
		CancellableThread t = null;
		// The lambda reads t only once it runs, which is after the assignment because Start comes
		// later.
		t = new CancellableThread(() => {
			t.Wait(0);
			ready.Set();
			// Cancel is checked between 60-second waits, so the loop ends quickly only if
			// cancelling also releases the current wait.
			while (!t.Cancel)
				t.Wait(60000);
		}, inName);
		t.Start();
		Assert.True(ready.Wait(10000));
		return t;
	}

	[Fact]
	public void WaitForTerminationCancelsAndReleasesAWaitingThread() {
		var t = StartWaitingLoop("Loop");
		var watch = Stopwatch.StartNew();
		t.WaitForTermination();
		// Finishing well under the 60-second wait shows the wait was released rather than timed
		// out.
		Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5));
		Assert.True(t.Cancel);
		Assert.False(t.IsRunning);

		// right after Start, before the thread has begun, it already counts as running
		bool done = false;
		var late = new LateThread(() => done = true);
		late.Start();
		late.WaitForTermination();
		Assert.True(done);
	}

	/// <summary>
	///   A thread that the system gets to only a little after Start.
	/// </summary>
	class LateThread : CancellableThread {
		public LateThread(ThreadStart inTS) : base(inTS, "Late") { }

		/// <summary>
		/// The 200 ms sleep opens a gap between Start and the work itself.
		/// </summary>
		protected override void RunThread() {
			Thread.Sleep(200);
			base.RunThread();
		}
	}

	[Fact]
	public void SafeThreadCancelStopsEveryThreadAndSkipsNulls() {
		var a = StartWaitingLoop("A");
		var b = StartWaitingLoop("B");
		var watch = Stopwatch.StartNew();
		CancellableThread.SafeThreadCancel(a, null, b);
		CancellableThread.SafeThreadCancel();
		// A single null literal binds to the params array itself, so this checks a null array as
		// well as an empty one.
		CancellableThread.SafeThreadCancel(null);
		Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5));
		Assert.False(a.IsRunning);
		Assert.False(b.IsRunning);
	}
}

/// <summary>
/// Kept in the "Requester" collection because it replaces Logger.gLogger, which other tests there
/// also swap.
/// </summary>
[Collection("Requester")]
public class ThreadErrorTests {
	[Fact]
	public void AnExceptionIsLoggedUnlessTheThreadWasCancelled() {
		var saved = Logger.gLogger;
		var log = new ListLogger();
		Logger.gLogger = log;
		try {
			var failing = new CancellableThread(() => throw new InvalidOperationException("broken"), "Failing");
			failing.Start();
			Assert.True(failing.Thread.Join(10000));
			Assert.False(failing.IsRunning);

			CancellableThread cancelled = null;
			cancelled = new CancellableThread(() => {
				// Setting Cancel before throwing is what keeps this exception out of the log.
				cancelled.Cancel = true;
				throw new OperationCanceledException();
			}, "Cancelled");
			cancelled.Start();
			Assert.True(cancelled.Thread.Join(10000));

			// Exactly one error line is expected, from the "Failing" thread: the fixed text, then
			// the exception message on its own line.
			var line = Assert.Single(log.Lines, l => l.Message.StartsWith("Error while running thread"));
			Assert.Equal(Logger.ELogLevel.eError, line.Level);
			Assert.StartsWith("Error while running thread\r\nbroken\r\n", line.Message);
			Assert.Equal("Failing", line.Thread);
		} finally {
			Logger.gLogger = saved;
		}
	}
}
