using System;
using System.Drawing;
using System.Windows.Forms;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// A DataGrid column whose cells are edited with a combo box (ColumnComboBox), placed over the
	/// cell being edited; the chosen text goes into the row when the choice changes or the combo
	/// box loses the focus.
	/// </summary>
	public class DataGridComboBoxColumn : DataGridTextBoxColumn
	{
		public ComboBox ColumnComboBox;
		private CurrencyManager source;
		private int editingRow = -1;
		private DataGrid grid;

		public DataGridComboBoxColumn() : base()
		{
			ColumnComboBox = new ComboBox();
			ColumnComboBox.Visible = false;
			ColumnComboBox.SelectedIndexChanged += new EventHandler(this.ColumnComboBox_Changed);
			ColumnComboBox.Leave += new EventHandler(this.ColumnComboBox_Changed);
		}

		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);
			if (readOnly || this.ReadOnly || !cellIsVisible || this.TextBox.Parent == null)
				return;
			if (grid == null)
			{
				grid = (DataGrid)this.TextBox.Parent;
				grid.Controls.Add(ColumnComboBox);
				grid.Scroll += new EventHandler(this.grid_Scroll);
			}
			this.source = source;
			editingRow = -1;
			object value = GetColumnValueAtRow(source, rowNum);
			string text = (value == null || value == DBNull.Value) ? string.Empty : value.ToString();
			if (ColumnComboBox.Items.Contains(text))
				ColumnComboBox.SelectedItem = text;
			else
				ColumnComboBox.Text = text;
			editingRow = rowNum;
			this.TextBox.Visible = false;
			ColumnComboBox.Bounds = bounds;
			ColumnComboBox.Visible = true;
			ColumnComboBox.BringToFront();
			ColumnComboBox.Focus();
		}

		protected override void ConcedeFocus()
		{
			commitComboValue();
			ColumnComboBox.Visible = false;
			base.ConcedeFocus();
		}

		private void ColumnComboBox_Changed(object sender, EventArgs e)
		{
			commitComboValue();
		}

		private void grid_Scroll(object sender, EventArgs e)
		{
			commitComboValue();
			ColumnComboBox.Visible = false;
		}

		/// <summary>
		/// Writes the combo box's text into the row being edited, unless the column is read-only.
		/// </summary>
		private void commitComboValue()
		{
			if (editingRow < 0 || this.ReadOnly || editingRow >= source.Count)
				return;
			object value = GetColumnValueAtRow(source, editingRow);
			if (value == null || value == DBNull.Value || !value.Equals(ColumnComboBox.Text))
			{
				SetColumnValueAtRow(source, editingRow, ColumnComboBox.Text);
				this.Invalidate();
			}
		}
	}
}
