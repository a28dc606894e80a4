// Stand-in for the MSChart ActiveX control's interop type of the same name (stubs/, see README).
using System.Windows.Forms;

namespace MSChart20Lib
{
	/// <summary>
	/// One axis of the chart, with its title.
	/// </summary>
	public class Axis
	{
		private Title axisTitle;

		public Axis(Control chart)
		{
			axisTitle = new Title(chart);
		}

		public Title AxisTitle
		{
			get { return axisTitle; }
		}
	}
}
