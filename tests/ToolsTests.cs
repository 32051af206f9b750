/*
 * Checks three tools. The first is library symbols exported into a SystemSymbols folder, so that
 * reports can resolve libraries the search did not find. The second is the batch symbolicator,
 * which writes each report that has a dSYM and logs the rest. The third is the new-version check,
 * run against a local Python server reached through a web proxy. The version tests pick a free
 * port, start the server, wait until it accepts connections, and then poll the checker until its
 * check is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using iOSCrashLogTool;
using MachO;
using Xunit;

namespace CrashLogsSymbolicateUtility_iOS.Tests
{
	public class ToolsTests
	{
		/// <summary>
		/// Frame 2 of the SIGSEGV report up to its symbol, so that asserts can append the expected
		/// name.
		/// </summary>
		const string kLIB_FRAME = "2   libdemo.dylib                 \t0x0000000104b04010 ";

		static string Symbolicate (CSource source, string report)
		{
			var log = source.GetCrashLogByPath (report);
			var dsym = source.GetDSYMByUUID (log.GetUUID ());
			return CCrashLog.Symbolicate (File.ReadAllText (report), log, dsym, dsym.GetName (), source, false);
		}

		[Fact]
		public void ExportedLibrarySymbolsResolveFramesOfLibrariesNotFound ()
		{
			// Packs are read from SystemSymbols beside the MachO assembly. The folder is deleted
			// afterwards so that no other test sees them.
			string folder = Path.Combine (Path.GetDirectoryName (typeof (CMachOSearchW).Assembly.Location), "SystemSymbols");
			Directory.CreateDirectory (folder);
			try
			{
				var found = Fixture.Search (Fixture.Path ("search"));
				CFATW.Export (new List<CFATW> { found.GetDYLIBAt (0) }, folder);
				// A pack with an invalid line, which must be reported by name and skipped.
				File.WriteAllText (Path.Combine (folder, "damaged.syms"), "UUID X\nNAME x\nnot hex\n");

				CSource source;
				using (var console = new ConsoleMessages ())
				{
					// Searching only the app, dSYM and report finds no library, so frame 2 can
					// resolve only through the exported pack.
					source = Fixture.Search (Fixture.Path ("search/MyApp.app"), Fixture.Path ("search/MyApp.app.dSYM"), Fixture.Path ("search/MyApp_segv.crash"));
					Assert.Contains (console.Messages, m => m.Contains ("damaged.syms"));
				}
				string text = Symbolicate (source, Fixture.Path ("search/MyApp_segv.crash"));
				Assert.Equal (0, source.GetDYLIBCount ());
				Assert.Contains (kLIB_FRAME + "demo_lib + 16\n", text);
				// The system library's UUID is in no pack: its line stays as it was.
				Assert.Contains ("\t0x00000001b2c41f04 0x1b2c40000 + 7940\n", text);
			}
			finally
			{
				Directory.Delete (folder, true);
			}
		}

		[Fact]
		public void BatchWritesEachReportWithItsDSymAndLogsTheOthers ()
		{
			string dir = Fixture.CopyOfSearch ();
			string chosen = Fixture.TempDir ();
			var source = Fixture.Search (dir);
			using (var log = new Log ())
			{
				// An empty folder writes a .symbolicated copy beside each report, while a chosen
				// folder keeps the report's name. Two runs log the report without a dSYM twice.
				foreach (string folder in new[] { "", chosen })
				{
					var batch = new BatchSymbolicator (folder, source, false, log);
					batch.Run ();
					while (!batch.Complete)
						Thread.Sleep (10);
					Assert.Equal (100, batch.Progress);
				}
				Application.DoEvents ();
				var messages = ((ListView)log.Controls.Find ("listViewMessages", true) [0]).Items.Cast<ListViewItem> ();
				Assert.Equal (2, messages.Count (m => m.SubItems [2].Text.Contains ("Other_nodsym.crash")));
			}
			Assert.Contains (kLIB_FRAME + "demo_lib + 16", File.ReadAllText (Path.Combine (dir, "MyApp_segv.symbolicated.crash")));
			Assert.Contains ("crash_me + 16", File.ReadAllText (Path.Combine (chosen, "MyApp_segv.crash")));
			Assert.True (File.Exists (Path.Combine (chosen, "MyApp_abort.crash")));
			Assert.False (File.Exists (Path.Combine (chosen, "Other_nodsym.crash")));
			// The source report itself is left unsymbolicated.
			Assert.DoesNotContain ("crash_me", File.ReadAllText (Path.Combine (dir, "MyApp_segv.crash")));
		}

		// Mono reads the folder of its user trust store once, so every stand-in server writes its
		// certificate into this one.
		static readonly string kTrust = Fixture.TempDir ();

		static NewVersionChecker Check (int port, string key)
		{
			// Set on every check, since each server writes its certificate into kTrust.
			Environment.SetEnvironmentVariable ("XDG_CONFIG_HOME", kTrust);
			WebRequest.DefaultWebProxy = new WebProxy ("http://127.0.0.1:" + port);
			// The recheck time stays at the 5000 given here unless the server answers; an answer
			// sets it to 600000.
			var checker = new NewVersionChecker (5000, key);
			checker.Check ();
			while (!checker.IsNewVersionAlreadyChecked)
				Thread.Sleep (10);
			return checker;
		}

		/// <summary>
		/// Port 0 lets the system pick a free loopback port, which is then released for the server
		/// to bind.
		/// </summary>
		static int FreePort ()
		{
			var listener = new TcpListener (IPAddress.Loopback, 0);
			listener.Start ();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop ();
			return port;
		}

		static void WaitForServer (int port)
		{
			// Tries 100 connects 50 ms apart, about five seconds, and returns even if none
			// succeeded.
			for (int i = 0; i < 100; ++i)
			{
				try
				{
					new TcpClient ("127.0.0.1", port).Close ();
					return;
				}
				catch (SocketException)
				{
					Thread.Sleep (50);
				}
			}
		}

		[Theory]
		[InlineData ("99.0.0.0", "", true)]
		[InlineData ("1.0.0.0", "K1", false)]
		public void NewVersionCheckAsksTheUpdateServer (string latest, string key, bool newer)
		{
			int port = FreePort ();
			var server = Process.Start ("python3", Fixture.Path ("../../stubs/update-server.py") + " " + port + " " + latest + " " + kTrust);
			try
			{
				WaitForServer (port);
				var checker = Check (port, key);
				Assert.Equal (newer, checker.IsNewVersionAvaliable);
				Assert.Equal (600000, checker.RecheckNewVersionTime);
				Assert.Equal ("http://updates.example/download", checker.NewVersionUrl);
				// An empty key makes the checker use a new 32-character key, while a given key is
				// kept.
				Assert.True (key == "" ? checker.Key.Length == 32 : checker.Key == key);
			}
			finally
			{
				server.Kill ();
			}
		}

		[Fact]
		public void NewVersionCheckWithoutAServerChangesNothing ()
		{
			// Nothing listens on the fresh port, so the key, the recheck time and the
			// no-new-version state all stay as given.
			var checker = Check (FreePort (), "K1");
			Assert.False (checker.IsNewVersionAvaliable);
			Assert.Equal ("K1", checker.Key);
			Assert.Equal (5000, checker.RecheckNewVersionTime);
		}
	}
}
