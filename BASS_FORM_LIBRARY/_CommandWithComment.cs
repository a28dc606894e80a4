/*
 * Adds the Value label and a comment text box, and backs the comment methods with that box.
 * getValue and setValue do nothing here and the value is empty; subclasses override them and place
 * their own control at x 80, y 42.
 */
using System;
using System.Windows.Forms;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// A command editor with the command's comment; the editors below it hold one value, whose
	/// control they put beside the Value label.
	/// </summary>
	public class _CommandWithComment : _Command
	{
		protected System.Windows.Forms.Label lblValue;
		protected System.Windows.Forms.Label lblComment;
		protected System.Windows.Forms.TextBox txtComment;

		public _CommandWithComment()
		{
			InitializeComponent();
		}

		public override void setCommandComment(string cmdComment)
		{
			this.txtComment.Text = cmdComment;
		}

		public override string getCommandComment()
		{
			return this.txtComment.Text;
		}

		public virtual string getValue()
		{
			return string.Empty;
		}

		public virtual void setValue(string newValue)
		{
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblValue = new System.Windows.Forms.Label();
			this.lblComment = new System.Windows.Forms.Label();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lblValue
			// 
			this.lblValue.Location = new System.Drawing.Point(16, 44);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(64, 16);
			this.lblValue.TabIndex = 3;
			this.lblValue.Text = "Value:";
			// 
			// lblComment
			// 
			this.lblComment.Location = new System.Drawing.Point(16, 80);
			this.lblComment.Name = "lblComment";
			this.lblComment.Size = new System.Drawing.Size(64, 16);
			this.lblComment.TabIndex = 5;
			this.lblComment.Text = "Comment:";
			// 
			// txtComment
			// 
			this.txtComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtComment.Location = new System.Drawing.Point(80, 78);
			this.txtComment.Name = "txtComment";
			this.txtComment.Size = new System.Drawing.Size(256, 20);
			this.txtComment.TabIndex = 6;
			this.txtComment.Text = "";
			// 
			// _CommandWithComment
			// 
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.lblComment);
			this.Controls.Add(this.txtComment);
			this.Name = "_CommandWithComment";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
