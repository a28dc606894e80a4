/*
 * Drives the directory view's jobs in a Program built anew for each test, mostly by selecting a
 * node and clicking a named menu item through program.click, then typing a name where the job asks
 * for one. Results are checked on disk through the program's folder, in the tree through
 * program.names and program.node, in the Enabled state of menu items, and in errors the recorder
 * kept. Some jobs are sent as messages rather than clicked. Two private helpers use reflection:
 * one reads a private field of DirectoryView, the other raises the tree's protected key handlers.
 * Two tests start notepad and OutputClient and stop them again.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BASS_FORM_LIBRARY;
using BASS_Interfaces;
using BASSPlotFish;
using Xunit;

/// <summary>
/// The directory view's jobs, each through its menu item as the user clicks it (or the message
/// its handler sends, where the handler first asks the user to confirm), in the program as Main
/// joins it.
/// </summary>
public class DirectoryJobsTests : IDisposable
{
	private Program program = new Program();

	public void Dispose()
	{
		program.Dispose();
	}

	private bool enabled(string key)
	{
		// The key is a menu item name, such as run or newFsh, looked up in the view's menu item
		// table.
		return ((MenuItem)program.view.getMenuItems()[key]).Enabled;
	}

	private object field(string name)
	{
		// For controls the view does not expose; GetField gives null for a misspelt name, and
		// GetValue then throws.
		return typeof(DirectoryView).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(program.view);
	}

	[Fact]
	public void BrowsingOpensAViewWhoseMenusFollowTheSelection()
	{
		// Picked by index: the first item of the MDI form's second top-level menu opens the view,
		// so reordering those menus breaks this line.
		program.mdi.Menu.MenuItems[1].MenuItems[0].PerformClick();
		Assert.Equal(new string[] {"demo"}, program.names("projects"));

		program.view.getTree().SelectedNode = program.node("demo.prj");
		Assert.True(enabled("validate") && enabled("run") && enabled("edit"));
		Assert.False(enabled("newFsh"));
		program.view.getTree().SelectedNode = program.node("fish");
		Assert.True(enabled("newFsh"));
		Assert.False(enabled("edit") || enabled("validate"));
		program.view.getTree().SelectedNode = program.node("demo");
		// A project folder leaves the private mnuAddPrjDir2 item disabled, read through field.
		Assert.False(((MenuItem)field("mnuAddPrjDir2")).Enabled);

		// Copying trout and pasting it into fish under the name cod.fsh makes a fourth fish, which
		// shows only after refresh rereads the folder.
		program.send(bassMessage.procedure.copyFile, null, new dataPath(fish + "/bass:fish[@name='trout.fsh']"));
		program.send(bassMessage.procedure.pasteFile, "cod.fsh", new dataPath(fish));
		program.click("fish", "refresh");
		Assert.Equal(new string[] {"cod.fsh", "perch.fsh", "pike.fsh", "trout.fsh"}, sorted(program.names("fish")));
		// Same checks the very node object, so refreshing must leave the fish node itself
		// selected.
		Assert.Same(program.node("fish"), program.view.getTree().SelectedNode);
	}

	private const string fish = "//bass:directory[@name='fish']";
	private const string projects = "//bass:directory[@name='projects']";

	/// <summary>
	/// Sorts in place and returns the same array, so tree names can be compared without regard to
	/// their order.
	/// </summary>
	private static string[] sorted(string[] names)
	{
		Array.Sort(names);
		return names;
	}

	[Fact]
	public void CopyCutAndPasteAFileAndCopyItsName()
	{
		program.click("trout.fsh", "copy");
		// Two pastes of one copy: the first keeps the name, and the second, finding trout.fsh
		// already in demo, gets copy_of_ in front with the same content.
		program.click("demo", "paste");
		program.click("demo", "paste");
		Assert.Contains("trout.fsh", program.names("demo"));
		Assert.Contains("copy_of_trout.fsh", program.names("demo"));
		Assert.Contains("/common_name rainbow_trout", File.ReadAllText(program.folder.file("projects/demo/copy_of_trout.fsh")));

		// Cut and paste moves the file: it exists only under community afterwards.
		program.click("perch.fsh", "cut");
		program.click("community", "paste");
		Assert.True(File.Exists(program.folder.file("community/perch.fsh")));
		Assert.False(File.Exists(program.folder.file("fish/perch.fsh")));
		Assert.Equal(new string[] {"lake.cmm", "perch.fsh", "river.cmm"}, sorted(program.names("community")));

		program.click("lake.cmm", "copyName");
		// copyName puts the bare file name, not its path, on the clipboard.
		Assert.Equal("lake.cmm", Clipboard.GetText());
	}

	[Fact]
	public void DeleteAFileAndAProjectFolder()
	{
		program.view.getTree().SelectedNode = program.node("perch.fsh");
		Assert.True(program.view.isSelectionDeletable());
		// The node's Tag, its XPath, serves as both the message parameter and the source path.
		program.send(bassMessage.procedure.deleteFile, (string)program.node("perch.fsh").Tag, new dataPath((string)program.node("perch.fsh").Tag));
		Assert.False(File.Exists(program.folder.file("fish/perch.fsh")));

		// Removes demo with all its files; projects is refreshed before its children are read.
		program.send(bassMessage.procedure.deleteProjectDir, projects + "/bass:directory[@name='demo']", new dataPath(projects + "/bass:directory[@name='demo']"));
		Assert.False(Directory.Exists(program.folder.file("projects/demo")));
		program.click("projects", "refresh");
		// perch is already gone from fish after the first delete, leaving pike and trout.
		Assert.Equal(new string[] {"pike.fsh", "trout.fsh"}, program.names("fish"));
		Assert.Empty(program.names("projects"));
	}

	/// <summary>
	/// The key going down (OnKeyDown) or coming up (OnKeyUp) in the directory view's tree.
	/// </summary>
	private void key(string raise, Keys key)
	{
		typeof(Control).GetMethod(raise, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(program.view.getTree(), new object[] {new KeyEventArgs(key)});
	}

	[Fact]
	public void RenameAFileAndAProjectFolderButNotAFileThatIsOpen()
	{
		program.click("perch.fsh", "rename");
		program.type("walleye.fsh");
		// Typing the new name and releasing Enter ends the rename, which must not also open the
		// file in an editor.
		key("OnKeyUp", Keys.Enter);
		Assert.Null(program.window<InputFileEditor>());
		Assert.True(File.Exists(program.folder.file("fish/walleye.fsh")));
		Assert.Contains("walleye.fsh", program.names("fish"));

		program.click("demo", "rename");
		program.type("lake_run");
		// Renaming the folder keeps its files, so demo.prj is now found under lake_run.
		Assert.True(File.Exists(program.folder.file("projects/lake_run/demo.prj")));
		Assert.Equal(new string[] {"lake_run"}, program.names("projects"));

		program.view.getTree().SelectedNode = program.node("trout.fsh");
		// Enter going down over a selected file opens it, so the rename after it is refused and
		// trout.fsh stays.
		key("OnKeyDown", Keys.Enter);
		program.click("trout.fsh", "rename");
		program.type("salmon.fsh");
		Assert.True(File.Exists(program.folder.file("fish/trout.fsh")));
		Assert.Contains("Attempt to rename an open file. Close file first.", program.recorder.errors());
	}

	[Fact]
	public void AddANewFileOfEachKindAndAProjectFolder()
	{
		// Each row holds the menu item key, the node it is clicked on, the name typed, and where
		// the new file must appear under the root.
		string[][] added = {
			new string[] {"newPrj", "demo", "second.prj", "projects/demo/second.prj"},
			new string[] {"newCmm", "community", "marsh.cmm", "community/marsh.cmm"},
			new string[] {"newFsh", "fish", "bream.fsh", "fish/bream.fsh"},
			new string[] {"newPrp", "property", "dde.prp", "property/dde.prp"},
			new string[] {"newdat", "demo", "flow.dat", "projects/demo/flow.dat"},
			new string[] {"newChm", "demo", "dde.chm", "projects/demo/dde.chm"}};
		foreach (string[] file in added)
		{
			program.click(file[1], file[0]);
			program.type(file[2]);
			// Passing file[3] as the message makes a failure name the row that failed.
			Assert.True(File.Exists(program.folder.file(file[3])), file[3]);
			Assert.Contains(file[2], program.names(file[1]));
		}
		// Clicked on projects rather than a project, and makes a folder instead of a file.
		program.click("projects", "newprjdir");
		program.type("second_run");
		Assert.True(Directory.Exists(program.folder.file("projects/second_run")));
		Assert.Contains("second_run", program.names("projects"));
	}

	[Fact]
	public void DuplicateAProjectFolderThreeTimes()
	{
		for (int i = 0; i < 3; i++)
			program.click("demo", "clone");
		// Three clones of demo are named copy_of_demo, then copy_1_of_demo and copy_2_of_demo once
		// copy_of_demo exists.
		Assert.Equal(new string[] {"copy_1_of_demo", "copy_2_of_demo", "copy_of_demo", "demo"}, sorted(program.names("projects")));
		// The clone carries the folder's files along, here temp.dat into the third copy.
		Assert.True(File.Exists(program.folder.file("projects/copy_2_of_demo/temp.dat")));
		Assert.Empty(program.recorder.errors());
	}

	[Fact]
	public void ValidatingAProjectShowsItsResultInTheEventViewer()
	{
		program.click("demo.prj", "validate");
		ListView events = (ListView)program.window<BASS_22_GUI_code.EventViewer>().Controls["events"];
		// The last item in the events list is the newest; its second column holds the text.
		Assert.Contains("PROJECT VALIDATED", events.Items[events.Items.Count - 1].SubItems[1].Text);
		Assert.True(enabled("info"));
	}

	[Fact]
	public void RunningAProjectWithItsOptionsWritesItsFilesAndEnablesTheirMenus()
	{
		// OK stores the typed options in bassStaticCommon.commandLineOptions, and the dialog
		// starts from the current value.
		CommandLineOpts options = new CommandLineOpts(bassStaticCommon.commandLineOptions);
		options.Show();
		options.Controls["txtOptions"].Text = "-d 2";
		((Button)options.Controls["butOK"]).PerformClick();
		// info is off before any run; running writes demo.bss and demo.xml and enables info and
		// outputanalyzer.
		Assert.False(enabled("info"));
		program.click("demo.prj", "run");
		Assert.True(File.Exists(program.folder.file("projects/demo/demo.bss")));
		Assert.True(File.Exists(program.folder.file("projects/demo/demo.xml")));
		Assert.True(enabled("info") && enabled("outputanalyzer"));
	}

	[Fact]
	public void TheMessageAndSummaryFilesOpenInNotepad()
	{
		program.click("demo.prj", "run");
		// With demo.bss deleted and the selection moved off and back, the message toolbar button
		// still has to be enabled.
		File.Delete(program.folder.file("projects/demo/demo.bss"));
		program.view.getTree().SelectedNode = program.node("demo");
		program.view.getTree().SelectedNode = program.node("demo.prj");
		Assert.True(((ToolBarButton)field("tb_viewMessage")).Enabled);
		// A second run writes the files again before info and bss open them.
		program.click("demo.prj", "run");
		program.click("demo.prj", "info");
		program.click("demo.prj", "bss");
		Thread.Sleep(500);
		string[] notepads = Program.started("notepad.exe");
		// Stopped before the asserts, so no notepad stays open when one fails.
		Program.stop(notepads);
		Assert.Equal(2, notepads.Length);
		// IndexOf must be above 0, so a match at the very start of the entry would not count.
		Assert.Contains(notepads, line => line.IndexOf("demo\\demo.msg") > 0);
		Assert.Contains(notepads, line => line.IndexOf("demo\\demo.bss") > 0);
	}

	[Fact]
	public void TheOutputAnalyzerOpensThePlotWindowAndTheExternalAnalyzer()
	{
		program.click("demo.prj", "run");
		// One click both starts OutputClient.exe with the project's xml output and opens a
		// PlotForm with two chart series.
		program.click("demo.prj", "outputanalyzer");
		Thread.Sleep(500);
		string[] analyzers = Program.started("OutputClient.exe");
		Program.stop(analyzers);
		Assert.Single(analyzers);
		Assert.Contains("demo\\demo.xml", analyzers[0]);
		PlotForm plot = program.window<PlotForm>();
		Assert.Equal(2, ((AxMSChart20Lib.AxMSChart)plot.Controls["axMSChart1"]).Plot.SeriesCollection.Count());
	}
}
