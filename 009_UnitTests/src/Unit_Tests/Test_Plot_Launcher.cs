namespace Unit_Tests
{
	public class Test_Plot_Launcher
	{
		public void OpenPlotForm()
		{
			
		}
		
		/// <summary>
		/// The constructor opens the plot form, so creating an instance is enough to run it.
		/// </summary>
		public Test_Plot_Launcher()
		{
			OpenPlotForm();
		}
		public static void Main()
		{
			Test_Plot_Launcher bplt = new Test_Plot_Launcher();

		}
		
		
	}
}
