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
	private ModelFolder folder = new ModelFolder();
	private Recorder recorder = new Recorder();
	private Form mdi;
	private string mru = Path.Combine(Application.StartupPath, "xml", "mru.xml");
	private string mruBefore;

	public StartTests()
	{
		mruBefore = File.ReadAllText(mru);
		bassEntryPoint.start();
		bassEntryPoint.controller.addObserver(recorder);
		mdi = bassEntryPoint.controller.getMDI();
		mdi.Show();
		Application.DoEvents();
	}

	public void Dispose()
	{
		mdi.Close();
		File.WriteAllText(mru, mruBefore);
		folder.Dispose();
	}

	[Fact]
	public void StartingJoinsTheControllerDOMManagerRunnerOpenerAndMainWindow()
	{
		Assert.IsType<MDIContainer>(mdi);
		Assert.Contains(folder.Root, mdi.Text);
		Assert.Same(mdi, bassStaticCommon.commonfeedBack);
		Assert.False(bassStaticCommon.splashScreenVisible);
		DirectoryView view = directoryView();
		Assert.Equal(new string[] {"community", "projects", "property", "fish"}, names(view.getTree().Nodes[0]));

		bassMessage validate = new bassMessage();
		validate.setProcedure(bassMessage.procedure.validateProject);
		validate.setProcedureParameter("projects\\demo\\demo.prj");
		validate.setSourceDataPath(new dataPath());
		bassEntryPoint.controller.accept(validate);
		Assert.NotNull(recorder.last(bassMessage.procedure.projectValidated));
	}

	[Fact]
	public void ANewRootIsLoadedAndAFolderThatIsNoModelFolderKeepsTheOldOne()
	{
		string second = Path.Combine(Path.GetDirectoryName(folder.Root), "second");
		Directory.Move(folder.Root, second);
		string nothing = Path.GetTempPath();
		File.WriteAllText(mru, "<MRU><MRUItems><VisibleText>" + nothing + "</VisibleText><HiddenTag>x</HiddenTag><Category>BASSRoot</Category></MRUItems>"
			+ "<MRUItems><VisibleText>" + second + "</VisibleText><HiddenTag>y</HiddenTag><Category>BASSRoot</Category></MRUItems></MRU>");
		((MDIContainer)mdi).addMenuRanges();
		MenuItem setRoot = mdi.Menu.MenuItems[0].MenuItems[0];

		setRoot.MenuItems[2].PerformClick();
		Assert.Contains(folder.Root, mdi.Text);
		Assert.Contains("BASS directory not found", recorder.errors()[0]);
		Assert.Equal(folder.Root, bassStaticCommon.bassRoot);
		Assert.Equal(folder.Root, bassStaticCommon.getBASSConfigDoc().SelectSingleNode("/bassconfig/bassRoot").InnerText);

		setRoot.MenuItems[3].PerformClick();
		Assert.EndsWith(second, mdi.Text);
		Assert.Equal(second, bassStaticCommon.bassRoot);
		DirectoryView view = directoryView();
		Assert.Equal(4, view.getTree().Nodes[0].Nodes.Count);
	}

	private DirectoryView directoryView()
	{
		foreach (Form child in mdi.MdiChildren)
			if (child is DirectoryView && !child.IsDisposed)
				return (DirectoryView)child;
		return null;
	}

	private static string[] names(TreeNode parent)
	{
		string[] result = new string[parent.Nodes.Count];
		for (int i = 0; i < result.Length; i++)
			result[i] = parent.Nodes[i].Text;
		return result;
	}
}
