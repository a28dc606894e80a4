// Stand-in for the MSChart ActiveX control (AxMSChart20Lib.AxMSChart), which cannot run here
// (stubs/, see README): a 2-D line chart drawn with System.Drawing, one line per data column.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSChart20Lib;

namespace AxMSChart20Lib
{
	/// <summary>
	/// Draws ChartData as lines: rows are the X categories, columns the series, with the axis
	/// titles, the chart title and a legend from the column labels.
	/// </summary>
	public class AxMSChart : Control, ISupportInitialize
	{
		private static readonly Color[] lineColors = {Color.Blue, Color.Red, Color.Green, Color.DarkOrange,
			Color.Purple, Color.Brown, Color.Teal, Color.Magenta};
		private MSChart20Lib.Plot plot;
		private MSChart20Lib.Title title;
		private MSChart20Lib.DataGrid dataGrid;
		private double[,] data = new double[0, 0];
		private object dataSource;
		private AxHost.State ocxState;

		public AxMSChart()
		{
			plot = new MSChart20Lib.Plot(this);
			title = new MSChart20Lib.Title(this);
			dataGrid = new MSChart20Lib.DataGrid(this);
			BackColor = Color.White;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		public void BeginInit() {}

		public void EndInit() {}

		/// <summary>
		/// In this stub DataSource is only stored and plays no part in drawing, unlike the MSChart
		/// control, which charts a bound data source.
		/// </summary>
		public object DataSource
		{
			get { return dataSource; }
			set { dataSource = value; }
		}

		/// <summary>
		/// In this stub a set OcxState is only stored, unlike AxHost, which applies the saved state
		/// to the ActiveX control.
		/// </summary>
		public AxHost.State OcxState
		{
			get { return ocxState; }
			set { ocxState = value; }
		}

		public MSChart20Lib.Plot Plot
		{
			get { return plot; }
		}

		public MSChart20Lib.Title Title
		{
			get { return title; }
		}

		public MSChart20Lib.DataGrid DataGrid
		{
			get { return dataGrid; }
		}

		/// <summary>
		/// A double[rows, columns]; setting it resets the labels and makes one series per column.
		/// </summary>
		public object ChartData
		{
			get { return data; }
			set
			{
				data = (double[,])value;
				dataGrid.reset(data.GetLength(0), data.GetLength(1));
				plot.SeriesCollection.reset(data.GetLength(1));
				Invalidate();
			}
		}

		/// <summary>
		/// Puts a picture of the chart on the clipboard.
		/// </summary>
		public void EditCopy()
		{
			Bitmap picture = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1));
			DrawToBitmap(picture, new Rectangle(0, 0, picture.Width, picture.Height));
			Clipboard.SetDataObject(new DataObject(DataFormats.Bitmap, picture));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			int rows = data.GetLength(0);
			int columns = data.GetLength(1);
			SizeF titleSize = g.MeasureString(title.Text, Font);
			g.DrawString(title.Text, Font, Brushes.Black, (Width - titleSize.Width) / 2, 4);

			float legendWidth = 0;
			for(int c = 0; c < columns; c++)
				legendWidth = Math.Max(legendWidth, g.MeasureString(dataGrid.getColumnLabel(c), Font).Width + 24);
			Rectangle area = new Rectangle(70, 12 + (int)titleSize.Height, Width - 90 - (int)legendWidth, Height - 50 - (int)titleSize.Height);
			if(area.Width < 10 || area.Height < 10)
				return;

			double min = 0, max = 0;
			foreach(double v in data)
			{
				min = Math.Min(min, v);
				max = Math.Max(max, v);
			}
			if(max == min)
				max = min + 1;
			g.DrawRectangle(Pens.Black, area);
			g.DrawString(max.ToString("G4"), Font, Brushes.Black, area.Left - 50, area.Top - 6);
			g.DrawString(min.ToString("G4"), Font, Brushes.Black, area.Left - 50, area.Bottom - 6);
			string yTitle = plot.get_Axis(VtChAxisId.VtChAxisIdY, 1).AxisTitle.Text;
			g.TranslateTransform(2, area.Top + (area.Height + g.MeasureString(yTitle, Font).Width) / 2);
			g.RotateTransform(-90);
			g.DrawString(yTitle, Font, Brushes.Black, 0, 0);
			g.ResetTransform();
			string xTitle = plot.get_Axis(VtChAxisId.VtChAxisIdX, 1).AxisTitle.Text;
			g.DrawString(xTitle, Font, Brushes.Black, area.Left + (area.Width - g.MeasureString(xTitle, Font).Width) / 2, area.Bottom + 18);

			float step = rows > 1 ? (float)area.Width / (rows - 1) : 0;
			for(int r = 0; r < rows; r++)
				if(dataGrid.getRowLabel(r) != null)
					g.DrawString(dataGrid.getRowLabel(r), Font, Brushes.Black, area.Left + r * step, area.Bottom + 2);

			for(int c = 0; c < columns; c++)
			{
				Color color = lineColors[c % lineColors.Length];
				float penWidth = Math.Max(1, plot.SeriesCollection.get__Item(c + 1).Pen.Width / 10);
				using(System.Drawing.Pen line = new System.Drawing.Pen(color, penWidth))
				{
					PointF previous = PointF.Empty;
					for(int r = 0; r < rows; r++)
					{
						PointF point = new PointF(area.Left + r * step, area.Bottom - (float)((data[r, c] - min) / (max - min) * area.Height));
						if(r > 0)
							g.DrawLine(line, previous, point);
						previous = point;
					}
				}
				int legendTop = area.Top + c * 18;
				using(Brush swatch = new SolidBrush(color))
					g.FillRectangle(swatch, area.Right + 10, legendTop + 4, 10, 10);
				g.DrawString(dataGrid.getColumnLabel(c), Font, Brushes.Black, area.Right + 24, legendTop + 2);
			}
		}
	}
}
