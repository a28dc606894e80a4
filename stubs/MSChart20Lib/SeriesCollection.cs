// Stand-in for the MSChart ActiveX control's interop type of the same name (stubs/, see README).
using System.Collections;

namespace MSChart20Lib
{
	/// <summary>
	/// One series per data column, 1-based as in the control.
	/// </summary>
	public class SeriesCollection
	{
		private ArrayList series = new ArrayList();

		public short Count()
		{
			return (short)series.Count;
		}

		public Series get__Item(object index)
		{
			return (Series)series[System.Convert.ToInt32(index) - 1];
		}

		public void reset(int count)
		{
			series.Clear();
			for(int i = 0; i < count; i++)
				series.Add(new Series());
		}
	}
}
