/*
 * Gives command editors a source label across the top and OK and Cancel anchored at the bottom
 * right. Their clicks reach the helper only once one has been set. The source text methods are
 * overridden to write the label instead of the window title. The comment methods do nothing here;
 * a subclass with a comment box overrides them.
 */
using System;
using System.Windows.Forms;
using BASS_Interfaces;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Base of the command editors: the source label at the top, and OK and Cancel, which go to
	/// the helper.
	/// </summary>
	public class _Command : _SuperEditorForm
	{
		public System.Windows.Forms.Label lblSource;
		public System.Windows.Forms.Button butOK;
		public System.Windows.Forms.Button butCancel;

		public _Command()
		{
			InitializeComponent();
		}

		public override void setSourceText(string text)
		{
			this.lblSource.Text = text;
		}

		public override void appendSourceText(string text)
		{
			this.lblSource.Text += text;
		}

		public virtual void setCommandComment(string cmdComment)
		{
		}

		public virtual string getCommandComment()
		{
			return string.Empty;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblSource = new System.Windows.Forms.Label();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblSource
			// 
			this.lblSource.Location = new System.Drawing.Point(16, 8);
			this.lblSource.Name = "lblSource";
			this.lblSource.Size = new System.Drawing.Size(512, 24);
			this.lblSource.TabIndex = 0;
			// 
			// butOK
			// 
			this.butOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.butOK.Location = new System.Drawing.Point(176, 120);
			this.butOK.Name = "butOK";
			this.butOK.TabIndex = 1;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// butCancel
			// 
			this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.butCancel.Location = new System.Drawing.Point(264, 120);
			this.butCancel.Name = "butCancel";
			this.butCancel.TabIndex = 2;
			this.butCancel.Text = "Cancel";
			this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
			// 
			// _Command
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 158);
			this.Controls.Add(this.lblSource);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.Name = "_Command";
			this.ResumeLayout(false);
		}
		#endregion

		private void butOK_Click(object sender, System.EventArgs e)
		{
			if (callbackHandle != null)
				callbackHandle.OKClicked();
		}

		private void butCancel_Click(object sender, System.EventArgs e)
		{
			if (callbackHandle != null)
				callbackHandle.CancelClicked();
		}
	}
}
