/*
 * Checks the min and max typed into a fixed dialog, builds the key "min-max" and rejects a key
 * that another class of rangeTable already holds. It then writes the class into rangeTable and
 * into the table the diet table's foreign key points to. In edit mode it renames the diet rows;
 * otherwise it adds default diet rows. It accepts every change before closing with OK.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Adds a size class (min-max) to the ecological parameters, or changes one. A new class gets
	/// a january-december diet row for each prey item of the diet table, so it shows in the diet
	/// grid; a changed class takes its diet rows along.
	/// </summary>
	public class AddRange : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblMin;
		private System.Windows.Forms.TextBox txtMin;
		private System.Windows.Forms.Label lblMax;
		private System.Windows.Forms.TextBox txtMax;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		private DataTable rangeTable;
		private DataTable dietTable;
		private string mode;
		private string oldKey;

		public AddRange(DataTable rangeTable, DataTable dietTable, string mode, string min, string max)
		{
			InitializeComponent();
			this.rangeTable = rangeTable;
			this.dietTable = dietTable;
			this.mode = mode;
			// The key the class had when the dialog opened; it lets an unchanged key pass the
			// duplicate check.
			this.oldKey = min + "-" + max;
			this.txtMin.Text = min;
			this.txtMax.Text = max;
			this.Text = mode.Equals("edit") ? "Change Class" : "Add Class";
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblMin = new System.Windows.Forms.Label();
			this.txtMin = new System.Windows.Forms.TextBox();
			this.lblMax = new System.Windows.Forms.Label();
			this.txtMax = new System.Windows.Forms.TextBox();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMin
			// 
			this.lblMin.Location = new System.Drawing.Point(16, 16);
			this.lblMin.Name = "lblMin";
			this.lblMin.Size = new System.Drawing.Size(40, 16);
			this.lblMin.TabIndex = 0;
			this.lblMin.Text = "Min:";
			// 
			// txtMin
			// 
			this.txtMin.Location = new System.Drawing.Point(56, 14);
			this.txtMin.Name = "txtMin";
			this.txtMin.Size = new System.Drawing.Size(64, 20);
			this.txtMin.TabIndex = 1;
			// 
			// lblMax
			// 
			this.lblMax.Location = new System.Drawing.Point(136, 16);
			this.lblMax.Name = "lblMax";
			this.lblMax.Size = new System.Drawing.Size(40, 16);
			this.lblMax.TabIndex = 2;
			this.lblMax.Text = "Max:";
			// 
			// txtMax
			// 
			this.txtMax.Location = new System.Drawing.Point(176, 14);
			this.txtMax.Name = "txtMax";
			this.txtMax.Size = new System.Drawing.Size(64, 20);
			this.txtMax.TabIndex = 3;
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(80, 56);
			this.butOK.Name = "butOK";
			this.butOK.TabIndex = 4;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(168, 56);
			this.butCancel.Name = "butCancel";
			this.butCancel.TabIndex = 5;
			this.butCancel.Text = "Cancel";
			// 
			// AddRange
			// 
			this.AcceptButton = this.butOK;
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(256, 94);
			this.Controls.Add(this.lblMin);
			this.Controls.Add(this.txtMin);
			this.Controls.Add(this.lblMax);
			this.Controls.Add(this.txtMax);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddRange";
			this.ResumeLayout(false);
		}
		#endregion

		private void butOK_Click(object sender, System.EventArgs e)
		{
			int min, max;
			// Both values must parse, min must be zero or more, and max must be at least min: 5
			// and 10 pass, 10 and 5 fail.
			if (!Int32.TryParse(this.txtMin.Text.Trim(), out min) || !Int32.TryParse(this.txtMax.Text.Trim(), out max) || min < 0 || max < min)
			{
				MessageBox.Show("Min and Max must be whole numbers with Min no larger than Max.", this.Text);
				return;
			}
			// The key is built from the parsed values, so " 05" and "10" become "5-10".
			string key = min + "-" + max;
			if (!key.Equals(oldKey) && rangeTable.Select("MinDashMax = '" + key + "'").Length > 0)
			{
				MessageBox.Show("The class " + key + " exists already.", this.Text);
				return;
			}
			// The diet rows are tied to the class table of their foreign key, which may be
			// another table than the list's; the class is added or changed in both.
			DataTable classTable = rangeTable;
			// With several foreign keys the last one listed wins; with none, the class table is
			// rangeTable itself and is written only once.
			foreach (Constraint c in dietTable.Constraints)
				if (c is ForeignKeyConstraint)
					classTable = ((ForeignKeyConstraint)c).RelatedTable;
			if (mode.Equals("edit"))
			{
				setClass(rangeTable, oldKey, key, min, max);
				if (classTable != rangeTable)
					setClass(classTable, oldKey, key, min, max);
				foreach (DataRow diet in dietTable.Select("fkMinDashMax = '" + oldKey + "'"))
					diet["fkMinDashMax"] = key;
			}
			else
			{
				setClass(rangeTable, null, key, min, max);
				if (classTable != rangeTable)
					setClass(classTable, null, key, min, max);
				ArrayList preyItems = new ArrayList();
				// Collects distinct prey items: with diet rows for A, B and A, the new class gets
				// two rows, one for A and one for B.
				foreach (DataRow diet in dietTable.Rows)
					if (!preyItems.Contains(diet["PreyItem"]))
						preyItems.Add(diet["PreyItem"]);
				// An empty diet table still yields one row, with an empty prey item.
				if (preyItems.Count == 0)
					preyItems.Add(string.Empty);
				foreach (object prey in preyItems)
				{
					DataRow diet = dietTable.NewRow();
					diet["fkMinDashMax"] = key;
					diet["BegMonth"] = 1;
					diet["EndMonth"] = 12;
					diet["MonthRange"] = "january-december";
					diet["PreyItem"] = prey;
					diet["Value"] = "-1";
					dietTable.Rows.Add(diet);
				}
			}
			// AcceptChanges marks every row of the three tables unchanged, so no edits stay
			// pending.
			rangeTable.AcceptChanges();
			classTable.AcceptChanges();
			dietTable.AcceptChanges();
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Adds the class to the table (old key null), or gives the class of the old key its new
		/// key, min and max.
		/// </summary>
		private static void setClass(DataTable table, string oldKey, string key, int min, int max)
		{
			DataRow[] rows = oldKey == null ? new DataRow[0] : table.Select("MinDashMax = '" + oldKey + "'");
			// In edit mode, a table without the old key is left alone.
			if (oldKey != null && rows.Length == 0)
				return;
			DataRow row = rows.Length > 0 ? rows[0] : table.NewRow();
			row["MinDashMax"] = key;
			row["Min"] = min;
			row["Max"] = max;
			// A new row is added only if its key is not yet in this table, so a table that already
			// has the class keeps its own row.
			if (rows.Length == 0 && table.Select("MinDashMax = '" + key + "'").Length == 0)
				table.Rows.Add(row);
		}
	}
}
