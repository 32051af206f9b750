/*
 * Runs the search over the fixture folder and checks what comes out of it. It checks the tree
 * built from the found source, the text of symbolicated reports, and the crash kind and header
 * fields parsed from one report. It also checks that a delegate can stop the search, and that the
 * asynchronous searcher answers a dequeue while the search is blocked.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MachO;
using Xunit;

namespace CrashLogsSymbolicateUtility_iOS.Tests
{
	public class SearchTests
	{
		[Fact]
		public void SearchFillsTheSourceAndTheTreeSkippingTheDamagedReport ()
		{
			CSource source;
			using (var console = new ConsoleMessages ())
			{
				source = Fixture.Search (Fixture.Path ("search"));
				// A report that cannot be parsed is named in a console message. The counts below
				// show it is left out of the source.
				Assert.Contains (console.Messages, m => m.Contains ("damaged.crash"));
			}
			// Setting DataSource and then calling Refresh builds the section nodes. The bracketed
			// numbers are child counts, so Crash Logs [3] leaves out the damaged report.
			var tree = new TreeViewEx (new TreeView ()) { DataSource = source };
			tree.Refresh ();

			var sections = tree.View.Nodes;
			Assert.Equal (new[] { "Applications [1]", "Crash Logs [3]", "Debug Symbols [1]", "Libs [1]" },
				sections.Cast<TreeNode> ().Select (n => n.Text));
			Assert.Equal (new[] { "[SIGABRT] MyApp_abort.crash", "[SIGSEGV] MyApp_segv.crash", "[TIMEOUT] Other_nodsym.crash" },
				sections [1].Nodes.Cast<TreeNode> ().Select (n => n.Text));
			// The app holds its dSYM and its two reports; a report holds its app and dSYM.
			Assert.Equal (3, sections [0].Nodes [0].Nodes.Count);
			Assert.Equal (2, sections [1].Nodes [1].Nodes.Count);
			// The third report has no matching dSYM, so its node takes the not-found image.
			Assert.Equal ("crashlog_dsym_not_find.png", sections [1].Nodes [2].ImageKey);
			Assert.Equal ("MyApp [4C4C44FD-5555-3144-A17B-A23CBC88D0BA]", sections [2].Nodes [0].Text);
		}

		[Fact]
		public void SymbolicateResolvesAppAndLibraryFramesAndTheExceptionBacktrace ()
		{
			var source = Fixture.Search (Fixture.Path ("search"));
			var segv = source.GetCrashLogByPath (Fixture.Path ("search/MyApp_segv.crash"));
			var dsym = source.GetDSYMByUUID (segv.GetUUID ());
			string text = CCrashLog.Symbolicate (File.ReadAllText (segv.GetPath ()), segv, dsym, dsym.GetName (), source, false);

			Assert.Contains ("0   MyApp                         \t0x0000000104a04010 crash_me + 16\n", text);
			Assert.Contains ("1   MyApp                         \t0x0000000104a04084 main + 60\n", text);
			Assert.Contains ("2   libdemo.dylib                 \t0x0000000104b04010 demo_lib + 16\n", text);
			// The system library lies in no image the source knows, so its frame keeps the
			// base-plus-offset form: 0x1b2c41f04 - 0x1b2c40000 = 0x1f04 = 7940.
			Assert.Contains ("\t0x00000001b2c41f04 0x1b2c40000 + 7940\n", text);

			var abort = source.GetCrashLogByPath (Fixture.Path ("search/MyApp_abort.crash"));
			text = CCrashLog.Symbolicate (File.ReadAllText (abort.GetPath ()), abort, dsym, dsym.GetName (), source, false);
			// Backtrace addresses resolve like thread frames but keep their unpadded form. An
			// address in no known image becomes <unresolved>.
			Assert.Contains ("Last Exception Backtrace:\n0   MyApp                         \t0x104a04034 plain + 8\n" +
				"1   MyApp                         \t0x104a04084 main + 60\n" +
				"2   <unresolved>                  \t0x1a0000000 <unresolved>\n", text);
		}

		/// <summary>
		/// Each case adds a marker, and the expected kind shows which marker wins. The termination
		/// code beats the SIGSEGV signal, SIGABRT beats the backtrace, and the backtrace beats the
		/// crashed thread when the signal is SIGKILL.
		/// </summary>
		[Theory]
		[InlineData ("Exception Type: EXC_BAD_ACCESS (SIGSEGV)\nTermination Reason: Code 0xdead10cc\n", CMachOCrashLogW.eCrashTypeW.OS_WATCHDOG_RESOURCE_SYSTEM_RESOURCE)]
		[InlineData ("Exception Type: EXC_CRASH (SIGABRT)\nLast Exception Backtrace:\n(0x1)\n", CMachOCrashLogW.eCrashTypeW.SIGABRT)]
		[InlineData ("Exception Type: EXC_CRASH (SIGKILL)\nLast Exception Backtrace:\n(0x1)\nThread 0 Crashed:\n", CMachOCrashLogW.eCrashTypeW.LAST_EXCEPTION_BACKTRACE)]
		[InlineData ("Thread 0 Crashed:\n", CMachOCrashLogW.eCrashTypeW.CRASH)]
		[InlineData ("", CMachOCrashLogW.eCrashTypeW.UNKNOWN)]
		public void CrashKindTakesCodesThenSignalThenBacktraceThenCrashedThread (string body, CMachOCrashLogW.eCrashTypeW kind)
		{
			string path = Path.Combine (Fixture.TempDir (), "kind.crash");
			File.WriteAllText (path, "Incident Identifier: ID-7\nProcess: Other [1]\n" + body + "\nBinary Images:\n" +
				"0x1000 - 0x1fff First arm64  <4c4c44fd55553144a17ba23cbc88d0ba> /First\n" +
				"0x8000 - 0x8fff Other arm64  <0123456789abcdef0123456789abcdef> /Other\n");
			var log = new CMachOCrashLogW (path);
			Assert.Equal (kind, log.GetType ());
			Assert.Equal ("ID-7", log.GetID ());
			// UUID and start come from the image named on the Process line (Other at 0x8000), not
			// from the first image. The 32 hex digits are split 8-4-4-4-12 and upper-cased.
			Assert.Equal ("01234567-89AB-CDEF-0123-456789ABCDEF", log.GetUUID ());
			Assert.Equal (0x8000UL, log.Start ());
			Assert.Equal ("4C4C44FD-5555-3144-A17B-A23CBC88D0BA", log.GetLinkMap () ["First"]);
		}

		class BreakAfterFirstFind : IMachOSearchDelegateW
		{
			public int Found;
			public void OnFind (CMachOApplicationW app) { Found++; }
			public void OnFind (CMachODSymW dsym) { Found++; }
			public void OnFind (CMachOCrashLogW crash_log) { Found++; }
			public void OnFind (CMachODyLibW dylib) { Found++; }
			public void OnCurrentSearchFolder (string path) { }
			/// <summary>
			/// Returning true after any find asks the search to stop, so exactly one find means the
			/// search checks this between finds.
			/// </summary>
			public bool isBreak () { return Found > 0; }
		}

		[Fact]
		public void SearchStopsWhenBreakTurnsTrue ()
		{
			var searchDelegate = new BreakAfterFirstFind ();
			CMachOSearchW.Search (Fixture.Path ("search"), searchDelegate);
			Assert.Equal (1, searchDelegate.Found);
		}

		[Fact]
		public void DequeueAnswersWhileTheSearchRuns ()
		{
			// Reading a named pipe waits for a writer, which holds the search on that report.
			string dir = Fixture.TempDir ();
			string held = Path.Combine (dir, "held.crash");
			Process.Start ("mkfifo", held).WaitForExit ();
			var searcher = new AsyncSearcher ();
			searcher.RunSearch (dir);
			// Gives the background search time to reach the pipe and block on it.
			Thread.Sleep (200);

			// DequeueCrashLogs runs on a pool thread with a five-second limit, so answered is
			// false if it waits on the blocked search.
			bool answered = Task.Run (() => searcher.DequeueCrashLogs ()).Wait (5000);
			// Another process writes, as this one's reader shares the file with no writer.
			Process.Start ("sh", "-c ': > " + held + "'").WaitForExit ();
			// The search is awaited before asserting, so a failed assert still leaves no search
			// running over the temporary folder.
			while (!searcher.IsSearchStoped)
				Thread.Sleep (10);
			Assert.True (answered);
		}
	}
}
