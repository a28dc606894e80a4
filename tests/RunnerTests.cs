/*
 * Drives a projectValidatorRunner through a bare bassController. Each test gets a fresh example
 * copy and a controller with the runner and a Recorder as observers, sends one message through
 * Recorder.send, and checks what the recorder kept. Field initializers run in declaration order
 * before the constructor, so the ModelFolder has set bassRoot to its copy before the controller is
 * built. The run test also plots that run's output with PlotForm.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BASS_Controller;
using BASS_Interfaces;
using BASSPlotFish;
using Xunit;

/// <summary>
/// The runner of the model's outside programs, registered with the controller as the program
/// registers it, on the example project; the paths are what the directory view sends.
/// </summary>
public class RunnerTests : IDisposable
{
	private ModelFolder folder = new ModelFolder();
	private bassController controller = new bassController();
	private Recorder recorder = new Recorder();
	/// <summary>
	/// Uses backslash separators, as the directory view sends them.
	/// </summary>
	private const string demo = "projects\\demo\\demo.prj";

	public RunnerTests()
	{
		controller.addObserver(new projectValidatorRunner(controller));
		controller.addObserver(recorder);
	}

	public void Dispose()
	{
		folder.Dispose();
	}

	private void send(bassMessage.procedure p, string project)
	{
		// The project path serves both as the message parameter and as its source dataPath.
		Recorder.send(controller, p, project, new dataPath(project));
	}

	[Fact]
	public void ValidatingTheExampleProjectValidatesIt()
	{
		send(bassMessage.procedure.validateProject, demo);
		Assert.Equal("PROJECT VALIDATED", recorder.last(bassMessage.procedure.projectValidated).getProcedureParameter());
		Assert.Null(recorder.last(bassMessage.procedure.projectNotValidated));
		Assert.Contains("sediment.dat", recorder.last(bassMessage.procedure.warningReport).getProcedureParameter());
	}

	[Fact]
	public void AMissingIncludeFailsTheValidationWithItsError()
	{
		// The broken project includes one fish file that exists in the copy and one that does not.
		File.WriteAllText(folder.file("projects/demo/broken.prj"), "#include 'trout.fsh'\n#include 'nothere.fsh'\n");
		send(bassMessage.procedure.validateProject, "projects\\demo\\broken.prj");
		Assert.Contains("ERROR: included file nothere.fsh not found (broken.prj)", recorder.texts(bassMessage.procedure.projectValidationError));
		Assert.Equal("PROJECT VALIDATION FAILED", recorder.last(bassMessage.procedure.projectNotValidated).getProcedureParameter());
		Assert.Null(recorder.last(bassMessage.procedure.projectValidated));
	}

	[Fact]
	public void AMessageFileThatCannotBeReadIsReported()
	{
		// The project folder does not exist; the error report must name none.msg, the message file
		// named after the project.
		send(bassMessage.procedure.validateProject, "projects\\nowhere\\none.prj");
		Assert.Contains("none.msg", recorder.last(bassMessage.procedure.errorReport).getProcedureParameter());
	}

	[Fact]
	public void RunningWritesTheOutputThePlotWindowPlots()
	{
		send(bassMessage.procedure.startModel, demo);
		Assert.True(File.Exists(folder.file("projects/demo/demo.msg")));
		Assert.Contains("rainbow_trout", File.ReadAllText(folder.file("projects/demo/demo.bss")));

		// Feedback is built first because its constructor registers it in bassStaticCommon as the
		// main window and the feedback target that the plot window reports to.
		using (Feedback feedback = new Feedback())
		using (PlotForm plot = new PlotForm(folder.file("projects/demo/demo.xml")))
		{
			Assert.True(plot.doPlotting(true));
			AxMSChart20Lib.AxMSChart chart = (AxMSChart20Lib.AxMSChart)plot.Controls["axMSChart1"];
			Assert.Equal(2, chart.Plot.SeriesCollection.Count());
			// The demo output gives two series over 120 rows, with column 1 labelled yellow_perch.
			Assert.Equal(120, chart.DataGrid.RowCount);
			Assert.Equal("yellow_perch", chart.DataGrid.getColumnLabel(1));
		}
		using (Feedback feedback = new Feedback())
		using (PlotForm plot = new PlotForm(folder.file("projects/demo/none.xml")))
		{
			// doPlotting blocks on a modal message box for the missing file, so the timer that
			// presses OK must be armed before the call.
			Program.answer(delegate(Form message) { Program.press(message, "OK"); });
			Assert.False(plot.doPlotting(true));
		}
	}

	/// <summary>
	/// The main window's part for the plot window: where it reports its progress.
	/// </summary>
	private class Feedback : Form, iBASSFeedback
	{
		public Feedback()
		{
			bassStaticCommon.publicMDI = this;
			bassStaticCommon.commonfeedBack = this;
		}
		public void sendParsingFeedback(string filename) {}
		public void feedbackFinished() {}
		public void setStatusBar() {}
	}
}
