// Stand-in for the MSChart ActiveX control's interop type of the same name (stubs/, see README).
using System.Windows.Forms;

namespace MSChart20Lib
{
	/// <summary>
	/// A text drawn on the chart; setting it repaints the chart.
	/// </summary>
	public class Title
	{
		private Control owner;
		private string text = string.Empty;

		public Title(Control chart)
		{
			owner = chart;
		}

		public string Text
		{
			get { return text; }
			set
			{
				text = value == null ? string.Empty : value;
				owner.Invalidate();
			}
		}
	}
}
