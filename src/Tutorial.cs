/*
 * Shows the program's steps of use as read-only text in a window centered on its parent.
 * InitializeComponent builds the single text box and docks it to fill the window.
 */
using System.Windows.Forms;

namespace CrashLogsSymbolicateUtility_iOS
{
	/// <summary>
	/// Dialog listing the steps of use.
	/// </summary>
	public class Tutorial : Form
	{
		public Tutorial ()
		{
			InitializeComponent ();
		}

		void InitializeComponent ()
		{
			this.textBoxSteps = new System.Windows.Forms.TextBox ();
			// SuspendLayout here, with ResumeLayout(false) and PerformLayout at the end, keeps the
			// form from laying out after each property set; the final PerformLayout does one pass
			// with the text box in place.
			this.SuspendLayout ();
			// 
			// textBoxSteps
			// 
			this.textBoxSteps.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxSteps.Multiline = true;
			this.textBoxSteps.Name = "textBoxSteps";
			this.textBoxSteps.ReadOnly = true;
			// With TabStop off, tabbing skips the read-only text box.
			this.textBoxSteps.TabStop = false;
			// Lines end in \r\n because a multiline TextBox breaks lines only on that pair.
			this.textBoxSteps.Text =
				"1. File > Search in folder (or drop folders on the window): apps, dSYMs, libraries and crash reports are listed in the tree.\r\n" +
				"2. Select a crash report: the CrashLog tab shows it symbolicated with the dSYM of the same UUID.\r\n" +
				"3. Select an app, dSYM or library: the AllSymbols tab lists its symbols (type in its box to filter), the Mach-O tab its structure.\r\n" +
				"4. Tools > Analyze inlined subroutines re-symbolicates the report with the inlined functions from DWARF.\r\n" +
				"5. Tools > Batch Symbolicate writes every report with a dSYM symbolicated; Batch Symbolicate To writes them into a folder.\r\n" +
				"6. Tools > Export Libraries Symbols keeps the found libraries' symbols for reports whose libraries aren't searched.\r\n" +
				"7. Tools > Log, Demangler and Base64 to Hex are small helpers.";
			// 
			// Tutorial
			// 
			this.ClientSize = new System.Drawing.Size (560, 220);
			this.Controls.Add (this.textBoxSteps);
			this.Name = "Tutorial";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Tutorial";
			this.ResumeLayout (false);
			this.PerformLayout ();
		}

		System.Windows.Forms.TextBox textBoxSteps;
	}
}
