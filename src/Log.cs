/*
 * Window that lists timestamped messages, each marked Info or Warning, newest scrolled into view.
 * AddMessage can be called from any thread: off the UI thread it re-posts itself through
 * BeginInvoke, which needs the window handle created in the constructor. Messages from the MachO
 * library come in through OnConsoleMessage and are all shown as warnings. When the user closes the
 * window it is only hidden, so its messages stay and it can be shown again.
 */
using System;
using System.Windows.Forms;
using MachO;

namespace CrashLogsSymbolicateUtility_iOS
{
	/// <summary>
	/// Window listing messages with their time and kind. Messages may come from any thread, and
	/// the MachO library's messages arrive through CConsoleW. Closing only hides it.
	/// </summary>
	public class Log : Form, IConsoleSubscriberW
	{
		public enum EMESSAGE
		{
			EMESSAGE_INFO,
			EMESSAGE_WARNING
		}

		public Log ()
		{
			InitializeComponent ();
			// The handle must exist before other threads post messages through it.
			CreateHandle ();
		}

		public void AddMessage (EMESSAGE kind, string text)
		{
			if (InvokeRequired)
			{
				// BeginInvoke queues the call on the UI thread and returns at once, so a worker
				// thread never waits for the list to update.
				BeginInvoke (new Action<EMESSAGE, string> (AddMessage), kind, text);
				return;
			}
			// The first column holds the 24-hour time the message reached the UI thread, which can
			// be slightly later than when it was posted.
			var item = listViewMessages.Items.Add (DateTime.Now.ToString ("HH:mm:ss"));
			item.SubItems.Add (kind == EMESSAGE.EMESSAGE_INFO ? "Info" : "Warning");
			item.SubItems.Add (text);
			// Scrolls the list so the newest message is visible.
			item.EnsureVisible ();
		}

		public void OnConsoleMessage (string message)
		{
			// Console messages carry no kind, so each one is recorded as a warning.
			AddMessage (EMESSAGE.EMESSAGE_WARNING, message);
		}

		void Log_FormClosing (object sender, FormClosingEventArgs e)
		{
			// Only a close by the user is cancelled; an application exit or the owner closing
			// still closes the window for real.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide ();
			}
		}

		void InitializeComponent ()
		{
			this.listViewMessages = new System.Windows.Forms.ListView ();
			this.columnTime = new System.Windows.Forms.ColumnHeader ();
			this.columnKind = new System.Windows.Forms.ColumnHeader ();
			this.columnText = new System.Windows.Forms.ColumnHeader ();
			this.SuspendLayout ();
			// 
			// listViewMessages
			// 
			this.listViewMessages.Columns.AddRange (new System.Windows.Forms.ColumnHeader[] {
				this.columnTime,
				this.columnKind,
				this.columnText});
			this.listViewMessages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewMessages.FullRowSelect = true;
			this.listViewMessages.Name = "listViewMessages";
			this.listViewMessages.TabIndex = 0;
			this.listViewMessages.View = System.Windows.Forms.View.Details;
			this.columnTime.Text = "Time";
			this.columnTime.Width = 70;
			this.columnKind.Text = "Kind";
			this.columnKind.Width = 70;
			this.columnText.Text = "Message";
			this.columnText.Width = 800;
			// 
			// Log
			// 
			this.ClientSize = new System.Drawing.Size (1121, 200);
			this.Controls.Add (this.listViewMessages);
			this.Name = "Log";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Log";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler (this.Log_FormClosing);
			this.ResumeLayout (false);
		}

		System.Windows.Forms.ListView listViewMessages;
		System.Windows.Forms.ColumnHeader columnTime;
		System.Windows.Forms.ColumnHeader columnKind;
		System.Windows.Forms.ColumnHeader columnText;
	}
}
