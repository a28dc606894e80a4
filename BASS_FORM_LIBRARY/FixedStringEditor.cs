using System;
using System.Windows.Forms;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Editor of a command whose one value is chosen from a fixed list.
	/// </summary>
	public class FixedStringEditor : _CommandWithComment
	{
		private System.Windows.Forms.ComboBox cboValue;

		public FixedStringEditor()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Fills the combo box of that name with the items and selects the default item.
		/// </summary>
		public void PrepareComboBox(string comboBoxName, string[] items, string defaultItem)
		{
			ComboBox combo = (ComboBox)this.Controls[comboBoxName];
			combo.Items.Clear();
			combo.Items.AddRange(items);
			combo.SelectedItem = defaultItem;
		}

		public override string getValue()
		{
			return this.cboValue.Text;
		}

		/// <summary>
		/// A value that is not in the list is added to it, so the command's value is kept.
		/// </summary>
		public override void setValue(string newValue)
		{
			if (!this.cboValue.Items.Contains(newValue))
				this.cboValue.Items.Add(newValue);
			this.cboValue.SelectedItem = newValue;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.cboValue = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// cboValue
			// 
			this.cboValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboValue.Location = new System.Drawing.Point(80, 42);
			this.cboValue.Name = "cboValue";
			this.cboValue.Size = new System.Drawing.Size(256, 21);
			this.cboValue.TabIndex = 4;
			// 
			// FixedStringEditor
			// 
			this.Controls.Add(this.cboValue);
			this.Name = "FixedStringEditor";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
