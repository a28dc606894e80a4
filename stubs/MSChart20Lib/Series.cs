// Stand-in for the MSChart ActiveX control's interop type of the same name (stubs/, see README).
namespace MSChart20Lib
{
	/// <summary>
	/// One plotted column of the chart's data.
	/// </summary>
	public class Series
	{
		private Pen pen = new Pen();

		public Pen Pen
		{
			get { return pen; }
		}
	}
}
