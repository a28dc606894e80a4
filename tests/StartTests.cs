/*
 * Starts the whole program through Program, then checks how its parts were joined and how the menu
 * for switching roots behaves. mru.xml lives beside the test binaries, outside the example copy.
 * Its text is therefore read after start and written back in Dispose, before Program closes the
 * forms and deletes the copy.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BASS_22_App;
using BASS_22_GUI_code;
using BASS_FORM_LIBRARY;
using BASS_Interfaces;
using Xunit;

/// <summary>
/// The program's own start (bassEntryPoint.start, without Application.Run) on the example folder.
/// </summary>
public class StartTests : IDisposable
{
	private Program program = new Program();
	private string mru = Path.Combine(Application.StartupPath, "xml", "mru.xml");
	private string mruBefore;

	public StartTests()
	{
		mruBefore = File.ReadAllText(mru);
	}

	public void Dispose()
	{
		File.WriteAllText(mru, mruBefore);
		program.Dispose();
	}

	[Fact]
	public void StartingJoinsTheControllerDOMManagerRunnerOpenerAndMainWindow()
	{
		Assert.IsType<MDIContainer>(program.mdi);
		Assert.Contains(program.folder.Root, program.mdi.Text);
		Assert.Same(program.mdi, bassStaticCommon.commonfeedBack);
		Assert.False(bassStaticCommon.splashScreenVisible);
		Assert.Same(program.mdi, program.view.MdiParent);
		Assert.Equal(new string[] {"community", "projects", "property", "fish"}, program.names("BASS_Root"));

		// Sent with an empty dataPath; a projectValidated reply shows that the start joined a
		// validator to the controller.
		program.send(bassMessage.procedure.validateProject, "projects\\demo\\demo.prj", new dataPath());
		Assert.NotNull(program.recorder.last(bassMessage.procedure.projectValidated));
	}

	[Fact]
	public void ANewRootIsLoadedAndAFolderThatIsNoModelFolderKeepsTheOldOne()
	{
		string root = program.folder.Root;
		// The copy is moved to a sibling under the same random folder, so ModelFolder.Dispose
		// still deletes it.
		string second = Path.Combine(Path.GetDirectoryName(root), "second");
		Directory.Move(root, second);
		string nothing = Path.GetTempPath();
		// Writes two BASSRoot entries: the temp folder, which is no model folder, then the moved
		// copy.
		File.WriteAllText(mru, "<MRU><MRUItems><VisibleText>" + nothing + "</VisibleText><HiddenTag>x</HiddenTag><Category>BASSRoot</Category></MRUItems>"
			+ "<MRUItems><VisibleText>" + second + "</VisibleText><HiddenTag>y</HiddenTag><Category>BASSRoot</Category></MRUItems></MRU>");
		((MDIContainer)program.mdi).addMenuRanges();
		// The test reads item 2 of this submenu as the temp-folder entry and item 3 as the moved
		// copy.
		MenuItem setRoot = program.mdi.Menu.MenuItems[0].MenuItems[0];

		setRoot.MenuItems[2].PerformClick();
		Assert.Contains(root, program.mdi.Text);
		Assert.Contains("BASS directory not found", program.recorder.errors()[0]);
		Assert.Equal(root, bassStaticCommon.bassRoot);
		// The failed switch leaves both the static root and the config's bassRoot on the old path.
		Assert.Equal(root, ModelFolder.config.SelectSingleNode("/bassconfig/bassRoot").InnerText);

		setRoot.MenuItems[3].PerformClick();
		Assert.EndsWith(second, program.mdi.Text);
		Assert.Equal(second, bassStaticCommon.bassRoot);
		Assert.Equal(4, program.names("BASS_Root").Length);

		string items = "";
		for (int i = 0; i < 10; i++)
			items += "<MRUItems><VisibleText>" + i + "</VisibleText><HiddenTag>" + i + "</HiddenTag><Category>BASSRoot</Category></MRUItems>";
		File.WriteAllText(mru, "<MRU>" + items + "</MRU>");
		typeof(MDIContainer).GetMethod("saveNewMRUMenuItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.Invoke(program.mdi, new object[] {"new", "new", "BASSRoot"});
		System.Xml.XmlDocument saved = new System.Xml.XmlDocument();
		saved.Load(mru);
		System.Xml.XmlNodeList tags = saved.SelectNodes("//HiddenTag");
		// Saving an eleventh entry into a list of ten drops the oldest, 0, and appends the new
		// one, giving tags 1 to 9 followed by new.
		Assert.Equal(new string[] {"1", "new"}, new string[] {tags[0].InnerText, tags[9].InnerText});
	}
}
