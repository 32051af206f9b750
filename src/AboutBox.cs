/*
 * Dialog that shows the product name and version read from the running assembly's metadata above a
 * fixed description of the program. The constructor first builds the controls in
 * InitializeComponent and then fills the two labels, so the labels must exist before their text is
 * set. The OK button closes the dialog with DialogResult.OK.
 */
using System.Reflection;
using System.Windows.Forms;

namespace CrashLogsSymbolicateUtility_iOS
{
	/// <summary>
	/// Dialog with the product name, the version and what the program does.
	/// </summary>
	public class AboutBox : Form
	{
		public AboutBox ()
		{
			InitializeComponent ();
			var assembly = Assembly.GetExecutingAssembly ();
			// Takes the first AssemblyProductAttribute found on the assembly; with none, indexing
			// [0] throws and the dialog is never built.
			labelProduct.Text = ((AssemblyProductAttribute)assembly.GetCustomAttributes (typeof (AssemblyProductAttribute), false) [0]).Product;
			labelVersion.Text = "Version " + assembly.GetName ().Version.ToString ();
		}

		void InitializeComponent ()
		{
			this.labelProduct = new System.Windows.Forms.Label ();
			this.labelVersion = new System.Windows.Forms.Label ();
			this.labelDescription = new System.Windows.Forms.Label ();
			this.buttonOK = new System.Windows.Forms.Button ();
			// Layout stays suspended while the controls are set up and is applied once by
			// ResumeLayout and PerformLayout at the end.
			this.SuspendLayout ();
			// 
			// labelProduct
			// 
			this.labelProduct.AutoSize = true;
			this.labelProduct.Font = new System.Drawing.Font (this.Font, System.Drawing.FontStyle.Bold);
			this.labelProduct.Location = new System.Drawing.Point (12, 12);
			this.labelProduct.Name = "labelProduct";
			// 
			// labelVersion
			// 
			this.labelVersion.AutoSize = true;
			this.labelVersion.Location = new System.Drawing.Point (12, 36);
			this.labelVersion.Name = "labelVersion";
			// 
			// labelDescription
			// 
			this.labelDescription.Location = new System.Drawing.Point (12, 60);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size (370, 40);
			this.labelDescription.Text = "Finds iOS apps, dSYMs, libraries and crash reports in folders and symbolicates the crash reports.";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point (307, 108);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size (75, 23);
			this.buttonOK.Text = "OK";
			// 
			// AboutBox
			// 
			this.AcceptButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size (394, 143);
			this.Controls.Add (this.labelProduct);
			this.Controls.Add (this.labelVersion);
			this.Controls.Add (this.labelDescription);
			this.Controls.Add (this.buttonOK);
			// A fixed border with no maximize or minimize box keeps the hand-placed labels and
			// button at their set size.
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout (false);
			this.PerformLayout ();
		}

		System.Windows.Forms.Label labelProduct;
		System.Windows.Forms.Label labelVersion;
		System.Windows.Forms.Label labelDescription;
		System.Windows.Forms.Button buttonOK;
	}
}
