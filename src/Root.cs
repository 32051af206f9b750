/*
 * Main window of an iOS crash log tool, built on WinForms. The user adds folders through a dialog
 * or by drag and drop, and an AsyncSearcher fills a shared ISource, which TreeViewEx then shows as
 * a tree. Selecting a node goes through refreshNode: a crash log is read and symbolicated against
 * the debug symbols whose UUID matches it, while other binaries get a symbol list tab and a Mach-O
 * header tab. The searcher, the batch symbolicator and the version checker do not report back here
 * through events; timers poll them instead. At startup the list of read logs and a key are loaded
 * from a JSON file under local application data, and both are written back when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MachO;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using iOSCrashLogTool;
using Newtonsoft.Json.Linq;

namespace CrashLogsSymbolicateUtility_iOS
{
	/// <summary>
	/// The form owns every piece of shared state: the searched paths, the source, the searcher, the
	/// version checker and any batch symbolicator currently running. All of it is read and changed
	/// on the UI thread, from event handlers and timer ticks.
	/// </summary>
	public class Root : Form
	{
		const string kTITLE = "iOS Crash Log Tool";
		
		/// <summary>
		/// File names of the tree icons. InitializeComponent registers them as keys in the image
		/// list, at fixed indices, so an image can be looked up by name.
		/// </summary>
		const string kAPPLICATION_ICON_NAME = "dsym_and_app_finded.png";
		const string kCRASH_LOG_ICON_NAME = "crashlog_icon1.png";
		const string kCRASH_LOG_ICON_WITHOUT_DSYM_NAME = "crashlog_dsym_not_find.png";
		const string kDSYM_ICON_NAME = "dsym_2.png";
		const string kDYLIB_ICON_NAME = "dylib.png";
		
		const string kAPPLICATION_TAG_NAME = "app";
		const string kCRASH_LOG_TAG_NAME = "log";
		const string kDSYM_TAG_NAME = "dsym";
		const string kDYLIB_TAG_NAME = "dylib";

		/// <summary>
		/// Section titles that also appear as labels in the status bar text built by UpdateStatus
		/// and checkResponsTimer_Tick.
		/// </summary>
		const string kAPPLICATION_NODE_TITLE = "Applications";
		const string kCRASH_LOG_NODE_TITLE = "Crash Logs";
		const string kDEBUG_SYMBOLS_NODE_TITLE = "Debug Symbols";
		const string kDEBUG_DYLIB_NODE_TITLE = "Libs";

		/// <summary>
		/// The names of the settings folder and its JSON files. The folder is created under the
		/// user's local application data.
		/// </summary>
		const string kSAVE_OLD_FILE_NAME = "config.json";
		const string kSAVE_FILE_NAME = "configv2.json";
		const string kSAVE_FOLDER_NAME = "iOSCrashLogToolData";

		/// <summary>
		/// Builds the path of the settings folder, for example LocalApplicationData plus separator
		/// plus iOSCrashLogToolData. The constructor tries to create it before anything is loaded.
		/// </summary>
		readonly string kSAVE_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
			Path.DirectorySeparatorChar + kSAVE_FOLDER_NAME;

		/// <summary>
		/// The config path that both LoadConfig, at startup, and SaveConfig, on close, use. Reading
		/// and writing therefore always hit the same file.
		/// </summary>
		readonly string kSAVE_OLD_FILE_PATH =
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
			Path.DirectorySeparatorChar + kSAVE_FOLDER_NAME +
			Path.DirectorySeparatorChar + kSAVE_OLD_FILE_NAME;

		readonly string kSAVE_FILE_PATH =
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
			Path.DirectorySeparatorChar + kSAVE_FOLDER_NAME +
			Path.DirectorySeparatorChar + kSAVE_FILE_NAME;

		/// <summary>
		/// Every folder or file path already handed to the searcher. GetNewPaths checks new input
		/// against it, Re-Search searches all of it again, and the Clear button empties it.
		/// </summary>
		List<string> _currentDirs;

		/// <summary>
		/// Created with the version timer's starting interval and the key from the config. Its Key
		/// is written back out by SaveConfig.
		/// </summary>
		NewVersionChecker _versions;

		/// <summary>
		/// _defaultFont is the crash log box's starting font, reused when marking search hits in
		/// the symbol list. _boldFont is the same family and size in bold, for the crash marker
		/// line.
		/// </summary>
		Font _defaultFont;
		Font _boldFont;

		/// <summary>
		/// Its Destination is _source, so found items end up in the same source the tree shows. It
		/// is never queried for results directly, only polled for counts and state.
		/// </summary>
		AsyncSearcher _searcher;
		/// <summary>
		/// One source object shared by the searcher, the tree wrapper, the batch symbolicator and
		/// crash log symbolication. Its ReadedCrashLog list is what gets saved to the config.
		/// </summary>
		ISource _source;
		/// <summary>
		/// Wraps the designer TreeView and takes its nodes from _source. Clear, Refresh and
		/// DisplayFilter are the only things this form drives on it.
		/// </summary>
		TreeViewEx _treeView;
		/// <summary>
		/// A separate window that subscribes to CConsoleW messages. The constructor and Root_Load
		/// write to it, and so do single and batch symbolication.
		/// </summary>
		Log _log;
		Demangler _demangler;
		Base64ToHex _base64ToHex;

		///<summary>
		///	Batch Symbolicator
		///</summary>
		BatchSymbolicator _symbolicator;

		public Root ()
		{
			// If the settings folder cannot be created, the error is swallowed and startup goes
			// on. Loading then finds no file and uses defaults, and saving fails quietly inside
			// SaveConfig.
			try
			{
				if (!Directory.Exists (kSAVE_FOLDER))
				{
					Directory.CreateDirectory (kSAVE_FOLDER);
				}
			}
			catch(Exception){}

			// Must come before any control is touched, because every designer field stays null
			// until this runs.
			InitializeComponent ();

			_currentDirs = new List<string> ();
			_searcher = new AsyncSearcher ();

			// HideSelection = false keeps the selected node highlighted while focus is in the
			// tabs. The symbol box hides its selection, so the red search marks show without a
			// selection on top.
			treeView.ImageList = images;
			treeView.HideSelection = false;

			allSymbolsContainer.HideSelection = true;

			// Tab stops every 90 pixels, so tab-separated columns in crash logs line up.
			richTextBoxCrashLog.SelectionTabs = new int[] { 90, 180, 270, 360 };
			// Only the crash log tab is visible at first. ShowTabAllSymbols adds the All Symbols
			// and Mach-O tabs back when a binary node is chosen, and nothing here ever adds the
			// development console back.
			tabs.TabPages.Remove (tabAllSymbols);
			tabs.TabPages.Remove (tabMach_O);
			tabs.TabPages.Remove (tabDevelopmentConsole);

			// Passed by ref into LoadConfig. If the config holds a Key it is replaced; if the file
			// is missing or unreadable it keeps its first value.
			string key = "";
			// LoadConfig runs first, so the key has its value before the version checker is built
			// a few lines down. The source gets the system symbols together with the list of logs
			// already marked as read.
			_source = new CSource (CMachOSearchW.GetSystemSymbols (), LoadConfig (kSAVE_OLD_FILE_PATH, ref key));
			_searcher.Destination = _source;
			_treeView = new TreeViewEx (treeView);
			_treeView.DataSource = _source;

			_defaultFont = richTextBoxCrashLog.Font;
			_boldFont = new Font (richTextBoxCrashLog.Font.FontFamily,
				richTextBoxCrashLog.Font.Size, FontStyle.Bold);

			_log = new Log ();
			CConsoleW.AddConsoleSubscriber (_log);

			_demangler = new Demangler ();
			_base64ToHex = new Base64ToHex ();

			// Starts with the designer interval of the version timer, 5000 ms. The Check call
			// after it starts the first check right away, without waiting for a tick.
			_versions = new NewVersionChecker (timerCheckNewVersion.Interval, key);

			//first check
			_versions.Check ();

			// Puts the running assembly's version after the fixed title, replacing the plain title
			// that InitializeComponent set.
			this.Text = kTITLE + " " + System.Reflection.Assembly.GetExecutingAssembly ().GetName ().Version.ToString ();
			_symbolicator = null;
		}

		/// <summary>
		/// Reads JSON shaped like {"version1": {"MarkAsReadLogs": ["a","b"], "Key": "k"}} and
		/// returns ["a","b"], setting key to "k". Any failure returns whatever was collected up to
		/// that point, so a missing file or bad JSON gives an empty list.
		/// </summary>
		static List<string> LoadConfig (string path, ref string key)
		{
			var result = new List<string> ();
			try
			{
				if (File.Exists (path))
				{
					var jsonString = FileEx.ReadAllText (path);
					var jObject = Newtonsoft.Json.Linq.JObject.Parse (jsonString);

					// If "version1" is absent, v1 is null and the next call throws. The outer
					// catch then returns an empty list and leaves key unchanged.
					var v1 = jObject.SelectToken ("version1");
					var array = v1.SelectToken ("MarkAsReadLogs") as Newtonsoft.Json.Linq.JArray;

					try
					{
						// Has its own try, so a config without a Key still gives back its read log
						// list, with key set to empty.
						key = v1.SelectToken ("Key").Value<string> ();
					}catch(Exception)
					{
						key = ""; //old config doesnt have field
					}

					if (array != null)
					{
						for (int i = 0; i < array.Count; ++i)
						{
							// An entry that is a JValue but not a string, such as 5, has Value as
							// string equal to null and is skipped. An entry that is an object or
							// an array makes jValue null and throws, which ends the loop; entries
							// already added are still returned.
							var jValue = array [i] as Newtonsoft.Json.Linq.JValue;
							var strVal = jValue.Value as string;
							if (strVal != null)
							{
								result.Add (strVal);
							}
						}
					}
				}
			}
			catch(Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// Writes the same shape that LoadConfig reads, replacing the whole file. Every exception
		/// is swallowed, so a failed save never blocks closing.
		/// </summary>
		static void SaveConfig (string path, List<string> logs, NewVersionChecker versions)
		{
			try
			{
				var j = new Newtonsoft.Json.Linq.JObject ();
				var jv1 = new Newtonsoft.Json.Linq.JObject ();

				var array = new Newtonsoft.Json.Linq.JArray ();
				for (int i = 0; i < logs.Count; ++i)
				{
					array.Add (logs [i]);
				}
				jv1.Add ("MarkAsReadLogs", array);
				// Saves the checker's current Key, so whatever value the checker holds then is
				// what the next start will read back.
				jv1.Add ("Key", versions.Key);

				j.Add ("version1", jv1);

				File.WriteAllText (path, j.ToString ());
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Only the presence of the All Symbols tab is checked, because the two tabs are always
		/// added and removed together.
		/// </summary>
		void HideTabAllSymbols ()
		{
			if (tabs.TabPages.IndexOf (tabAllSymbols) >= 0)
			{
				tabs.TabPages.Remove (tabAllSymbols);
				tabs.TabPages.Remove (tabMach_O);
			}
		}

		void ShowTabAllSymbols ()
		{
			// Adds both tabs at the end of the tab strip, All Symbols first and Mach-O second.
			if (tabs.TabPages.IndexOf (tabAllSymbols) < 0)
			{
				tabs.TabPages.Add (tabAllSymbols);
				tabs.TabPages.Add (tabMach_O);
			}
		}

		/// <summary>
		/// Shows live counts from the searcher and the folder it is in now. Only called while a
		/// search is running; the final text is written when the search stops.
		/// </summary>
		void UpdateStatus ()
		{
			toolStripStatus.Text = "Found: " + kAPPLICATION_NODE_TITLE + " - " + _searcher.ApplicationCount.ToString () + "; " +
								   kDEBUG_SYMBOLS_NODE_TITLE + " - " + _searcher.DSymCount + "; " +
								   kCRASH_LOG_NODE_TITLE + ": - " + _searcher.CrashLogsCount + "; DyLibs: - " + _searcher.DyLibCount + ";     "
			                       + "Search in - " + _searcher.CurrentSearchingDir;
		}

		/// <summary>
		/// Does nothing for an empty list, for example a drop of only duplicate paths. Otherwise it
		/// locks the search controls, which stay locked until checkResponsTimer_Tick sees the
		/// search stop.
		/// </summary>
		void RunSearch (List<string> paths)
		{
			if (paths.Count > 0)
			{
				toolStripStop.Enabled = true;
				toolStripRefresh.Enabled = false;
				toolStripClear.Enabled = false;
				treeView.Enabled = false;
				// Clears only the tree view, not the source. New results add to what is already
				// found instead of replacing it.
				Clear (false);

				_searcher.RunSearch (paths);
			}
		}

		void Root_Load (object sender, EventArgs e)
		{
			_log.AddMessage (Log.EMESSAGE.EMESSAGE_INFO, "Started");
		}

		/// <summary>
		/// Detaches the console subscribers first, so the Log window gets no messages during
		/// shutdown. Then it stops the search and saves the list of read crash logs.
		/// </summary>
		void Root_FormClosing (object sender, FormClosingEventArgs e)
		{
			CConsoleW.DeleteAllSubscriber ();

			_searcher.Stop ();
			SaveConfig (kSAVE_OLD_FILE_PATH, _source.ReadedCrashLog, _versions);
		}

		/// <summary>
		/// A full clear empties the source, then every folder searched so far is searched again
		/// from the start.
		/// </summary>
		void toolStripRefresh_Click (object sender, EventArgs e)
		{
			Clear (true);
			RunSearch (_currentDirs);
		}

		/// <summary>
		/// The dialog gives exactly one path. It is searched only if it exists and has not been
		/// searched before.
		/// </summary>
		void sercheInFolderToolStripMenuItem_Click (object sender, EventArgs e)
		{
			if (folderBrowser.ShowDialog () == DialogResult.OK)
			{
				string[] paths = { folderBrowser.SelectedPath };

				if (paths.Length >= 1)
				{
					if (Directory.Exists (paths [0]) || File.Exists (paths [0]))
					{
						var new_paths = GetNewPaths (_currentDirs, paths);

						_currentDirs.AddRange (new_paths);
						RunSearch (new_paths);
					}
				}
			}
		}

		void openFIleToolStripMenuItem_Click (object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Returns the entries of ipaths that are not already in exists, in order, using exact
		/// case-sensitive string equality. For example, exists [A] and ipaths [A, B, B] give [B,
		/// B]: repeats inside ipaths are not removed.
		/// </summary>
		static List<string> GetNewPaths (List<string> exists, string[] ipaths)
		{
			var result = new List<string> ();
			for (int i = 0; i < ipaths.Length; ++i)
			{
				if (exists.IndexOf (ipaths [i]) < 0)
				{
					result.Add (ipaths [i]);
				}
			}
			return result;
		}

		void menuStrip_ItemClicked (object sender, ToolStripItemClickedEventArgs e)
		{

		}

		/// <summary>
		/// Runs every 100 ms, the default WinForms timer interval, since the designer sets none. It
		/// reports batch progress, refreshes the search status while a search runs, and handles the
		/// end of a search once.
		/// </summary>
		void checkResponsTimer_Tick (object sender, EventArgs e)
		{
			if (_symbolicator != null)
			{
				// For example, a batch at Progress 40 shows "Batch Symbolicate: 40%". On
				// completion the text becomes the completion message and the controls locked by
				// LockInterface are released.
				toolStripStatus.Text = "Batch Symbolicate: " + _symbolicator.Progress + "%";
				if (_symbolicator.Complete)
				{
					_symbolicator = null;
					toolStripStatus.Text = "Batch Symbolicate Complete.";
					UnLockInterface ();
				}
			}

			if (_searcher.IsSearchInProgress)
			{
				UpdateStatus ();
			}

			// ResetRun clears the stopped flag, so this block runs once per finished search
			// instead of on every tick.
			if (_searcher.IsSearchStoped)
			{
				_searcher.ResetRun ();
				toolStripStop.Enabled = false;
				toolStripRefresh.Enabled = true;
				toolStripClear.Enabled = true;
				treeView.Enabled = true;

				// The final status drops the current folder and, when all four counts are zero,
				// adds "Nothing found!".
				if (_searcher.ApplicationCount == 0 &&
					_searcher.DSymCount == 0 &&
					_searcher.CrashLogsCount == 0 &&
					_searcher.DyLibCount == 0)
				{
					toolStripStatus.Text = "Found: " + kAPPLICATION_NODE_TITLE + " - " + _searcher.ApplicationCount.ToString () + "; " +
											   kDEBUG_SYMBOLS_NODE_TITLE + " - " + _searcher.DSymCount + "; " +
											   kCRASH_LOG_NODE_TITLE + ": - " + _searcher.CrashLogsCount + "; DyLibs: - " + _searcher.DyLibCount + ";     Nothing found!";
				}
				else
				{
					toolStripStatus.Text = "Found: " + kAPPLICATION_NODE_TITLE + " - " + _searcher.ApplicationCount.ToString () + "; " +
											   kDEBUG_SYMBOLS_NODE_TITLE + " - " + _searcher.DSymCount + "; " +
											   kCRASH_LOG_NODE_TITLE + ": - " + _searcher.CrashLogsCount + "; DyLibs: - " + _searcher.DyLibCount + ";";
				}
				// The searcher is flushed first, then the tree is rebuilt from the source. This
				// happens once per search, not on every tick.
				_searcher.Flush ();
				_treeView.Refresh ();
			}
		}

		/// <summary>
		/// Until a check has finished, a new check is started on any tick where none is already
		/// running. After that, the tick only shows or hides the new version button and sets the
		/// timer to the recheck interval the checker gives.
		/// </summary>
		void timerCheckNewVersion_Tick (object sender, EventArgs e)
		{
			if (!_versions.IsNewVersionAlreadyChecked)
			{
				if (!_versions.IsChecking)
				{
					_versions.Check ();
				}
			}
			else
			{
				toolStripNewVersion.Visible = _versions.IsNewVersionAvaliable;
				timerCheckNewVersion.Interval = _versions.RecheckNewVersionTime;
			}
		}

		/// <summary>
		/// The analyze-inlined button is off while refreshNode runs, then turned back on only when
		/// the node is a crash log. If refreshNode throws, the button stays off and the message is
		/// shown in a box.
		/// </summary>
		void treeView_AfterSelect (object sender, TreeViewEventArgs e)
		{
			try
			{
				toolStripAnalyzeInlined.Enabled = false;
				refreshNode (e.Node, isShowInlinedSubroutinesStripMenuItem.Checked);
				toolStripAnalyzeInlined.Enabled = (e.Node != null && e.Node.Tag is CMachOCrashLogW);
			}
			catch(Exception a_ex)
			{
				MessageBox.Show (a_ex.Message, "Error!!!");
			}
		}

		void treeView_MouseDown (object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// A right click selects the clicked node first. The context menu's Show In Explorer acts
		/// on SelectedNode, so it then targets the node under the mouse.
		/// </summary>
		void treeView_NodeMouseClick (object sender, TreeNodeMouseClickEventArgs e)
		{
			try
			{
				if (e.Button == MouseButtons.Right)
				{
					var node = e.Node;
					if (node != null && node.Tag != null)
					{
						treeView.SelectedNode = node;
						treeViewContextMenu.Show (treeView, new Point (e.X, e.Y));
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show (ex.Message);
			}
		}

		void treeView_MouseHover (object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Shows the file path of the node under the cursor in the second status label. The type
		/// checks run in order (crash log, then dSYM, then application), and the first match wins.
		/// </summary>
		void treeView_MouseMove (object sender, MouseEventArgs e)
		{
			var node = treeView.GetNodeAt ((treeView.PointToClient (Cursor.Position)));
			if (node != null && node.Tag != null)
			{
				var log = node.Tag as CMachOCrashLogW;
				var dsym = node.Tag as CMachODSymW;
				var app = node.Tag as CMachOApplicationW;
				if (log != null)
				{
					this.toolStripStatusSecond.Text = "Path: " + log.GetPath ();
					return;
				}
				if (dsym != null)
				{
					this.toolStripStatusSecond.Text = "Path: " + dsym.GetPath ();
					return;
				}
				if (app != null)
				{
					this.toolStripStatusSecond.Text = "Path: " + app.GetPath ();
				}
			}
		}

		/// <summary>
		/// Accepts any effect the drag source offers. DragDrop then acts only when that effect
		/// includes Copy, Move or Link.
		/// </summary>
		void treeView_DragEnter (object sender, DragEventArgs e)
		{
			e.Effect = e.AllowedEffect;
		}

		/// <summary>
		/// Form.DragDrop is wired here too, so a drop works anywhere on the window. Only the first
		/// dropped path is checked for existence, but all paths that were not searched before go to
		/// the searcher.
		/// </summary>
		void treeView_DragDrop (object sender, DragEventArgs e)
		{
			if ((e.Effect & (DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link)) != 0)
			{
				string[] paths = (string[])e.Data.GetData (DataFormats.FileDrop);

				if (paths != null && paths.Length >= 1)
				{
					if (Directory.Exists (paths [0]) || File.Exists (paths [0]))
					{
						var new_paths = GetNewPaths (_currentDirs, paths);

						_currentDirs.AddRange (new_paths);
						RunSearch (new_paths);
					}
				}
			}
		}

		/// <summary>
		/// Opens Explorer with the item selected. Forward slashes become backslashes, so
		/// "C:/logs/a.crash" becomes the argument /select,"C:\logs\a.crash".
		/// </summary>
		void showInExplorerToolStripMenuItem_Click (object sender, EventArgs e)
		{
			var node = treeView.SelectedNode;
			if (node != null && node.Tag != null)
			{				
				if (node.Tag is CMachOApplicationW)
				{
					var app = node.Tag as CMachOApplicationW;
					var args = string.Format ("/select,\"{0}\"", app.GetPath ().Replace ("/", "\\"));
					var pfi = new ProcessStartInfo ("Explorer.exe", args);
					Process.Start (pfi);
					return;
				}
				else if (node.Tag is CMachODSymW)
				{
					var dsym = node.Tag as CMachODSymW;
					var args = string.Format ("/select,\"{0}\"", dsym.GetPath ().Replace ("/", "\\"));
					var pfi = new ProcessStartInfo ("Explorer.exe", args);
					Process.Start (pfi);
					return;
				}
				else if (node.Tag is CMachOCrashLogW)
				{
					var log = node.Tag as CMachOCrashLogW;

					var args = string.Format ("/select,\"{0}\"", log.GetPath ().Replace ("/", "\\"));
					var pfi = new ProcessStartInfo ("Explorer.exe", args);
					Process.Start (pfi);
					return;
				}
				else if (node.Tag is CMachODyLibW)
				{
					var dylib = node.Tag as CMachODyLibW;
					var args = string.Format ("/select,\"{0}\"", dylib.GetPath ().Replace ("/", "\\"));
					var pfi = new ProcessStartInfo ("Explorer.exe", args);
					Process.Start (pfi);
					return;
				}
			}
		}

		void treeView_MouseUp (object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// Application.Exit raises FormClosing, where the search is already stopped and the config
		/// saved. The Stop call after Exit runs once Exit returns.
		/// </summary>
		void exitToolStripMenuItem_Click (object sender, EventArgs e)
		{
			Application.Exit ();
			_searcher.Stop ();
		}

		/// <summary>
		/// Colors matches of text in red, case-sensitive, but only inside the part of the box that
		/// is visible now. Text scrolled out of view is left as it is.
		/// </summary>
		static void MarkSearchString (RichTextBox txt, string text, Font fn)
		{
			// Mono's RichTextBox.Find throws for an empty string; an empty search marks nothing.
			if (string.IsNullOrEmpty (text))
				return;

			// Get the range of text to format.

			int startIndex = txt.GetCharIndexFromPosition (new Point (0, 0));
			// The character at the bottom-right corner of the client area sets the end of the
			// visible range that Find is allowed to search.
			int endIndex = txt.GetCharIndexFromPosition (new Point (txt.ClientSize.Width, txt.ClientSize.Height));
			int searchIndex = startIndex;

			do
			{
				searchIndex = txt.Find (text, searchIndex, endIndex, RichTextBoxFinds.MatchCase);
				if (searchIndex >= 0)
				{
					txt.Select (searchIndex, text.Length);
					txt.SelectionColor = Color.Red;
					txt.SelectionFont = fn;

					// Moves past the match. For example, "foo" found at 10 with endIndex 100
					// continues from 13; if the match ends past endIndex, -1 stops the loop.
					searchIndex = ((searchIndex + text.Length) <= endIndex) ? (searchIndex + text.Length) : -1;
				}
			}
			while (searchIndex > 0);  
		}

		/// <summary>
		/// Reloads the symbol list each time the tab is entered. Only the first UUID of the binary
		/// is used, filtered by the search box text, and the hits are then marked in the visible
		/// part.
		/// </summary>
		void tabAllSymbols_Enter (object sender, EventArgs e)
		{
			try
			{
				//update allSymbols
				if (tabs.SelectedTab == tabAllSymbols)
				{
					var node = treeView.SelectedNode;
					if (node != null && node.Tag != null)
					{
						if (node.Tag is CFATW)
						{
							var fats = node.Tag as CFATW;

							var uuids = fats.GetUUIDs ();

							// A binary with no UUIDs makes uuids[0] throw, and the catch shows the
							// message in a box.
							this.allSymbolsContainer.Text = fats.GetSymbols (uuids [0], textBoxSymbolSearch.Text);
							MarkSearchString (allSymbolsContainer, textBoxSymbolSearch.Text, _defaultFont);
						}
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show (ex.Message);
			}
		}

		void allSymbolsContainer_Scroll (object sender, EventArgs e)
		{

		}

		void allSymbolsContainer_ClientSizeChanged (object sender, EventArgs e)
		{

		}

		void allSymbolsContainer_MouseUp (object sender, MouseEventArgs e)
		{

		}

		void allSymbolsContainer_VisibleChanged (object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Does the same work as tabAllSymbols_Enter, but on every keystroke, so the list is
		/// fetched again each time the filter text changes.
		/// </summary>
		void textBoxSymbolSearch_TextChanged (object sender, EventArgs e)
		{
			try
			{
				//update allSymbols
				if (tabs.SelectedTab == tabAllSymbols)
				{
					var node = treeView.SelectedNode;
					if (node != null && node.Tag != null)
					{
						if (node.Tag is CFATW)
						{
							var fats = node.Tag as CFATW;

							var uuids = fats.GetUUIDs ();

							this.allSymbolsContainer.Text = fats.GetSymbols (uuids [0], textBoxSymbolSearch.Text);
							MarkSearchString (allSymbolsContainer, textBoxSymbolSearch.Text, _defaultFont);
						}
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show (ex.Message);
			}
		}

		void aboutToolStripMenuItem_Click (object sender, EventArgs e)
		{
			AboutBox about = new AboutBox ();
			about.ShowDialog ();
			about = null;
		}

		void toolStripStop_Click (object sender, EventArgs e)
		{
			_searcher.Stop ();
		}

		void tutorialToolStripMenuItem_Click (object sender, EventArgs e)
		{
			Tutorial tut = new Tutorial ();
			tut.ShowDialog ();
		}

		/// <summary>
		/// Rebuilds the Mach-O tree whenever the tab gets focus, so it always matches the node
		/// selected now.
		/// </summary>
		void tabMach_O_Enter (object sender, EventArgs e)
		{
			updateMachoTabForSelectedNode ();
		}

		/// <summary>
		/// Clears the tree view but keeps the source, sets the filter text, and rebuilds, so the
		/// tree shows only what the filter lets through.
		/// </summary>
		void textBoxTreeSearch_TextChanged (object sender, EventArgs e)
		{
			Clear (false);
			_treeView.DisplayFilter = textBoxTreeSearch.Text;
			_treeView.Refresh ();
		}

		/// <summary>
		/// Dumps the debug line info of the first UUID into the development console. This works
		/// only while that tab is selected and the node is a binary.
		/// </summary>
		void buttonDumpLines_Click (object sender, EventArgs e)
		{
			if (tabs.SelectedTab == tabDevelopmentConsole)
			{
				var node = this.treeView.SelectedNode;
				if (node.Tag is CFATW)
				{
					var fats = node.Tag as CFATW;

					var uuids = fats.GetUUIDs ();
				
					richTextDevelopment.Clear ();
					this.richTextDevelopment.Text = fats.DumpDebugLines (uuids [0]);
				}
			}
		}

		void optionsToolStripMenuItem_Click (object sender, EventArgs e)
		{
			
		}

		void demangleToolStripMenuItem_Click (object sender, EventArgs e)
		{
			_demangler.ShowDialog ();
		}

		void base64ToHex_Click (object sender, EventArgs e)
		{
			_base64ToHex.ShowDialog ();
		}

		/// <summary>
		/// Flips the inlined-analysis toggle, then symbolicates the selected node again so the new
		/// setting takes effect at once.
		/// </summary>
		void isShowInlinedSubroutinesStripMenuItem_Click (object sender, EventArgs e)
		{
			isShowInlinedSubroutinesStripMenuItem.Checked = !isShowInlinedSubroutinesStripMenuItem.Checked;
			refreshNode (treeView.SelectedNode, isShowInlinedSubroutinesStripMenuItem.Checked);
		}

		/// <summary>
		/// Puts the toolbar back to its idle state, empties the source and the tree, and forgets
		/// every searched path, so Re-Search then has nothing to search.
		/// </summary>
		void toolStripClear_Click (object sender, EventArgs e)
		{
			this.toolStripStop.Enabled = false;
			this.toolStripRefresh.Enabled = true;
			this.toolStripClear.Enabled = true;
			this.treeView.Enabled = true;
			Clear (true);
			_currentDirs.Clear ();
		}

		/// <summary>
		/// Places the log window just below the main form, aligned with its left edge.
		/// </summary>
		void logStripMenuItem_Click (object sender, EventArgs e)
		{
			_log.Location = new Point (Location.X, Location.Y + Size.Height);
			_log.Show ();
		}

		/// <summary>
		/// Symbolicates the selected node with inlined analysis on for this run only. The menu
		/// toggle stays as it was.
		/// </summary>
		void toolStripAnalyzeInlined_Click (object sender, EventArgs e)
		{
			refreshNode (treeView.SelectedNode, true);
		}

		/// <summary>
		/// Starts a batch run with an empty output path and the current inlined setting.
		/// LockInterface(false) also disables Stop, so the UI stays locked until the timer sees the
		/// run is Complete.
		/// </summary>
		void symbolicateAndSaveAllToolStripMenuItem_Click (object sender, EventArgs e)
		{
			_symbolicator = new BatchSymbolicator("", _source, isShowInlinedSubroutinesStripMenuItem.Checked, _log);
			_symbolicator.Run ();
			LockInterface (false);
		}

		/// <summary>
		/// Does the same as the batch item, but writes into the folder the user picks. Cancelling
		/// the dialog starts nothing.
		/// </summary>
		void batchSymbolicateToToolStripMenuItem_Click (object sender, EventArgs e)
		{
			if (folderBrowser.ShowDialog () == DialogResult.OK)
			{
				_symbolicator = new BatchSymbolicator(folderBrowser.SelectedPath, _source, isShowInlinedSubroutinesStripMenuItem.Checked, _log);
				_symbolicator.Run ();
				LockInterface (false);
			}
		}

		/// <summary>
		/// Opens the URL the checker reported, through the shell's default handler.
		/// </summary>
		void toolStripNewVersion_Click (object sender, EventArgs e)
		{
			Process.Start (_versions.NewVersionUrl);
		}

		/// <summary>
		/// With full false, only the displayed nodes are cleared and the found items stay. With
		/// true, the source is emptied as well.
		/// </summary>
		void Clear (bool full)
		{
			_treeView.Clear ();
			if (full)
			{
				_source.Clear ();
			}
		}

		/// <summary>
		/// Fills the Mach-O tree with one root per UUID of the selected binary. Under each root go
		/// header facts, dependencies, load commands, and segments with their sections. The tree is
		/// cleared first, so a non-binary node leaves it empty.
		/// </summary>
		void updateMachoTabForSelectedNode ()
		{
			try
			{
				this.treeViewMachoInfo.Nodes.Clear ();
				if (tabs.SelectedTab == tabMach_O)
				{
					var node = this.treeView.SelectedNode;
					if (node != null && node.Tag != null)
					{
						if (node.Tag is CFATW)
						{
							var fats = node.Tag as CFATW;
							var uuids = fats.GetUUIDs ();
							// Called while the tree is still empty. The nodes added below are
							// opened one at a time by machoNode.Expand at the end of each pass.
							this.treeViewMachoInfo.ExpandAll ();

							for (int i = 0; i < uuids.Count; ++i)
							{
								var machoNode = this.treeViewMachoInfo.Nodes.Add (uuids [i]);

								var macho = fats.GetMachO (uuids [i]);
								// The min OS and SDK lines appear only when the binary reports a
								// minimum version.
								if (macho.HasMinVersion ())
								{
									machoNode.Nodes.Add ("Min OS Version: " + macho.GetMinOSVersion ());
									machoNode.Nodes.Add ("Min SDK Version: " + macho.GetMinSDKVersion ());
								}
								machoNode.Nodes.Add ("SHA-256 by section \"__text\": " + macho.GetSHA256BySectionText ());
								machoNode.Nodes.Add ("File type: " + CMachOW.GetStrOfFileType (macho.FileType ()));
								machoNode.Nodes.Add ("CPU type: " + CMachOW.GetStrOfCPUType (macho.CPUType ()));
								machoNode.Nodes.Add ("CPU subtype: " + CMachOW.GetStrOfCPUSubType (macho.CPUType (), macho.CPUSubType ()));

								var required = macho.GetRequiredDyLibs ();
								var weak = macho.GetWeakDyLibs ();
								var commands = macho.GetLoadCommands ();

								// The count covers both groups, so 3 required and 1 weak give
								// "Dependencies [4]".
								var dependenciesNode = machoNode.Nodes.Add("Dependencies [" + (required.Count + weak.Count) + "]");

								var requiredNode = dependenciesNode.Nodes.Add ("Required [" + required.Count + "]");
								var weakNode = dependenciesNode.Nodes.Add ("Weak [" + weak.Count + "]");

								for (int j = 0; j < required.Count; ++j)
								{
									var dylib = required [j];
									// Versions are shown in hex. For example, a version of 65536
									// is shown as "Version: 0x10000".
									requiredNode.Nodes.Add (dylib.GetPath() + " [ Version: 0x" + Convert.ToString ((long)dylib.GetVersion (), 16) + " CompatibilityVersion: 0x" + Convert.ToString ((long)dylib.GetCompatibilityVersion (), 16) + "]");
								}
								for (int j = 0; j < weak.Count; ++j)
								{
									var dylib = weak [j];
									weakNode.Nodes.Add (dylib.GetPath() + " [ Version: 0x" + Convert.ToString ((long)dylib.GetVersion (), 16) + " CompatibilityVersion: 0x" + Convert.ToString ((long)dylib.GetCompatibilityVersion (), 16) + "]");
								}

								var commandsNode = machoNode.Nodes.Add("Load Commands [" + commands.Count + "]");
								for (int j = 0; j < commands.Count; ++j)
								{
									var c = commands [j];
									// Numbered from 0. For example, command 25 with size 16 gives
									// "0. Command: 0x19 Size: 16bytes".
									commandsNode.Nodes.Add (j + ". Command: 0x" + Convert.ToString ((long)c.Cmd, 16) + " Size: " + c.CmdSize + "bytes"); 
								}

								// Each segment node shows its VM address and VM size in hex, and
								// has its sections nested under it with their address and size.
								var segmentsNode = machoNode.Nodes.Add ("Segments [" + macho.GetSegmentCount() + "]");
								for (int j = 0; j < macho.GetSegmentCount (); ++j)
								{
									var segment = macho.GetSegmentAt (j);
									var segmentNode = segmentsNode.Nodes.Add (j + ".  " + segment.GetName () + "  [VM Address: 0x" + Convert.ToString ((long)segment.GetVMAddress (), 16) + " VM Size: 0x" + Convert.ToString ((long)segment.GetVMSize (), 16) + "]");

									for (int k = 0; k < segment.GetSectionCount (); ++k)
									{
										var section = segment.GetSectionAt (k);
										segmentNode.Nodes.Add (k + ".  " + section.GetName () + "  [Address: 0x" + Convert.ToString ((long)section.GetAddress (), 16) + " Size: 0x" + Convert.ToString ((long)section.GetSize (), 16) +"]");
									}
								}

								machoNode.Expand ();
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show (ex.Message);
			}
		}

		/// <summary>
		/// Sends the node to the right view by its Tag type. A binary shows the symbol or Mach-O
		/// tab, a crash log is read and symbolicated, and any other node hides the binary tabs.
		/// </summary>
		void refreshNode (TreeNode node, bool need_inlined_analize)
		{
			if (node != null && node.Tag != null)
			{
				if (node.Tag is CFATW)
				{
					// The tabs are shown first. The tab that is selected is then checked, so only
					// the one the user can see gets filled.
					ShowTabAllSymbols ();

					if (tabs.SelectedTab == tabAllSymbols)
					{
						var fats = node.Tag as CFATW;

						var uuids = fats.GetUUIDs ();

						this.allSymbolsContainer.Text = fats.GetSymbols (uuids [0], textBoxSymbolSearch.Text);
					}
					else if (tabs.SelectedTab == tabMach_O)
					{
						updateMachoTabForSelectedNode ();
					}
				}
				else if (node.Tag is CMachOCrashLogW)
				{
					HideTabAllSymbols ();


					// Switches to the crash log tab and hides the binary tabs before the slow work
					// starts.
					tabs.SelectedTab = tabCrashLog;
					var log = node.Tag as CMachOCrashLogW;

					// One chained assignment both shows the raw log and keeps it as the input for
					// symbolication. If symbols are missing, the raw text stays on screen.
					var file = richTextBoxCrashLog.Text = System.IO.FileEx.ReadAllText (log.GetPath ());
					if (file != null)
					{										
						// The debug symbols are matched by the crash log's UUID. Without a match,
						// nothing is symbolicated.
						var dSym = _source.GetDSYMByUUID (log.GetUUID ());

						if (dSym != null)
						{
							richTextBoxCrashLog.DeselectAll ();
							
							var stopwatch = Stopwatch.StartNew ();
							
							// Replaces the raw text with the symbolicated result;
							// need_inlined_analize decides whether inlined subroutines are
							// analyzed.
							richTextBoxCrashLog.Text = CCrashLog.Symbolicate (file, log, dSym, dSym.GetName(), _source, need_inlined_analize);

							stopwatch.Stop ();						

							// Logs the time in seconds. For example, 2500 ms is logged as "2.5s".
							_log.AddMessage (Log.EMESSAGE.EMESSAGE_INFO, "Total time of symbolicate: " + 
								(stopwatch.ElapsedMilliseconds/1000.0f).ToString() + "s");
							
							// The "Last Exception Backtrace:" header is preferred over "Crashed:"
							// when both are in the text, so the marker lands on the first frames
							// that matter.
							var txt = "Crashed:";
							if (richTextBoxCrashLog.Text.IndexOf ("Last Exception Backtrace:") >= 0)
							{
								txt = "Last Exception Backtrace:";
							}
							// Mono's Find gives the position without selecting it, so select it here.
							var found = richTextBoxCrashLog.Find (txt);
							if (found >= 0)
								richTextBoxCrashLog.Select (found, txt.Length);
							richTextBoxCrashLog.SelectionColor = Color.Red;
							richTextBoxCrashLog.SelectionFont = _boldFont;
							// Scrolls so the marked header is in view.
							richTextBoxCrashLog.ScrollToCaret ();

							toolStripStatus.Text = "Symbolicated";
						}
						else
						{
							// The log has no matching debug symbols, so the raw text stays as
							// loaded and only the status changes.
							richTextBoxCrashLog.DeselectAll ();
							toolStripStatus.Text = "Debug symbols not found!";
						}
					}
					else
					{
						MessageBox.Show ("Reading crash log failed!!!");
					}
				}
				else
				{
					HideTabAllSymbols ();
				}
			}
		}

		/// <summary>
		/// Returns the symbolicated text without touching the UI. It gives an empty string when the
		/// log is null or no debug symbols match its UUID.
		/// </summary>
		static string Symbolicate (CMachOCrashLogW log, ISource source, bool inlined_analize)
		{
			string result = "";

			if (log != null)
			{										
				var dSym = source.GetDSYMByUUID (log.GetUUID ());

				var file = System.IO.FileEx.ReadAllText (log.GetPath ());

				if (dSym != null)
				{
					result = CCrashLog.Symbolicate (file, log, dSym, dSym.GetName(), source, inlined_analize);
				}
			}

			return result;
		}

		/// <summary>
		/// Disables the menu, the tree and the search buttons while long work runs. canStop decides
		/// whether Stop can still be clicked.
		/// </summary>
		void LockInterface (bool canStop)
		{
			this.toolStripStop.Enabled = canStop;
			this.menuStrip.Enabled = false;

			this.toolStripRefresh.Enabled = false;
			this.toolStripClear.Enabled = false;
			this.treeView.Enabled = false;
		}

		/// <summary>
		/// Undoes LockInterface, and always leaves Stop disabled.
		/// </summary>
		void UnLockInterface ()
		{
			this.toolStripStop.Enabled = false;
			this.menuStrip.Enabled = true;

			this.toolStripRefresh.Enabled = true;
			this.toolStripClear.Enabled = true;
			this.treeView.Enabled = true;
		}

		void infoPathToolStripMenuItem_Click (object sender, EventArgs e)
		{
			
			
		}

		/// <summary>
		/// Collects every library the source holds and exports its symbols into the chosen folder.
		/// </summary>
		void librariesToolStripMenuItem_Click (object sender, EventArgs e)
		{
			if(folderBrowser.ShowDialog() == DialogResult.OK)
			{
				var libs = new List<CFATW>();

				for (int i = 0; i < _source.GetDYLIBCount (); ++i)
				{
					libs.Add (_source.GetDYLIBAt (i));
				}
				CFATW.Export (libs, folderBrowser.SelectedPath);
			}
		}

		/// <summary>
		/// Disposes the components container, which holds the image list, both timers, the context
		/// menu and the tooltip, before the base form disposes its controls.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Builds the controls, wires their events and sets the layout. SuspendLayout and
		/// ResumeLayout bracket the work, so layout is computed once at the end.
		/// </summary>
		void InitializeComponent ()
		{
			this.components = new System.ComponentModel.Container ();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (Root));
			this.statusStrip = new System.Windows.Forms.StatusStrip ();
			this.toolStripStatus = new System.Windows.Forms.ToolStripStatusLabel ();
			this.toolStripStatusSecond = new System.Windows.Forms.ToolStripStatusLabel ();
			this.menuStrip = new System.Windows.Forms.MenuStrip ();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.sercheInFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.isShowInlinedSubroutinesStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.logStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.demangleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.symbolicateAndSaveAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.batchSymbolicateToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.tutorialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.toolStrip = new System.Windows.Forms.ToolStrip ();
			this.toolStripRefresh = new System.Windows.Forms.ToolStripButton ();
			this.toolStripStop = new System.Windows.Forms.ToolStripButton ();
			this.toolStripClear = new System.Windows.Forms.ToolStripButton ();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator ();
			this.toolStripAnalyzeInlined = new System.Windows.Forms.ToolStripButton ();
			this.toolStripNewVersion = new System.Windows.Forms.ToolStripButton ();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer ();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel ();
			this.treeView = new System.Windows.Forms.TreeView ();
			this.images = new System.Windows.Forms.ImageList (this.components);
			this.textBoxTreeSearch = new System.Windows.Forms.TextBox ();
			this.tabs = new System.Windows.Forms.TabControl ();
			this.tabCrashLog = new System.Windows.Forms.TabPage ();
			this.richTextBoxCrashLog = new System.Windows.Forms.RichTextBox ();
			this.tabMach_O = new System.Windows.Forms.TabPage ();
			this.groupBoxInfo = new System.Windows.Forms.GroupBox ();
			this.treeViewMachoInfo = new System.Windows.Forms.TreeView ();
			this.tabAllSymbols = new System.Windows.Forms.TabPage ();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel ();
			this.textBoxSymbolSearch = new System.Windows.Forms.TextBox ();
			this.allSymbolsContainer = new System.Windows.Forms.RichTextBox ();
			this.tabDevelopmentConsole = new System.Windows.Forms.TabPage ();
			this.buttonDumpLines = new System.Windows.Forms.Button ();
			this.richTextDevelopment = new System.Windows.Forms.RichTextBox ();
			this.checkResponsTimer = new System.Windows.Forms.Timer (this.components);
			this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog ();
			this.treeViewContextMenu = new System.Windows.Forms.ContextMenuStrip (this.components);
			this.showInExplorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.toolTipCommon = new System.Windows.Forms.ToolTip (this.components);
			this.timerCheckNewVersion = new System.Windows.Forms.Timer (this.components);
			this.base64ToHex = new System.Windows.Forms.ToolStripMenuItem ();
			this.librariesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
			this.statusStrip.SuspendLayout ();
			this.menuStrip.SuspendLayout ();
			this.toolStrip.SuspendLayout ();
			this.splitContainer1.Panel1.SuspendLayout ();
			this.splitContainer1.Panel2.SuspendLayout ();
			this.splitContainer1.SuspendLayout ();
			this.tableLayoutPanel2.SuspendLayout ();
			this.tabs.SuspendLayout ();
			this.tabCrashLog.SuspendLayout ();
			this.tabMach_O.SuspendLayout ();
			this.groupBoxInfo.SuspendLayout ();
			this.tabAllSymbols.SuspendLayout ();
			this.tableLayoutPanel1.SuspendLayout ();
			this.tabDevelopmentConsole.SuspendLayout ();
			this.treeViewContextMenu.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange (new System.Windows.Forms.ToolStripItem[] {
				this.toolStripStatus,
				this.toolStripStatusSecond});
			this.statusStrip.Location = new System.Drawing.Point (0, 472);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new System.Drawing.Size (1121, 22);
			this.statusStrip.SizingGrip = false;
			this.statusStrip.TabIndex = 0;
			this.statusStrip.Text = "statusStrip";
			// 
			// toolStripStatus
			// 
			this.toolStripStatus.Name = "toolStripStatus";
			this.toolStripStatus.Overflow = System.Windows.Forms.ToolStripItemOverflow.Always;
			this.toolStripStatus.Size = new System.Drawing.Size (42, 17);
			this.toolStripStatus.Text = "Status:";
			this.toolStripStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// toolStripStatusSecond
			// 
			this.toolStripStatusSecond.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripStatusSecond.Name = "toolStripStatusSecond";
			this.toolStripStatusSecond.Size = new System.Drawing.Size (31, 17);
			this.toolStripStatusSecond.Text = "Info:";
			// 
			// menuStrip
			// 
			this.menuStrip.Items.AddRange (new System.Windows.Forms.ToolStripItem[] {
				this.fileToolStripMenuItem,
				this.toolsToolStripMenuItem,
				this.helpToolStripMenuItem});
			this.menuStrip.Location = new System.Drawing.Point (0, 0);
			this.menuStrip.Name = "menuStrip";
			this.menuStrip.Size = new System.Drawing.Size (1121, 24);
			this.menuStrip.TabIndex = 1;
			this.menuStrip.Text = "menuStrip";
			this.menuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler (this.menuStrip_ItemClicked);
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange (new System.Windows.Forms.ToolStripItem[] {
				this.sercheInFolderToolStripMenuItem,
				this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size (35, 20);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// sercheInFolderToolStripMenuItem
			// 
			this.sercheInFolderToolStripMenuItem.Name = "sercheInFolderToolStripMenuItem";
			this.sercheInFolderToolStripMenuItem.Size = new System.Drawing.Size (152, 22);
			this.sercheInFolderToolStripMenuItem.Text = "Search in folder";
			this.sercheInFolderToolStripMenuItem.Click += new System.EventHandler (this.sercheInFolderToolStripMenuItem_Click);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size (152, 22);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new System.EventHandler (this.exitToolStripMenuItem_Click);
			// 
			// toolsToolStripMenuItem
			// 
			this.toolsToolStripMenuItem.DropDownItems.AddRange (new System.Windows.Forms.ToolStripItem[] {
				this.isShowInlinedSubroutinesStripMenuItem,
				this.logStripMenuItem,
				this.demangleToolStripMenuItem,
				this.base64ToHex,
				this.symbolicateAndSaveAllToolStripMenuItem,
				this.batchSymbolicateToToolStripMenuItem,
				this.librariesToolStripMenuItem});
			this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			this.toolsToolStripMenuItem.Size = new System.Drawing.Size (44, 20);
			this.toolsToolStripMenuItem.Text = "Tools";
			// 
			// isShowInlinedSubroutinesStripMenuItem
			// 
			this.isShowInlinedSubroutinesStripMenuItem.Name = "isShowInlinedSubroutinesStripMenuItem";
			this.isShowInlinedSubroutinesStripMenuItem.Size = new System.Drawing.Size (285, 22);
			this.isShowInlinedSubroutinesStripMenuItem.Text = "Analyze inlined subroutines (Enable/Disable)";
			this.isShowInlinedSubroutinesStripMenuItem.Click += new System.EventHandler (this.isShowInlinedSubroutinesStripMenuItem_Click);
			// 
			// logStripMenuItem
			// 
			this.logStripMenuItem.Name = "logStripMenuItem";
			this.logStripMenuItem.Size = new System.Drawing.Size (285, 22);
			this.logStripMenuItem.Text = "Log";
			this.logStripMenuItem.Click += new System.EventHandler (this.logStripMenuItem_Click);
			// 
			// demangleToolStripMenuItem
			// 
			this.demangleToolStripMenuItem.Name = "demangleToolStripMenuItem";
			this.demangleToolStripMenuItem.Size = new System.Drawing.Size (285, 22);
			this.demangleToolStripMenuItem.Text = "Demangler";
			this.demangleToolStripMenuItem.Click += new System.EventHandler (this.demangleToolStripMenuItem_Click);
			// 
			// symbolicateAndSaveAllToolStripMenuItem
			// 
			this.symbolicateAndSaveAllToolStripMenuItem.Name = "symbolicateAndSaveAllToolStripMenuItem";
			this.symbolicateAndSaveAllToolStripMenuItem.Size = new System.Drawing.Size (285, 22);
			this.symbolicateAndSaveAllToolStripMenuItem.Text = "Batch Symbolicate";
			this.symbolicateAndSaveAllToolStripMenuItem.Click += new System.EventHandler (this.symbolicateAndSaveAllToolStripMenuItem_Click);
			// 
			// batchSymbolicateToToolStripMenuItem
			// 
			this.batchSymbolicateToToolStripMenuItem.Name = "batchSymbolicateToToolStripMenuItem";
			this.batchSymbolicateToToolStripMenuItem.Size = new System.Drawing.Size (285, 22);
			this.batchSymbolicateToToolStripMenuItem.Text = "Batch Symbolicate To";
			this.batchSymbolicateToToolStripMenuItem.Click += new System.EventHandler (this.batchSymbolicateToToolStripMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange (new System.Windows.Forms.ToolStripItem[] {
				this.aboutToolStripMenuItem,
				this.tutorialToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size (40, 20);
			this.helpToolStripMenuItem.Text = "Help";
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size (110, 22);
			this.aboutToolStripMenuItem.Text = "About";
			this.aboutToolStripMenuItem.Click += new System.EventHandler (this.aboutToolStripMenuItem_Click);
			// 
			// tutorialToolStripMenuItem
			// 
			this.tutorialToolStripMenuItem.Name = "tutorialToolStripMenuItem";
			this.tutorialToolStripMenuItem.Size = new System.Drawing.Size (110, 22);
			this.tutorialToolStripMenuItem.Text = "Tutorial";
			this.tutorialToolStripMenuItem.Click += new System.EventHandler (this.tutorialToolStripMenuItem_Click);
			// 
			// toolStrip
			// 
			this.toolStrip.Items.AddRange (new System.Windows.Forms.ToolStripItem[] {
				this.toolStripRefresh,
				this.toolStripStop,
				this.toolStripClear,
				this.toolStripSeparator1,
				this.toolStripAnalyzeInlined,
				this.toolStripNewVersion});
			this.toolStrip.Location = new System.Drawing.Point (0, 24);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Size = new System.Drawing.Size (1121, 25);
			this.toolStrip.TabIndex = 2;
			this.toolStrip.Text = "toolStrip";
			// 
			// toolStripRefresh
			// 
			this.toolStripRefresh.Image = ((System.Drawing.Image)(resources.GetObject ("toolStripRefresh.Image")));
			this.toolStripRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripRefresh.Name = "toolStripRefresh";
			this.toolStripRefresh.Size = new System.Drawing.Size (77, 22);
			this.toolStripRefresh.Text = "Re-Search";
			this.toolStripRefresh.Click += new System.EventHandler (this.toolStripRefresh_Click);
			// 
			// toolStripStop
			// 
			this.toolStripStop.Enabled = false;
			this.toolStripStop.Image = ((System.Drawing.Image)(resources.GetObject ("toolStripStop.Image")));
			this.toolStripStop.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripStop.Name = "toolStripStop";
			this.toolStripStop.Size = new System.Drawing.Size (49, 22);
			this.toolStripStop.Text = "Stop";
			this.toolStripStop.Click += new System.EventHandler (this.toolStripStop_Click);
			// 
			// toolStripClear
			// 
			this.toolStripClear.Image = ((System.Drawing.Image)(resources.GetObject ("toolStripClear.Image")));
			this.toolStripClear.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripClear.Name = "toolStripClear";
			this.toolStripClear.Size = new System.Drawing.Size (52, 22);
			this.toolStripClear.Text = "Clear";
			this.toolStripClear.Click += new System.EventHandler (this.toolStripClear_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size (6, 25);
			// 
			// toolStripAnalyzeInlined
			// 
			this.toolStripAnalyzeInlined.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripAnalyzeInlined.Image = ((System.Drawing.Image)(resources.GetObject ("toolStripAnalyzeInlined.Image")));
			this.toolStripAnalyzeInlined.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripAnalyzeInlined.Name = "toolStripAnalyzeInlined";
			this.toolStripAnalyzeInlined.Size = new System.Drawing.Size (23, 22);
			this.toolStripAnalyzeInlined.ToolTipText = "Analyze inlined subroutines (4-30s).";
			this.toolStripAnalyzeInlined.Click += new System.EventHandler (this.toolStripAnalyzeInlined_Click);
			// 
			// toolStripNewVersion
			// 
			this.toolStripNewVersion.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripNewVersion.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripNewVersion.ForeColor = System.Drawing.Color.Red;
			this.toolStripNewVersion.Image = ((System.Drawing.Image)(resources.GetObject ("toolStripNewVersion.Image")));
			this.toolStripNewVersion.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripNewVersion.Name = "toolStripNewVersion";
			this.toolStripNewVersion.Size = new System.Drawing.Size (128, 22);
			this.toolStripNewVersion.Text = "New Version Avaliable...";
			this.toolStripNewVersion.Visible = false;
			this.toolStripNewVersion.Click += new System.EventHandler (this.toolStripNewVersion_Click);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point (0, 49);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add (this.tableLayoutPanel2);
			this.splitContainer1.Panel2.Controls.Add (this.tabs);
			this.splitContainer1.Size = new System.Drawing.Size (1121, 423);
			this.splitContainer1.SplitterDistance = 373;
			this.splitContainer1.TabIndex = 3;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 1;
			this.tableLayoutPanel2.ColumnStyles.Add (new System.Windows.Forms.ColumnStyle (System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add (this.treeView, 0, 1);
			this.tableLayoutPanel2.Controls.Add (this.textBoxTreeSearch, 0, 0);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point (0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 2;
			this.tableLayoutPanel2.RowStyles.Add (new System.Windows.Forms.RowStyle ());
			this.tableLayoutPanel2.RowStyles.Add (new System.Windows.Forms.RowStyle (System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size (373, 423);
			this.tableLayoutPanel2.TabIndex = 1;
			// 
			// treeView
			// 
			this.treeView.AllowDrop = true;
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.Indent = 19;
			this.treeView.ItemHeight = 20;
			this.treeView.Location = new System.Drawing.Point (3, 29);
			this.treeView.Name = "treeView";
			this.treeView.Size = new System.Drawing.Size (367, 391);
			this.treeView.StateImageList = this.images;
			this.treeView.TabIndex = 0;
			this.treeView.MouseUp += new System.Windows.Forms.MouseEventHandler (this.treeView_MouseUp);
			this.treeView.DragDrop += new System.Windows.Forms.DragEventHandler (this.treeView_DragDrop);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler (this.treeView_AfterSelect);
			this.treeView.MouseMove += new System.Windows.Forms.MouseEventHandler (this.treeView_MouseMove);
			this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler (this.treeView_MouseDown);
			this.treeView.DragEnter += new System.Windows.Forms.DragEventHandler (this.treeView_DragEnter);
			this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler (this.treeView_NodeMouseClick);
			this.treeView.MouseHover += new System.EventHandler (this.treeView_MouseHover);
			// 
			// images
			// 
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject ("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			// Binds each icon index to a key name, so nodes can pick an icon by the name constants
			// above instead of by index.
			this.images.Images.SetKeyName (0, kCRASH_LOG_ICON_NAME);
			this.images.Images.SetKeyName (1, kAPPLICATION_ICON_NAME);
			this.images.Images.SetKeyName (2, kDSYM_ICON_NAME);
			this.images.Images.SetKeyName (3, "arrow-circle-double-135.png");
			this.images.Images.SetKeyName (4, kCRASH_LOG_ICON_WITHOUT_DSYM_NAME);
			this.images.Images.SetKeyName (5, kDYLIB_ICON_NAME);
			this.images.Images.SetKeyName (6, "analyze.png");
			// 
			// textBoxTreeSearch
			// 
			this.textBoxTreeSearch.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxTreeSearch.Location = new System.Drawing.Point (3, 3);
			this.textBoxTreeSearch.Name = "textBoxTreeSearch";
			this.textBoxTreeSearch.Size = new System.Drawing.Size (367, 20);
			this.textBoxTreeSearch.TabIndex = 1;
			this.textBoxTreeSearch.TextChanged += new System.EventHandler (this.textBoxTreeSearch_TextChanged);
			// 
			// tabs
			// 
			this.tabs.Controls.Add (this.tabCrashLog);
			this.tabs.Controls.Add (this.tabMach_O);
			this.tabs.Controls.Add (this.tabAllSymbols);
			this.tabs.Controls.Add (this.tabDevelopmentConsole);
			this.tabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabs.Location = new System.Drawing.Point (0, 0);
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndex = 0;
			this.tabs.Size = new System.Drawing.Size (744, 423);
			this.tabs.TabIndex = 0;
			// 
			// tabCrashLog
			// 
			this.tabCrashLog.Controls.Add (this.richTextBoxCrashLog);
			this.tabCrashLog.Location = new System.Drawing.Point (4, 22);
			this.tabCrashLog.Name = "tabCrashLog";
			this.tabCrashLog.Padding = new System.Windows.Forms.Padding (3);
			this.tabCrashLog.Size = new System.Drawing.Size (736, 397);
			this.tabCrashLog.TabIndex = 0;
			this.tabCrashLog.Text = "CrashLog";
			this.tabCrashLog.UseVisualStyleBackColor = true;
			// 
			// richTextBoxCrashLog
			// 
			this.richTextBoxCrashLog.AcceptsTab = true;
			this.richTextBoxCrashLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBoxCrashLog.Location = new System.Drawing.Point (3, 3);
			this.richTextBoxCrashLog.Name = "richTextBoxCrashLog";
			this.richTextBoxCrashLog.ReadOnly = true;
			this.richTextBoxCrashLog.Size = new System.Drawing.Size (730, 391);
			this.richTextBoxCrashLog.TabIndex = 0;
			this.richTextBoxCrashLog.Text = "";
			this.richTextBoxCrashLog.WordWrap = false;
			// 
			// tabMach_O
			// 
			this.tabMach_O.Controls.Add (this.groupBoxInfo);
			this.tabMach_O.Location = new System.Drawing.Point (4, 22);
			this.tabMach_O.Name = "tabMach_O";
			this.tabMach_O.Padding = new System.Windows.Forms.Padding (3);
			this.tabMach_O.Size = new System.Drawing.Size (736, 397);
			this.tabMach_O.TabIndex = 1;
			this.tabMach_O.Text = "Mach-O";
			this.tabMach_O.UseVisualStyleBackColor = true;
			this.tabMach_O.Enter += new System.EventHandler (this.tabMach_O_Enter);
			// 
			// groupBoxInfo
			// 
			this.groupBoxInfo.Controls.Add (this.treeViewMachoInfo);
			this.groupBoxInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxInfo.Location = new System.Drawing.Point (3, 3);
			this.groupBoxInfo.Name = "groupBoxInfo";
			this.groupBoxInfo.Size = new System.Drawing.Size (730, 391);
			this.groupBoxInfo.TabIndex = 0;
			this.groupBoxInfo.TabStop = false;
			this.groupBoxInfo.Text = "Info";
			// 
			// treeViewMachoInfo
			// 
			this.treeViewMachoInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewMachoInfo.Location = new System.Drawing.Point (3, 16);
			this.treeViewMachoInfo.Name = "treeViewMachoInfo";
			this.treeViewMachoInfo.Size = new System.Drawing.Size (724, 372);
			this.treeViewMachoInfo.TabIndex = 0;
			// 
			// tabAllSymbols
			// 
			this.tabAllSymbols.Controls.Add (this.tableLayoutPanel1);
			this.tabAllSymbols.Location = new System.Drawing.Point (4, 22);
			this.tabAllSymbols.Name = "tabAllSymbols";
			this.tabAllSymbols.Padding = new System.Windows.Forms.Padding (3);
			this.tabAllSymbols.Size = new System.Drawing.Size (736, 397);
			this.tabAllSymbols.TabIndex = 2;
			this.tabAllSymbols.Text = "AllSymbols (lengthy operation)";
			this.tabAllSymbols.UseVisualStyleBackColor = true;
			this.tabAllSymbols.Enter += new System.EventHandler (this.tabAllSymbols_Enter);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add (new System.Windows.Forms.ColumnStyle (System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add (this.textBoxSymbolSearch, 0, 0);
			this.tableLayoutPanel1.Controls.Add (this.allSymbolsContainer, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point (3, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add (new System.Windows.Forms.RowStyle ());
			this.tableLayoutPanel1.RowStyles.Add (new System.Windows.Forms.RowStyle ());
			this.tableLayoutPanel1.Size = new System.Drawing.Size (730, 391);
			this.tableLayoutPanel1.TabIndex = 1;
			// 
			// textBoxSymbolSearch
			// 
			this.textBoxSymbolSearch.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxSymbolSearch.Location = new System.Drawing.Point (3, 3);
			this.textBoxSymbolSearch.Name = "textBoxSymbolSearch";
			this.textBoxSymbolSearch.Size = new System.Drawing.Size (724, 20);
			this.textBoxSymbolSearch.TabIndex = 0;
			this.textBoxSymbolSearch.TextChanged += new System.EventHandler (this.textBoxSymbolSearch_TextChanged);
			// 
			// allSymbolsContainer
			// 
			this.allSymbolsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.allSymbolsContainer.Location = new System.Drawing.Point (3, 29);
			this.allSymbolsContainer.Name = "allSymbolsContainer";
			this.allSymbolsContainer.ReadOnly = true;
			this.allSymbolsContainer.Size = new System.Drawing.Size (724, 525);
			this.allSymbolsContainer.TabIndex = 1;
			this.allSymbolsContainer.Text = "";
			this.allSymbolsContainer.WordWrap = false;
			this.allSymbolsContainer.VScroll += new System.EventHandler (this.allSymbolsContainer_Scroll);
			this.allSymbolsContainer.MouseUp += new System.Windows.Forms.MouseEventHandler (this.allSymbolsContainer_MouseUp);
			this.allSymbolsContainer.HScroll += new System.EventHandler (this.allSymbolsContainer_Scroll);
			this.allSymbolsContainer.ClientSizeChanged += new System.EventHandler (this.allSymbolsContainer_ClientSizeChanged);
			this.allSymbolsContainer.VisibleChanged += new System.EventHandler (this.allSymbolsContainer_VisibleChanged);
			// 
			// tabDevelopmentConsole
			// 
			this.tabDevelopmentConsole.Controls.Add (this.buttonDumpLines);
			this.tabDevelopmentConsole.Controls.Add (this.richTextDevelopment);
			this.tabDevelopmentConsole.Location = new System.Drawing.Point (4, 22);
			this.tabDevelopmentConsole.Name = "tabDevelopmentConsole";
			this.tabDevelopmentConsole.Padding = new System.Windows.Forms.Padding (3);
			this.tabDevelopmentConsole.Size = new System.Drawing.Size (736, 397);
			this.tabDevelopmentConsole.TabIndex = 3;
			this.tabDevelopmentConsole.Text = "DevelopmentConsole";
			this.tabDevelopmentConsole.UseVisualStyleBackColor = true;
			// 
			// buttonDumpLines
			// 
			this.buttonDumpLines.Dock = System.Windows.Forms.DockStyle.Top;
			this.buttonDumpLines.Location = new System.Drawing.Point (3, 3);
			this.buttonDumpLines.Name = "buttonDumpLines";
			this.buttonDumpLines.Size = new System.Drawing.Size (730, 23);
			this.buttonDumpLines.TabIndex = 1;
			this.buttonDumpLines.Text = "DumpLines";
			this.buttonDumpLines.UseVisualStyleBackColor = true;
			this.buttonDumpLines.Click += new System.EventHandler (this.buttonDumpLines_Click);
			// 
			// richTextDevelopment
			// 
			this.richTextDevelopment.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.richTextDevelopment.Location = new System.Drawing.Point (3, -132);
			this.richTextDevelopment.Name = "richTextDevelopment";
			this.richTextDevelopment.Size = new System.Drawing.Size (730, 526);
			this.richTextDevelopment.TabIndex = 0;
			this.richTextDevelopment.Text = "";
			// 
			// checkResponsTimer
			// 
			this.checkResponsTimer.Enabled = true;
			this.checkResponsTimer.Tick += new System.EventHandler (this.checkResponsTimer_Tick);
			// 
			// treeViewContextMenu
			// 
			this.treeViewContextMenu.Items.AddRange (new System.Windows.Forms.ToolStripItem[] {
				this.showInExplorerToolStripMenuItem});
			this.treeViewContextMenu.Name = "treeViewContextMenu";
			this.treeViewContextMenu.Size = new System.Drawing.Size (157, 26);
			// 
			// showInExplorerToolStripMenuItem
			// 
			this.showInExplorerToolStripMenuItem.Name = "showInExplorerToolStripMenuItem";
			this.showInExplorerToolStripMenuItem.Size = new System.Drawing.Size (156, 22);
			this.showInExplorerToolStripMenuItem.Text = "Show In Explorer";
			this.showInExplorerToolStripMenuItem.Click += new System.EventHandler (this.showInExplorerToolStripMenuItem_Click);
			// 
			// timerCheckNewVersion
			// 
			this.timerCheckNewVersion.Enabled = true;
			// This starting interval is also passed to NewVersionChecker. After the first
			// completed check, timerCheckNewVersion_Tick replaces it with RecheckNewVersionTime.
			this.timerCheckNewVersion.Interval = 5000;
			this.timerCheckNewVersion.Tick += new System.EventHandler (this.timerCheckNewVersion_Tick);
			// 
			// base64ToHex
			// 
			this.base64ToHex.Name = "base64ToHex";
			this.base64ToHex.Size = new System.Drawing.Size (285, 22);
			this.base64ToHex.Text = "Base64 to Hex";
			this.base64ToHex.Click += new System.EventHandler (this.base64ToHex_Click);
			// 
			// librariesToolStripMenuItem
			// 
			this.librariesToolStripMenuItem.Name = "librariesToolStripMenuItem";
			this.librariesToolStripMenuItem.Size = new System.Drawing.Size (285, 22);
			this.librariesToolStripMenuItem.Text = "Export Libraries Symbols...";
			this.librariesToolStripMenuItem.Click += new System.EventHandler (this.librariesToolStripMenuItem_Click);
			// 
			// Root
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size (1121, 494);
			this.Controls.Add (this.splitContainer1);
			this.Controls.Add (this.toolStrip);
			this.Controls.Add (this.statusStrip);
			this.Controls.Add (this.menuStrip);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
			this.Location = new System.Drawing.Point (100, 30);
			this.MainMenuStrip = this.menuStrip;
			this.Name = "Root";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = kTITLE;
			this.Load += new System.EventHandler (this.Root_Load);
			this.DragDrop += new System.Windows.Forms.DragEventHandler (this.treeView_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler (this.treeView_DragEnter);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler (this.Root_FormClosing);
			this.statusStrip.ResumeLayout (false);
			this.statusStrip.PerformLayout ();
			this.menuStrip.ResumeLayout (false);
			this.menuStrip.PerformLayout ();
			this.toolStrip.ResumeLayout (false);
			this.toolStrip.PerformLayout ();
			this.splitContainer1.Panel1.ResumeLayout (false);
			this.splitContainer1.Panel2.ResumeLayout (false);
			this.splitContainer1.ResumeLayout (false);
			this.tableLayoutPanel2.ResumeLayout (false);
			this.tableLayoutPanel2.PerformLayout ();
			this.tabs.ResumeLayout (false);
			this.tabCrashLog.ResumeLayout (false);
			this.tabMach_O.ResumeLayout (false);
			this.groupBoxInfo.ResumeLayout (false);
			this.tabAllSymbols.ResumeLayout (false);
			this.tableLayoutPanel1.ResumeLayout (false);
			this.tableLayoutPanel1.PerformLayout ();
			this.tabDevelopmentConsole.ResumeLayout (false);
			this.treeViewContextMenu.ResumeLayout (false);
			this.ResumeLayout (false);
			this.PerformLayout ();
		}

		/// <summary>
		/// Holds the components that Dispose releases.
		/// </summary>
		System.ComponentModel.IContainer components;
		System.Windows.Forms.StatusStrip statusStrip;
		System.Windows.Forms.MenuStrip menuStrip;
		System.Windows.Forms.ToolStrip toolStrip;
		System.Windows.Forms.ToolStripStatusLabel toolStripStatus;
		System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		System.Windows.Forms.ToolStripMenuItem sercheInFolderToolStripMenuItem;
		System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		System.Windows.Forms.ToolStripButton toolStripRefresh;
		System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		System.Windows.Forms.SplitContainer splitContainer1;
		System.Windows.Forms.TreeView treeView;
		System.Windows.Forms.TabControl tabs;
		System.Windows.Forms.TabPage tabCrashLog;
		System.Windows.Forms.TabPage tabMach_O;
		System.Windows.Forms.ImageList images;
		System.Windows.Forms.Timer checkResponsTimer;
		System.Windows.Forms.FolderBrowserDialog folderBrowser;
		System.Windows.Forms.RichTextBox richTextBoxCrashLog;
		System.Windows.Forms.ContextMenuStrip treeViewContextMenu;
		System.Windows.Forms.ToolStripMenuItem showInExplorerToolStripMenuItem;
		System.Windows.Forms.GroupBox groupBoxInfo;
		System.Windows.Forms.TabPage tabAllSymbols;
		System.Windows.Forms.TextBox textBoxSymbolSearch;
		System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		System.Windows.Forms.ToolStripButton toolStripStop;
		System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		System.Windows.Forms.RichTextBox allSymbolsContainer;
		System.Windows.Forms.ToolStripMenuItem tutorialToolStripMenuItem;
		System.Windows.Forms.ToolStripButton toolStripClear;
		System.Windows.Forms.TreeView treeViewMachoInfo;
		System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		System.Windows.Forms.TextBox textBoxTreeSearch;
		System.Windows.Forms.TabPage tabDevelopmentConsole;
		System.Windows.Forms.RichTextBox richTextDevelopment;
		System.Windows.Forms.Button buttonDumpLines;
		System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
		System.Windows.Forms.ToolStripMenuItem demangleToolStripMenuItem;
		System.Windows.Forms.ToolStripMenuItem isShowInlinedSubroutinesStripMenuItem;
		System.Windows.Forms.ToolStripMenuItem logStripMenuItem;
		System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		System.Windows.Forms.ToolStripButton toolStripAnalyzeInlined;
		System.Windows.Forms.ToolStripMenuItem symbolicateAndSaveAllToolStripMenuItem;
		System.Windows.Forms.ToolStripMenuItem batchSymbolicateToToolStripMenuItem;
		System.Windows.Forms.ToolTip toolTipCommon;
		System.Windows.Forms.ToolStripStatusLabel toolStripStatusSecond;
		System.Windows.Forms.ToolStripButton toolStripNewVersion;
		System.Windows.Forms.Timer timerCheckNewVersion;
		System.Windows.Forms.ToolStripMenuItem base64ToHex;
		System.Windows.Forms.ToolStripMenuItem librariesToolStripMenuItem;
	}
}
