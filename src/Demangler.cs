using System;
using System.Text;
using System.Windows.Forms;

namespace CrashLogsSymbolicateUtility_iOS
{
	/// <summary>
	/// Dialog that demangles C++ names, one a line, with ItaniumDemangler.
	/// </summary>
	public class Demangler : Form
	{
		const string kNOT_DEMANGLED = "  <could not be demangled>";

		public Demangler ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Each input line gives one output line: a line that isn't a mangled name is shown as it
		/// is, one that breaks the grammar is shown followed by a note.
		/// </summary>
		void buttonDemangle_Click (object sender, EventArgs e)
		{
			var result = new StringBuilder ();
			string[] lines = textBoxMangled.Text.Replace ("\r\n", "\n").Split ('\n');
			for (int i = 0; i < lines.Length; ++i)
			{
				// Spaces around a name are ignored; a line left unchanged keeps them.
				string name = lines [i].Trim ();
				if (i > 0)
					result.Append (Environment.NewLine);
				try
				{
					string text = ItaniumDemangler.Demangle (name);
					result.Append (text == name ? lines [i] : text);
				}
				catch (FormatException)
				{
					result.Append (lines [i] + kNOT_DEMANGLED);
				}
			}
			textBoxDemangled.Text = result.ToString ();
		}

		void InitializeComponent ()
		{
			this.textBoxMangled = new System.Windows.Forms.TextBox ();
			this.buttonDemangle = new System.Windows.Forms.Button ();
			this.textBoxDemangled = new System.Windows.Forms.TextBox ();
			this.SuspendLayout ();
			// 
			// textBoxMangled
			// 
			this.textBoxMangled.Dock = System.Windows.Forms.DockStyle.Top;
			this.textBoxMangled.Multiline = true;
			this.textBoxMangled.Name = "textBoxMangled";
			this.textBoxMangled.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxMangled.Size = new System.Drawing.Size (600, 150);
			this.textBoxMangled.TabIndex = 0;
			this.textBoxMangled.WordWrap = false;
			// 
			// buttonDemangle
			// 
			this.buttonDemangle.Dock = System.Windows.Forms.DockStyle.Top;
			this.buttonDemangle.Name = "buttonDemangle";
			this.buttonDemangle.Size = new System.Drawing.Size (600, 25);
			this.buttonDemangle.TabIndex = 1;
			this.buttonDemangle.Text = "Demangle";
			this.buttonDemangle.Click += new System.EventHandler (this.buttonDemangle_Click);
			// 
			// textBoxDemangled
			// 
			this.textBoxDemangled.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxDemangled.Multiline = true;
			this.textBoxDemangled.Name = "textBoxDemangled";
			this.textBoxDemangled.ReadOnly = true;
			this.textBoxDemangled.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxDemangled.TabIndex = 2;
			this.textBoxDemangled.WordWrap = false;
			// 
			// Demangler
			// 
			this.ClientSize = new System.Drawing.Size (600, 350);
			this.Controls.Add (this.textBoxDemangled);
			this.Controls.Add (this.buttonDemangle);
			this.Controls.Add (this.textBoxMangled);
			this.Name = "Demangler";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Demangler";
			this.ResumeLayout (false);
			this.PerformLayout ();
		}

		System.Windows.Forms.TextBox textBoxMangled;
		System.Windows.Forms.Button buttonDemangle;
		System.Windows.Forms.TextBox textBoxDemangled;
	}
}
