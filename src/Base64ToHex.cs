/*
 * Dialog that decodes base64 typed into the top box and shows the bytes as hex in the read-only
 * box below. All the work happens in the Convert click handler, which rewrites the output box on
 * every click. Invalid input doesn't throw out of the handler; it shows a message in the output
 * box instead.
 */
using System;
using System.Windows.Forms;

namespace CrashLogsSymbolicateUtility_iOS
{
	/// <summary>
	/// Dialog that turns base64 text into hex bytes.
	/// </summary>
	public class Base64ToHex : Form
	{
		public Base64ToHex ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Text that isn't base64 gets a message in the output box instead of the bytes.
		/// </summary>
		void buttonConvert_Click (object sender, EventArgs e)
		{
			try
			{
				// Trim drops spaces and line breaks around the pasted text; empty input decodes to
				// no bytes and leaves the output box empty.
				byte[] bytes = Convert.FromBase64String (textBoxBase64.Text.Trim ());
				// BitConverter writes bytes as dash-separated hex pairs, such as "4D-61" for the
				// bytes 0x4D and 0x61, which becomes "4D 61".
				textBoxHex.Text = BitConverter.ToString (bytes).Replace ("-", " ");
			}
			catch (FormatException)
			{
				// Only FormatException is caught, which Convert.FromBase64String throws for bad
				// characters or a wrong length.
				textBoxHex.Text = "The text is not valid base64.";
			}
		}

		void InitializeComponent ()
		{
			this.textBoxBase64 = new System.Windows.Forms.TextBox ();
			this.buttonConvert = new System.Windows.Forms.Button ();
			this.textBoxHex = new System.Windows.Forms.TextBox ();
			this.SuspendLayout ();
			// 
			// textBoxBase64
			// 
			this.textBoxBase64.Dock = System.Windows.Forms.DockStyle.Top;
			this.textBoxBase64.Multiline = true;
			this.textBoxBase64.Name = "textBoxBase64";
			this.textBoxBase64.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxBase64.Size = new System.Drawing.Size (500, 120);
			this.textBoxBase64.TabIndex = 0;
			// 
			// buttonConvert
			// 
			this.buttonConvert.Dock = System.Windows.Forms.DockStyle.Top;
			this.buttonConvert.Name = "buttonConvert";
			this.buttonConvert.Size = new System.Drawing.Size (500, 25);
			this.buttonConvert.TabIndex = 1;
			this.buttonConvert.Text = "Convert";
			this.buttonConvert.Click += new System.EventHandler (this.buttonConvert_Click);
			// 
			// textBoxHex
			// 
			this.textBoxHex.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxHex.Multiline = true;
			this.textBoxHex.Name = "textBoxHex";
			this.textBoxHex.ReadOnly = true;
			this.textBoxHex.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxHex.TabIndex = 2;
			// 
			// Base64ToHex
			// 
			this.ClientSize = new System.Drawing.Size (500, 300);
			// Docking follows the reverse of the add order, so the input box takes the top, the
			// button sits under it, and the output box, added first, fills what is left.
			this.Controls.Add (this.textBoxHex);
			this.Controls.Add (this.buttonConvert);
			this.Controls.Add (this.textBoxBase64);
			this.Name = "Base64ToHex";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Base64 to Hex";
			this.ResumeLayout (false);
			this.PerformLayout ();
		}

		System.Windows.Forms.TextBox textBoxBase64;
		System.Windows.Forms.Button buttonConvert;
		System.Windows.Forms.TextBox textBoxHex;
	}
}
