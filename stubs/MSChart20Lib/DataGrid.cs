// Stand-in for the MSChart ActiveX control's interop type of the same name (stubs/, see README).
using System.Windows.Forms;

namespace MSChart20Lib
{
	/// <summary>
	/// Row and column labels of the chart's data; rows and columns are 1-based.
	/// </summary>
	public class DataGrid
	{
		private Control owner;
		private string[] rowLabels = new string[0];
		private string[] columnLabels = new string[0];

		public DataGrid(Control chart)
		{
			owner = chart;
		}

		public short RowCount
		{
			get { return (short)rowLabels.Length; }
		}

		public void set_RowLabel(short row, short labelIndex, string label)
		{
			rowLabels[row - 1] = label;
			owner.Invalidate();
		}

		public void set_ColumnLabel(short column, short labelIndex, string label)
		{
			columnLabels[column - 1] = label;
			owner.Invalidate();
		}

		public string getRowLabel(int row)
		{
			return rowLabels[row];
		}

		public string getColumnLabel(int column)
		{
			return columnLabels[column];
		}

		/// <summary>
		/// New data brings back the default labels: none for rows, "C1".. for columns.
		/// </summary>
		public void reset(int rows, int columns)
		{
			rowLabels = new string[rows];
			columnLabels = new string[columns];
			for(int i = 0; i < columns; i++)
				columnLabels[i] = "C" + (i + 1);
		}
	}
}
