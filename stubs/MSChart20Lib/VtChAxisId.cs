// Stand-in for the MSChart ActiveX control's interop type of the same name (stubs/, see README).
namespace MSChart20Lib
{
	/// <summary>
	/// The chart's axes.
	/// </summary>
	public enum VtChAxisId
	{
		VtChAxisIdX,
		VtChAxisIdY
	}
}
