/*
 * Collects a new column's name, units and comment in a fixed dialog that closes with OK only once
 * a name is entered. The exposure constructor offers the exposure names and hides the selector
 * row. The time-table constructor offers the keys of colsAndButtons and, when a name is picked,
 * fills the selector from the fish or exposure keys according to that name's button value. A
 * picked selector entry is copied into the read-only txtSelector, which callers read like the
 * other public fields.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Describes a new data column: its name, units, comment and, for a time table, what it is
	/// for (a fish or a chemical, chosen by the name's "active button").
	/// </summary>
	public class AddColumn : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label label1;
		public System.Windows.Forms.ComboBox cboName;
		public System.Windows.Forms.TextBox txtUnits;
		public System.Windows.Forms.TextBox txtSelector;
		public System.Windows.Forms.TextBox txtComment;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblUnits;
		private System.Windows.Forms.Label lblSelector;
		private System.Windows.Forms.ComboBox cboSelector;
		private System.Windows.Forms.Label lblComment;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		private StringDictionary fish;
		private StringDictionary exposures;
		private Hashtable colsAndButtons;

		/// <summary>
		/// A column of an exposure: the names offered are the exposures.
		/// </summary>
		public AddColumn(StringDictionary exposures)
		{
			InitializeComponent();
			foreach (string name in exposures.Keys)
				this.cboName.Items.Add(name);
			// Only the other constructor wires cboName's change handler, so the fish, exposures
			// and colsAndButtons left null here are never read.
			this.lblSelector.Visible = this.cboSelector.Visible = this.txtSelector.Visible = false;
		}

		/// <summary>
		/// A column of a time table: the names offered are the configured ones, and each name's
		/// active button says whether it is for a fish or for an exposure.
		/// </summary>
		public AddColumn(StringDictionary fish, StringDictionary exposures, Hashtable colsAndButtons)
		{
			InitializeComponent();
			this.fish = fish;
			this.exposures = exposures;
			this.colsAndButtons = colsAndButtons;
			foreach (string name in colsAndButtons.Keys)
				this.cboName.Items.Add(name);
			this.cboName.SelectedIndexChanged += new System.EventHandler(this.cboName_SelectedIndexChanged);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.cboName = new System.Windows.Forms.ComboBox();
			this.lblUnits = new System.Windows.Forms.Label();
			this.txtUnits = new System.Windows.Forms.TextBox();
			this.lblSelector = new System.Windows.Forms.Label();
			this.cboSelector = new System.Windows.Forms.ComboBox();
			this.txtSelector = new System.Windows.Forms.TextBox();
			this.lblComment = new System.Windows.Forms.Label();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(280, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Column";
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(16, 36);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(72, 16);
			this.lblName.TabIndex = 1;
			this.lblName.Text = "Name:";
			// 
			// cboName
			// 
			this.cboName.Location = new System.Drawing.Point(88, 34);
			this.cboName.Name = "cboName";
			this.cboName.Size = new System.Drawing.Size(208, 21);
			this.cboName.TabIndex = 2;
			// 
			// lblUnits
			// 
			this.lblUnits.Location = new System.Drawing.Point(16, 68);
			this.lblUnits.Name = "lblUnits";
			this.lblUnits.Size = new System.Drawing.Size(72, 16);
			this.lblUnits.TabIndex = 3;
			this.lblUnits.Text = "Units:";
			// 
			// txtUnits
			// 
			this.txtUnits.Location = new System.Drawing.Point(88, 66);
			this.txtUnits.Name = "txtUnits";
			this.txtUnits.Size = new System.Drawing.Size(208, 20);
			this.txtUnits.TabIndex = 4;
			// 
			// lblSelector
			// 
			this.lblSelector.Location = new System.Drawing.Point(16, 100);
			this.lblSelector.Name = "lblSelector";
			this.lblSelector.Size = new System.Drawing.Size(72, 16);
			this.lblSelector.TabIndex = 5;
			this.lblSelector.Text = "For:";
			// 
			// cboSelector
			// 
			this.cboSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSelector.Enabled = false;
			this.cboSelector.Location = new System.Drawing.Point(88, 98);
			this.cboSelector.Name = "cboSelector";
			this.cboSelector.Size = new System.Drawing.Size(100, 21);
			this.cboSelector.TabIndex = 6;
			this.cboSelector.SelectedIndexChanged += new System.EventHandler(this.cboSelector_SelectedIndexChanged);
			// 
			// txtSelector
			// 
			this.txtSelector.Location = new System.Drawing.Point(196, 98);
			this.txtSelector.Name = "txtSelector";
			this.txtSelector.ReadOnly = true;
			this.txtSelector.Size = new System.Drawing.Size(100, 20);
			this.txtSelector.TabIndex = 7;
			// 
			// lblComment
			// 
			this.lblComment.Location = new System.Drawing.Point(16, 132);
			this.lblComment.Name = "lblComment";
			this.lblComment.Size = new System.Drawing.Size(72, 16);
			this.lblComment.TabIndex = 8;
			this.lblComment.Text = "Comment:";
			// 
			// txtComment
			// 
			this.txtComment.Location = new System.Drawing.Point(88, 130);
			this.txtComment.Name = "txtComment";
			this.txtComment.Size = new System.Drawing.Size(208, 20);
			this.txtComment.TabIndex = 9;
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(136, 168);
			this.butOK.Name = "butOK";
			this.butOK.TabIndex = 10;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(224, 168);
			this.butCancel.Name = "butCancel";
			this.butCancel.TabIndex = 11;
			this.butCancel.Text = "Cancel";
			// 
			// AddColumn
			// 
			this.AcceptButton = this.butOK;
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(312, 206);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.cboName);
			this.Controls.Add(this.lblUnits);
			this.Controls.Add(this.txtUnits);
			this.Controls.Add(this.lblSelector);
			this.Controls.Add(this.cboSelector);
			this.Controls.Add(this.txtSelector);
			this.Controls.Add(this.lblComment);
			this.Controls.Add(this.txtComment);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddColumn";
			this.Text = "Add Column";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The name's active button offers the fish ("fish") or the exposures (any other button);
		/// a name without one is for nothing in particular.
		/// </summary>
		private void cboName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A name missing from the table gives null, which Convert.ToString turns into an empty
			// string, so it offers nothing, just like "none".
			string button = Convert.ToString(colsAndButtons[this.cboName.Text]);
			StringDictionary choices = button.Equals("fish") ? fish : (button.Equals(string.Empty) || button.Equals("none") ? null : exposures);
			// Old choices and the copied selection are cleared first, so a name change never keeps
			// an entry from another list.
			this.cboSelector.Items.Clear();
			this.txtSelector.Text = string.Empty;
			if (choices != null)
				foreach (string choice in choices.Keys)
					this.cboSelector.Items.Add(choice);
			// The selector stays disabled when its list is empty, as for "none" or a dictionary
			// with no keys.
			this.cboSelector.Enabled = this.cboSelector.Items.Count > 0;
		}

		private void cboSelector_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.txtSelector.Text = this.cboSelector.Text;
		}

		/// <summary>
		/// A column needs a name.
		/// </summary>
		private void butOK_Click(object sender, System.EventArgs e)
		{
			if (this.cboName.Text.Trim().Equals(string.Empty))
				MessageBox.Show("The column needs a name.", this.Text);
			else
				this.DialogResult = DialogResult.OK;
		}
	}
}
