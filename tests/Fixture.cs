using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using MachO;
using Xunit;

// The MachO library's console and the program's config folder are shared by all tests.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace CrashLogsSymbolicateUtility_iOS.Tests
{
	/// <summary>
	/// Paths of the committed fixtures, scratch folders, and the search as the main window runs it.
	/// </summary>
	static class Fixture
	{
		public static string Path (string relative)
		{
			return System.IO.Path.GetFullPath (System.IO.Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "../../../fixtures", relative));
		}

		/// <summary>
		/// A scratch copy of the search fixtures, for jobs that write beside the reports.
		/// </summary>
		public static string CopyOfSearch ()
		{
			string dir = TempDir ();
			foreach (string file in Directory.GetFiles (Path ("search"), "*", SearchOption.AllDirectories))
			{
				string target = dir + file.Substring (Path ("search").Length);
				Directory.CreateDirectory (System.IO.Path.GetDirectoryName (target));
				File.Copy (file, target);
			}
			return dir;
		}

		public static string TempDir ()
		{
			string dir = System.IO.Path.Combine (System.IO.Path.GetTempPath (), "crashlogtests", Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (dir);
			return dir;
		}

		/// <summary>
		/// Searches the paths with AsyncSearcher into a CSource, as Root does.
		/// </summary>
		public static CSource Search (params string[] paths)
		{
			var source = new CSource (CMachOSearchW.GetSystemSymbols (), new List<string> ());
			var searcher = new AsyncSearcher { Destination = source };
			searcher.RunSearch (new List<string> (paths));
			while (!searcher.IsSearchStoped)
				Thread.Sleep (10);
			searcher.Flush ();
			return source;
		}
	}

	/// <summary>
	/// Collects what the MachO library reports through CConsoleW.
	/// </summary>
	class ConsoleMessages : IConsoleSubscriberW, IDisposable
	{
		public List<string> Messages = new List<string> ();

		public ConsoleMessages ()
		{
			CConsoleW.AddConsoleSubscriber (this);
		}

		public void OnConsoleMessage (string message)
		{
			Messages.Add (message);
		}

		public void Dispose ()
		{
			CConsoleW.DeleteAllSubscriber ();
		}
	}
}
