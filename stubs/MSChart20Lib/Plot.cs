// Stand-in for the MSChart ActiveX control's interop type of the same name (stubs/, see README).
using System.Windows.Forms;

namespace MSChart20Lib
{
	/// <summary>
	/// The plot area: its two axes and its series. Every value-axis index gives the one Y axis.
	/// </summary>
	public class Plot
	{
		private Axis xAxis;
		private Axis yAxis;
		private SeriesCollection seriesCollection = new SeriesCollection();

		public Plot(Control chart)
		{
			xAxis = new Axis(chart);
			yAxis = new Axis(chart);
		}

		public Axis get_Axis(VtChAxisId axisID, object index)
		{
			return axisID == VtChAxisId.VtChAxisIdX ? xAxis : yAxis;
		}

		public SeriesCollection SeriesCollection
		{
			get { return seriesCollection; }
		}
	}
}
