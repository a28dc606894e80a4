/*
 * Puts a text box beside the inherited Value label. getValue and setValue read and write its text
 * exactly as given, with no checking.
 */
using System;
using System.Windows.Forms;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Editor of a command that holds one value, typed in.
	/// </summary>
	public class SingleValue : _CommandWithComment
	{
		private System.Windows.Forms.TextBox txtValue;

		public SingleValue()
		{
			InitializeComponent();
		}

		public override string getValue()
		{
			return this.txtValue.Text;
		}

		public override void setValue(string newValue)
		{
			this.txtValue.Text = newValue;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.txtValue = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// txtValue
			// 
			this.txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtValue.Location = new System.Drawing.Point(80, 42);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(256, 20);
			this.txtValue.TabIndex = 4;
			this.txtValue.Text = "";
			// 
			// SingleValue
			// 
			this.Controls.Add(this.txtValue);
			this.Name = "SingleValue";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
