/*
 * Shows a fixed dialog about one file: its name and folder always, then its size and last write
 * time if it exists, or a note that it does not. Close returns OK.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BASSPlotFish
{
	/// <summary>
	/// Graph properties: facts about the model output file that is plotted.
	/// </summary>
	public class BPFProperties : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblFacts;
		private System.Windows.Forms.Button butClose;

		public BPFProperties(string outputFile)
		{
			InitializeComponent();
			// Name and folder come from the path alone, so they show even for a missing file.
			FileInfo fi = new FileInfo(outputFile);
			lblFacts.Text = "File:  " + fi.Name + "\r\nFolder:  " + fi.DirectoryName;
			if(fi.Exists)
				lblFacts.Text += "\r\nSize:  " + fi.Length + " bytes\r\nLast written:  " + fi.LastWriteTime;
			else
				lblFacts.Text += "\r\nThe file does not exist.";
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblFacts = new System.Windows.Forms.Label();
			this.butClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblFacts
			// 
			this.lblFacts.Location = new System.Drawing.Point(12, 12);
			this.lblFacts.Name = "lblFacts";
			this.lblFacts.Size = new System.Drawing.Size(400, 80);
			this.lblFacts.TabIndex = 0;
			// 
			// butClose
			// 
			this.butClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.butClose.Location = new System.Drawing.Point(336, 100);
			this.butClose.Name = "butClose";
			this.butClose.TabIndex = 1;
			this.butClose.Text = "Close";
			// 
			// BPFProperties
			// 
			this.AcceptButton = this.butClose;
			this.ClientSize = new System.Drawing.Size(424, 136);
			this.Controls.Add(this.butClose);
			this.Controls.Add(this.lblFacts);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BPFProperties";
			this.Text = "Graph Properties";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
