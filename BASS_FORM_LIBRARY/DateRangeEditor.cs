/*
 * A dialog that gets the two month names of a range header, the rows of that range and the table
 * that holds them. It offers each month from the first up to, but not including, the last as the
 * end of the first part. On OK the given rows are cut short at the chosen month, and a copy of
 * each row is added for the rest of the range. Months are numbered 1 to 12 by their place in
 * monthNames.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Splits a month range of one class's diet in two: the rows of the range end at the month
	/// chosen, and copies of them cover the months after it.
	/// </summary>
	public class DateRangeEditor : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblSplit;
		private System.Windows.Forms.ComboBox cboSplit;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		private static readonly string[] monthNames = {"january", "february", "march", "april", "may", "june",
			"july", "august", "september", "october", "november", "december"};
		private DataRow[] rows;
		private DataTable dietTable;
		private string classKey;
		private int begMonth;
		private int endMonth;

		public DateRangeEditor(string[] parsedrangeHeader, DataRow[] rows, DataTable dietTable, string classKey)
		{
			InitializeComponent();
			this.rows = rows;
			this.dietTable = dietTable;
			this.classKey = classKey;
			// The names must match monthNames exactly, in lower case; an unknown name gives -1 + 1
			// = 0. For "march" and "june", begMonth is 3 and endMonth is 6.
			begMonth = Array.IndexOf(monthNames, parsedrangeHeader[0]) + 1;
			endMonth = Array.IndexOf(monthNames, parsedrangeHeader[1]) + 1;
			// The last month is left out, so the second part always keeps at least one month. For
			// march-june the list is march, april, may; if begMonth is not below endMonth the list
			// stays empty and OK does nothing.
			for (int month = begMonth; month < endMonth; month++)
				this.cboSplit.Items.Add(monthNames[month - 1]);
			if (this.cboSplit.Items.Count > 0)
				this.cboSplit.SelectedIndex = 0;
			this.Text = "Split " + parsedrangeHeader[0] + "-" + parsedrangeHeader[1];
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblSplit = new System.Windows.Forms.Label();
			this.cboSplit = new System.Windows.Forms.ComboBox();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblSplit
			// 
			this.lblSplit.Location = new System.Drawing.Point(16, 16);
			this.lblSplit.Name = "lblSplit";
			this.lblSplit.Size = new System.Drawing.Size(120, 16);
			this.lblSplit.TabIndex = 0;
			this.lblSplit.Text = "First part ends with:";
			// 
			// cboSplit
			// 
			this.cboSplit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSplit.Location = new System.Drawing.Point(136, 14);
			this.cboSplit.Name = "cboSplit";
			this.cboSplit.Size = new System.Drawing.Size(112, 21);
			this.cboSplit.TabIndex = 1;
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(88, 56);
			this.butOK.Name = "butOK";
			this.butOK.TabIndex = 2;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(176, 56);
			this.butCancel.Name = "butCancel";
			this.butCancel.TabIndex = 3;
			this.butCancel.Text = "Cancel";
			// 
			// DateRangeEditor
			// 
			this.AcceptButton = this.butOK;
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(264, 94);
			this.Controls.Add(this.lblSplit);
			this.Controls.Add(this.cboSplit);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DateRangeEditor";
			this.ResumeLayout(false);
		}
		#endregion

		private void butOK_Click(object sender, System.EventArgs e)
		{
			if (this.cboSplit.SelectedIndex < 0)
				return;
			// Choosing "april" (index 1) in march-june gives split 4, "march-april" and
			// "may-june": month number split, used as a zero-based index, names the month after
			// the split.
			int split = begMonth + this.cboSplit.SelectedIndex;
			string firstRange = monthNames[begMonth - 1] + "-" + monthNames[split - 1];
			string secondRange = monthNames[split] + "-" + monthNames[endMonth - 1];
			foreach (DataRow row in rows)
			{
				DataRow second = dietTable.NewRow();
				// All values are copied before the original row is changed, so the copy keeps
				// every other field as it was.
				second.ItemArray = row.ItemArray;
				second["fkMinDashMax"] = classKey;
				second["BegMonth"] = split + 1;
				second["EndMonth"] = endMonth;
				second["MonthRange"] = secondRange;
				row["EndMonth"] = split;
				row["MonthRange"] = firstRange;
				dietTable.Rows.Add(second);
			}
			// Accepting changes marks the edited and added rows as unchanged in the table.
			dietTable.AcceptChanges();
			this.DialogResult = DialogResult.OK;
		}
	}
}
