/*
 * Opens each window and dialog of the tool and checks what it shows or keeps: the main window's
 * JSON config, the log window's cross-thread messages and hide-on-close, base64 conversion and its
 * error text, and the about and tutorial texts.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MachO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CrashLogsSymbolicateUtility_iOS.Tests
{
	public class StartTests
	{
		/// <summary>
		/// Searches child controls at every depth by name and takes the first match. A name that
		/// matches nothing throws on the index.
		/// </summary>
		static Control Find (Form form, string name)
		{
			return form.Controls.Find (name, true) [0];
		}

		[Fact]
		public void ConfigIsKeptAcrossOpeningAndClosingTheMainWindow ()
		{
			string home = Fixture.TempDir ();
			// Points the per-user data folder at a temporary directory, where the window finds
			// config.json under iOSCrashLogToolData.
			Environment.SetEnvironmentVariable ("XDG_DATA_HOME", home);
			string config = Path.Combine (home, "iOSCrashLogToolData", "config.json");
			Directory.CreateDirectory (Path.GetDirectoryName (config));
			File.WriteAllText (config, "{\"version1\":{\"MarkAsReadLogs\":[\"ID-1\"],\"Key\":\"K1\"}}");

			using (var root = new Root ())
			{
				root.Show ();
				Application.DoEvents ();
				Assert.Equal ("iOS Crash Log Tool 1.0.0.0", root.Text);
				// Closing writes the config back, and the values under version1 must come back
				// unchanged.
				root.Close ();
			}

			var saved = JObject.Parse (File.ReadAllText (config)) ["version1"];
			Assert.Equal ("K1", (string)saved ["Key"]);
			Assert.Equal (new[] { "ID-1" }, saved ["MarkAsReadLogs"].ToObject<string[]> ());
		}

		[Fact]
		public void ReadAllTextGivesNullForAFileThatCantBeRead ()
		{
			Assert.Null (FileEx.ReadAllText (Path.Combine (Fixture.TempDir (), "missing.crash")));
		}

		[Fact]
		public void LogListsLibraryMessagesFromOtherThreadsAndHidesOnClose ()
		{
			using (var log = new Log ())
			{
				CConsoleW.AddConsoleSubscriber (log);
				var thread = new Thread (() => CConsoleW.WriteLine ("Skipped x.dylib"));
				thread.Start ();
				thread.Join ();
				// The subscribers are held statically, so the log is removed before it is
				// disposed.
				CConsoleW.DeleteAllSubscriber ();
				// Pumps window messages so that the line written on the other thread reaches the
				// list before it is read.
				for (int i = 0; i < 10; ++i)
					Application.DoEvents ();

				var item = ((ListView)Find (log, "listViewMessages")).Items [0];
				Assert.Equal ("Warning", item.SubItems [1].Text);
				Assert.Equal ("Skipped x.dylib", item.SubItems [2].Text);

				log.Show ();
				log.Close ();
				// Close only hides this window, so it stays usable afterwards.
				Assert.False (log.IsDisposed);
				Assert.False (log.Visible);
			}
		}

		[Theory]
		[InlineData ("AQL/", "01 02 FF")]
		[InlineData ("not base64!", "The text is not valid base64.")]
		public void Base64ToHexConvertsOrSaysWhy (string input, string output)
		{
			using (var dialog = new Base64ToHex ())
			{
				dialog.Show ();
				Find (dialog, "textBoxBase64").Text = input;
				((Button)Find (dialog, "buttonConvert")).PerformClick ();
				Assert.Equal (output, Find (dialog, "textBoxHex").Text);
			}
		}

		[Fact]
		public void AboutAndTutorialTellTheVersionAndTheSteps ()
		{
			using (var about = new AboutBox ())
			using (var tutorial = new Tutorial ())
			{
				Assert.Equal ("iOS Crash Log Tool", Find (about, "labelProduct").Text);
				Assert.Equal ("Version 1.0.0.0", Find (about, "labelVersion").Text);
				Assert.Contains ("Search in folder", Find (tutorial, "textBoxSteps").Text);
			}
		}
	}
}
