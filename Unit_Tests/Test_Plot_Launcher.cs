using System;
using System.Windows.Forms;
using BASS_Interfaces;
using BASS_22_GUI_code;

namespace Unit_Tests
{
	public class Test_Plot_Launcher
	{
		/// <summary>
		/// The output of the example project once it has been run.
		/// </summary>
		private string outputFile = Application.StartupPath + "\\..\\example\\projects\\demo\\demo.xml";

		public void OpenPlotForm()
		{
			// The plot window reports its progress to the main window; a splash screen, which
			// takes the feedback, stands in for it.
			bassStaticCommon.publicMDI = new SplashScreen();
			BASSPlotFish.PlotForm plot = new BASSPlotFish.PlotForm(outputFile);
			plot.doPlotting(true);
			Application.Run(plot);
		}
		
		/// <summary>
		/// The constructor opens the plot form, so creating an instance is enough to run it.
		/// </summary>
		public Test_Plot_Launcher()
		{
			OpenPlotForm();
		}
		[STAThread]
		public static void Main()
		{
			new Test_Plot_Launcher();

		}
		
		
	}
}
