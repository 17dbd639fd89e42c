/*
 * Checks the Logger family: level filtering and error counting in the base class, section
 * indenting, FileLogger's files and line format, TraceLogger through Trace listeners, MultiLogger
 * and RedirectLogger forwarding, and LogHolder playback and pruning. ListLogger is the test
 * output: it keeps every entry it gets as a tuple, whether it came through DoLog or a LogHolder
 * playback, and counts playbacks and their stops.
 */
using System.Diagnostics;
using TORSARIA.App;
using Xunit;
using static TORSARIA.App.Logger;

namespace TORSARIA.LibraryTests;

/// <summary>
/// Records what reaches DoLog, and what a LogHolder plays back.
/// </summary>
public class ListLogger : Logger, LogHolder.IPlayback {
	/// <summary>
	/// One tuple per entry, filled both by DoLog and by LogPlayback.
	/// </summary>
	public List<(ELogLevel Level, string Message, string Thread)> Lines = new();
	/// <summary>
	/// Entry count passed to each StartPlayback call, one item per playback that had entries.
	/// </summary>
	public List<int> Playbacks = new();
	public int Stops;

	protected override void DoLog(DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext) {
		// Locked so concurrent DoLog calls append one at a time.
		lock (Lines)
			Lines.Add((inLevel, inMessage, inThread));
	}

	public void StartPlayback(int inPlaybackEntriesCount) => Playbacks.Add(inPlaybackEntriesCount);
	public void LogPlayback(DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext) => Lines.Add((inLevel, inMessage, inThread));
	public void StopPlayback() => Stops++;

	public string[] Messages => Lines.Select(l => l.Message).ToArray();
}

public class LoggerTests {
	[Fact]
	public void LoggerKeepsLevelsAtOrAboveItsOwnAndCountsErrors() {
		// With eWarning the Debug and general entries are dropped, leaving four; Errors ends at 2,
		// the two eError entries, so the fatal one is not counted.
		var log = new ListLogger { LogLevel = ELogLevel.eWarning };
		log.Debug("debug");
		log.Log("general");
		log.Warning("warning");
		log.Error("error");
		log.Log(ELogLevel.eFatal, "fatal");
		log.Error(new InvalidOperationException("boom"), "failed");
		Assert.Equal(new[] { ELogLevel.eWarning, ELogLevel.eError, ELogLevel.eFatal, ELogLevel.eError }, log.Lines.Select(l => l.Level));
		// The exception overload appends the exception's message after the text, each followed by
		// CRLF, then a blank line.
		Assert.StartsWith("failed\r\nboom\r\n\r\n", log.Lines[3].Message);
		Assert.Equal(2, log.Errors);

		var bytes = new ListLogger();
		// A byte array is appended as " - 3 Bytes: " plus the bytes in uppercase hex with no
		// separators.
		bytes.Debug("scan", new byte[] { 0x0A, 0x01, 0xFF });
		Assert.Equal("scan - 3 Bytes: 0A01FF", bytes.Messages.Single());

		// An inactive logger neither records entries nor counts errors.
		log.Active = false;
		log.Error("inactive");
		Assert.Equal(4, log.Lines.Count);
		Assert.Equal(2, log.Errors);
	}

	[Fact]
	public void SectionsIndentByFourSpacesAndNeverGoBelowZero() {
		// StopSection at depth zero stays at zero; each StartSection adds four spaces, so one
		// gives 4, two give 8 and six give 24, and ResetSection returns to none.
		var log = new ListLogger();
		log.StopSection();
		log.StartSection();
		log.Log("one");
		log.StartSection();
		log.Log("two");
		for (int i = 0; i < 4; i++)
			log.StartSection();
		log.Log("six");
		log.ResetSection();
		log.Log("none");
		Assert.Equal(new[] { "    one", "        two", new string(' ', 24) + "six", "none" }, log.Messages);
	}

	[Fact]
	public void FileLoggerWritesOneLinePerEntryToTheDaysFile() {
		// A fresh folder per run so files from other runs cannot be counted.
		string dir = Path.Combine(Path.GetTempPath(), "torsaria-" + Guid.NewGuid().ToString("N"));
		// The named logger puts the thread name into the file name, giving one file per thread;
		// with false it writes a single file per day and puts the thread name at the start of each
		// line instead.
		var named = new FileLogger("HQ", "TORSARIA.Tests") { LogsPath = dir };
		var unnamed = new FileLogger("HQ2", "TORSARIA.Tests", false) { LogsPath = dir };
		var thread = new Thread(() => {
			named.Warning("first");
			named.Debug("second");
			unnamed.Error("third");
		}) { Name = "Worker" };
		thread.Start();
		thread.Join();
		// The same logger on another thread writes to that thread's own file.
		var other = new Thread(() => named.Log("fourth")) { Name = "Other" };
		other.Start();
		other.Join();

		string namedFile = $@"{dir}\HQ {DateTime.Today:yyyy-MM-dd} Worker.log";
		string unnamedFile = $@"{dir}\HQ2 {DateTime.Today:yyyy-MM-dd}.log";
		string otherFile = $@"{dir}\HQ {DateTime.Today:yyyy-MM-dd} Other.log";
		try {
			// Lines read time as hh:mm:ss.ff, tab, level, tab, message; a general Log entry
			// appears as "Info".
			string[] lines = ReadShared(namedFile);
			Assert.Equal(2, lines.Length);
			Assert.Matches(@"^\d\d:\d\d:\d\d\.\d\d\tWarning\tfirst$", lines[0]);
			Assert.EndsWith("\tDebug\tsecond", lines[1]);
			Assert.Matches(@"^Worker\t\d\d:\d\d:\d\d\.\d\d\tError\tthird$", Assert.Single(ReadShared(unnamedFile)));
			Assert.EndsWith("\tInfo\tfourth", Assert.Single(ReadShared(otherFile)));
		} finally {
			foreach (var f in new[] { namedFile, unnamedFile, otherFile }) {
				try { File.Delete(f); } catch { }
			}
			try { Directory.Delete(dir); } catch { }
		}
	}

	/// <summary>
	/// FileShare.ReadWrite lets the file be read while a logger may still hold it open; lines are
	/// split on LF, CR trimmed and empty lines dropped.
	/// </summary>
	static string[] ReadShared(string inPath) {
		using var stream = new FileStream(inPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		using var reader = new StreamReader(stream);
		return reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
	}

	[Fact]
	public void TraceLoggerWritesTimeThreadLevelAndIndentsBySection() {
		// TraceLogger writes through the Trace listeners: StartSection raises Trace.IndentLevel to
		// 1 and the line carries the thread name, level and a four-space indent before the
		// message.
		var writer = new StringWriter();
		var listener = new TextWriterTraceListener(writer);
		Trace.Listeners.Add(listener);
		try {
			var log = new TraceLogger();
			log.StartSection();
			log.Warning("traced");
			Trace.Flush();
			Assert.Equal(1, Trace.IndentLevel);
			Assert.Contains($"[{Thread.CurrentThread.Name}] Warning:     traced", writer.ToString());
		} finally {
			// Trace listeners and indent are process-wide, so they are restored for other tests.
			Trace.Listeners.Remove(listener);
			Trace.IndentLevel = 0;
		}
	}

	[Fact]
	public void MultiLoggerSendsToEveryOutputWithItsOwnRules() {
		var all = new ListLogger();
		// Each output keeps its own level; the Username set before adding is passed to each output
		// as it is added, and later changes reach outputs still attached.
		var errorsOnly = new ListLogger { LogLevel = ELogLevel.eError };
		var multi = new MultiLogger { Username = "examiner" };
		multi.AddOutputLogger(all);
		// A RedirectLogger with no target is accepted as an output and takes entries without
		// failing.
		multi.AddOutputLogger(new RedirectLogger(null));
		multi.AddOutputLogger(errorsOnly);
		Assert.Equal("examiner", all.Username);

		multi.Log("info");
		multi.Error("bad");
		multi.Username = "clerk";
		// Once removed, that output gets nothing more, so "after" reaches only errorsOnly.
		multi.RemoveOutputLogger(all);
		multi.Error("after");

		Assert.Equal(new[] { "info", "bad" }, all.Messages);
		Assert.Equal(new[] { "bad", "after" }, errorsOnly.Messages);
		Assert.Equal("clerk", errorsOnly.Username);
	}

	[Fact]
	public void RedirectLoggerHandsEntriesToItsTarget() {
		var target = new ListLogger { LogLevel = ELogLevel.eWarning };
		// eNone on the redirect lets everything through, but the target's own eWarning level drops
		// the general entry, and the error is counted on the target.
		var redirect = new RedirectLogger(target) { LogLevel = ELogLevel.eNone };
		redirect.Log("dropped by target");
		redirect.Error("kept");
		Assert.Equal(new[] { "kept" }, target.Messages);
		Assert.Equal(1, target.Errors);
	}

	[Fact]
	public void LogHolderPlaysBackItsEntriesAndKeepsThem() {
		var holder = new LogHolder(3600, 0);
		var player = new ListLogger();
		// An empty holder does not start a playback at all.
		holder.Playback(player);
		Assert.Empty(player.Playbacks);

		holder.Warning("a");
		holder.Error("b");
		holder.PruneLogs();
		// Each playback starts with the entry count, replays them in order and stops; the entries
		// are kept, so the second playback repeats both, with their levels.
		holder.Playback(player);
		holder.Playback(player);
		Assert.Equal(new[] { 2, 2 }, player.Playbacks);
		Assert.Equal(2, player.Stops);
		Assert.Equal(new[] { "a", "b", "a", "b" }, player.Messages);
		Assert.Equal(ELogLevel.eError, player.Lines[1].Level);
	}

	[Fact]
	public void LogHolderPrunesExpiredEntriesOnItsTimer() {
		// With these arguments the held entry expires at once and the holder's timer removes it;
		// Stop in finally ends the timer.
		var holder = new LogHolder(0, 1);
		try {
			holder.Log("old");
			var player = new ListLogger();
			var deadline = DateTime.Now.AddSeconds(10);
			// Polls every 100 ms for up to ten seconds until a playback finds no entries and so
			// never calls StartPlayback.
			do {
				Thread.Sleep(100);
				player.Playbacks.Clear();
				holder.Playback(player);
			} while (player.Playbacks.Count > 0 && DateTime.Now < deadline);
			Assert.Empty(player.Playbacks);
		} finally {
			holder.Stop();
		}
	}
}
