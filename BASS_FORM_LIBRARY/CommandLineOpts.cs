/*
 * Edits the model's run options in a one-line text box that starts blank when given null. OK
 * stores the text in the static commandLineOptions before the dialog closes with OK; Cancel leaves
 * the stored value as it was.
 */
using System;
using System.Windows.Forms;
using BASS_Interfaces;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Project Options: the options added to the model's command line when a project is run.
	/// </summary>
	public class CommandLineOpts : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblOptions;
		private System.Windows.Forms.TextBox txtOptions;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;

		public CommandLineOpts(string options)
		{
			InitializeComponent();
			this.txtOptions.Text = options == null ? string.Empty : options;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblOptions = new System.Windows.Forms.Label();
			this.txtOptions = new System.Windows.Forms.TextBox();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblOptions
			// 
			this.lblOptions.Location = new System.Drawing.Point(16, 16);
			this.lblOptions.Name = "lblOptions";
			this.lblOptions.Size = new System.Drawing.Size(360, 16);
			this.lblOptions.TabIndex = 0;
			this.lblOptions.Text = "Options for the model when a project is run:";
			// 
			// txtOptions
			// 
			this.txtOptions.Location = new System.Drawing.Point(16, 40);
			this.txtOptions.Name = "txtOptions";
			this.txtOptions.Size = new System.Drawing.Size(360, 20);
			this.txtOptions.TabIndex = 1;
			this.txtOptions.Text = "";
			// 
			// butOK
			// 
			this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.butOK.Location = new System.Drawing.Point(216, 80);
			this.butOK.Name = "butOK";
			this.butOK.TabIndex = 2;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(304, 80);
			this.butCancel.Name = "butCancel";
			this.butCancel.TabIndex = 3;
			this.butCancel.Text = "Cancel";
			// 
			// CommandLineOpts
			// 
			this.AcceptButton = this.butOK;
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(392, 118);
			this.Controls.Add(this.lblOptions);
			this.Controls.Add(this.txtOptions);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CommandLineOpts";
			this.Text = "Project Options";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The options are kept for every later run of the model.
		/// </summary>
		private void butOK_Click(object sender, System.EventArgs e)
		{
			// The text is stored as typed, untrimmed, even when empty.
			bassStaticCommon.commandLineOptions = this.txtOptions.Text;
		}
	}
}
