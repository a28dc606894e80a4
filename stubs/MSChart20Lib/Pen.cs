// Stand-in for the MSChart ActiveX control's interop type of the same name (stubs/, see README).
namespace MSChart20Lib
{
	/// <summary>
	/// The line of one series; Width is in the control's units, about ten to a pixel.
	/// </summary>
	public class Pen
	{
		private float width = 10;

		public float Width
		{
			get { return width; }
			set { width = value; }
		}
	}
}
