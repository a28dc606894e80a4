/*
 * Shows a block of text in a multiline, scrolling text box and converts between the stored "\n"
 * line ends and the "\r\n" the box displays.
 */
using System;
using System.Windows.Forms;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Editor of a block of text lines, such as a comment block. Its value holds the lines
	/// joined by "\n".
	/// </summary>
	public class BlockEditor : _Command
	{
		private System.Windows.Forms.TextBox txtBlock;

		public BlockEditor()
		{
			InitializeComponent();
		}

		public string getValue()
		{
			return this.txtBlock.Text.Replace("\r\n", "\n");
		}

		public void setValue(string newValue)
		{
			// Normalizing to "\n" first keeps "a\r\nb" from becoming "a\r\r\nb"; newValue must not
			// be null.
			this.txtBlock.Text = newValue.Replace("\r\n", "\n").Replace("\n", "\r\n");
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.txtBlock = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// txtBlock
			// 
			this.txtBlock.AcceptsReturn = true;
			this.txtBlock.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtBlock.Location = new System.Drawing.Point(16, 40);
			this.txtBlock.Multiline = true;
			this.txtBlock.Name = "txtBlock";
			this.txtBlock.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtBlock.Size = new System.Drawing.Size(512, 264);
			this.txtBlock.TabIndex = 3;
			this.txtBlock.Text = "";
			this.txtBlock.WordWrap = false;
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(376, 320);
			// 
			// butCancel
			// 
			this.butCancel.Location = new System.Drawing.Point(464, 320);
			// 
			// BlockEditor
			// 
			this.ClientSize = new System.Drawing.Size(544, 358);
			this.Controls.Add(this.txtBlock);
			this.Name = "BlockEditor";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
