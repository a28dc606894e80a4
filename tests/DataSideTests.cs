/*
 * Drives the data side only through the controller's accept method and checks its results against
 * the files of a model folder. A Recorder is registered as the controller's observer and catches
 * the messages sent back. xUnit builds a new instance for each test, so every test gets its own
 * folder, controller and recorder, and has the root loaded once by the constructor. The tests
 * check the tree returned for a transformed DOMdataRequest, the elements listed for an opened
 * file, the include report, and that saving writes a file whose parse equals the parse before.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using BASS_Controller;
using BASS_Interfaces;
using BASS_IO;
using Xunit;

/// <summary>
/// The data side as the program joins it: the controller, which makes the DOM manager, and the
/// example model folder loaded through setBASSRoot.
/// </summary>
public class DataSideTests : IDisposable
{
	private ModelFolder folder = new ModelFolder();
	private bassController controller = new bassController();
	/// <summary>
	/// Observer of the controller; tests read the latest reply of a procedure with last and the
	/// failures with errors.
	/// </summary>
	private Recorder recorder = new Recorder();

	public DataSideTests()
	{
		// Registered before the first send, so the replies to setBASSRoot, errors included, reach
		// the recorder and the tests' Assert.Empty checks also cover the load.
		controller.addObserver(recorder);
		send(bassMessage.procedure.setBASSRoot, folder.Root, new dataPath());
	}

	public void Dispose()
	{
		folder.Dispose();
	}

	/// <summary>
	/// Short for the static Recorder.send with this instance's controller, for messages that need
	/// only a procedure, a parameter string and a source path.
	/// </summary>
	private void send(bassMessage.procedure p, string parameter, dataPath source)
	{
		Recorder.send(controller, p, parameter, source);
	}

	/// <summary>
	/// XPath of the demo project, in the form the transformed tree gives as a node's path
	/// attribute.
	/// </summary>
	private const string demo = "//bass:directory[@name='projects']/bass:directory[@name='demo']/bass:project[@name='demo.prj']";

	[Fact]
	public void LoadsTheFolderAndReturnsItsTree()
	{
		// The load done in the constructor must have raised no error before the tree is read.
		Assert.Empty(recorder.errors());
		XmlDocument xslt = new XmlDocument();
		// The style sheet is read from the xml folder under the application's startup path, so
		// that file has to be present there when the tests run.
		xslt.Load(System.Windows.Forms.Application.StartupPath + "/xml/extractDirView.xslt");
		dataPath marker = new dataPath();
		marker.fileKind = dataPath.kindOfFile.root;
		bassMessage req = new bassMessage();
		req.setProcedure(bassMessage.procedure.DOMdataRequest);
		req.setProcedureParameter("//bass:bass");
		req.setSourceDataPath(marker);
		// With transform on and a style sheet set, the reply holds the transform's output: node
		// elements carrying name and path attributes, as the asserts below read them.
		req.setShouldTransform(true);
		req.setStyleSheet(xslt);
		controller.accept(req);

		XmlDocument tree = recorder.last(bassMessage.procedure.DOMdataRequestResult).getMessageData();
		XmlElement prj = (XmlElement)tree.SelectSingleNode("//node[@name='demo.prj']");
		Assert.Equal(demo, prj.GetAttribute("path"));
		Assert.Equal(4, tree.DocumentElement.ChildNodes.Count);
		Assert.NotNull(tree.SelectSingleNode("//node[@name='fish']/node[@name='trout.fsh']"));
	}

	[Fact]
	public void ARootWhosePathHoldsAnAmpersandIsKeptInTheSettings()
	{
		// Moves the root to a path ending in " & co" and loads it, so the path has to be kept as
		// text in the settings XML and read back unchanged.
		string root = folder.Root + " & co";
		Directory.Move(folder.Root, root);
		send(bassMessage.procedure.setBASSRoot, root, new dataPath());
		Assert.Equal(root, ModelFolder.config.DocumentElement.LastChild.InnerText);
		Assert.Empty(recorder.errors());
		// Runs only if both asserts pass, and puts the folder back under the path the folder
		// object made.
		Directory.Move(root, folder.Root);
	}

	[Fact]
	public void OpensAFileListsItsElementsAndSavesItAsItWas()
	{
		// The comparison is of parser output, so two files that parse alike pass even if their raw
		// text differs.
		string before = parsed(folder.file("fish/trout.fsh"));
		dataPath trout = new dataPath("//bass:directory[@name='fish']/bass:fish[@name='trout.fsh']");
		send(bassMessage.procedure.openFile, null, trout);
		send(bassMessage.procedure.loadFileElements, null, trout.Clone());
		XmlDocument elements = recorder.last(bassMessage.procedure.fileElementsInserted).getMessageData();
		// Assert.Equal on arrays compares by position, so the elements must come in this order:
		// status and references before the file's own commands.
		Assert.Equal(new string[] {"status", "references", "commentBlock", "common_name", "compositional_parameters", "physiological_parameters"},
			names(elements.DocumentElement));

		// Saved with no edit in between, so the file must parse exactly as it did before it was
		// opened.
		send(bassMessage.procedure.saveFile, null, trout.Clone());
		Assert.Empty(recorder.errors());
		Assert.Equal(before, parsed(folder.file("fish/trout.fsh")));
	}

	[Fact]
	public void SavingEveryFileKeepsWhatItSaid()
	{
		// files and paths are parallel arrays: entry i of each names one file, once relative to
		// the root and once as its XPath, where the element name follows the kind (.fsh fish, .prp
		// chemicalProperty, .dat datFile).
		string[] files = {"fish/trout.fsh", "fish/perch.fsh", "fish/pike.fsh", "community/lake.cmm", "community/river.cmm",
			"property/pcb.prp", "projects/demo/demo.prj", "projects/demo/pcb.chm", "projects/demo/temp.dat"};
		string[] paths = {"//bass:directory[@name='fish']/bass:fish[@name='trout.fsh']",
			"//bass:directory[@name='fish']/bass:fish[@name='perch.fsh']",
			"//bass:directory[@name='fish']/bass:fish[@name='pike.fsh']",
			"//bass:directory[@name='community']/bass:community[@name='lake.cmm']",
			"//bass:directory[@name='community']/bass:community[@name='river.cmm']",
			"//bass:directory[@name='property']/bass:chemicalProperty[@name='pcb.prp']",
			demo,
			"//bass:directory[@name='projects']/bass:directory[@name='demo']/bass:chemicalExposure[@name='pcb.chm']",
			"//bass:directory[@name='projects']/bass:directory[@name='demo']/bass:datFile[@name='temp.dat']"};
		for (int i = 0; i < files.Length; i++)
		{
			string before = parsed(folder.file(files[i]));
			// Emptying the file first means the later parse can equal before only if saveFile
			// writes the whole file out again from the data loaded with the root.
			File.WriteAllText(folder.file(files[i]), "");
			send(bassMessage.procedure.saveFile, null, new dataPath(paths[i]));
			Assert.Equal(before, parsed(folder.file(files[i])));
		}
		Assert.Empty(recorder.errors());
	}

	/// <summary>
	/// Sends an untransformed DOMdataRequest with an empty source path and returns the data of the
	/// most recent DOMdataRequestResult the recorder holds.
	/// </summary>
	private XmlDocument request(string xpath)
	{
		send(bassMessage.procedure.DOMdataRequest, xpath, new dataPath());
		return recorder.last(bassMessage.procedure.DOMdataRequestResult).getMessageData();
	}

	[Fact]
	public void IncludesEndAtACycleAndEachOpenedFileKeepsReferencesThatFindTheirIncludes()
	{
		// trout and perch now include each other, a cycle, and demo includes a copy of pike whose
		// name holds a space.
		File.AppendAllText(folder.file("fish/trout.fsh"), "#include 'perch.fsh'\n");
		File.AppendAllText(folder.file("fish/perch.fsh"), "#include 'trout.fsh'\n");
		File.Copy(folder.file("fish/pike.fsh"), folder.file("fish/2 pike.fsh"));
		File.AppendAllText(folder.file("projects/demo/demo.prj"), "#include '2 pike.fsh'\n");
		// Loads the root again so the appended includes are read.
		send(bassMessage.procedure.setBASSRoot, folder.Root, new dataPath());
		send(bassMessage.procedure.reportFoundsIncludes, null, new dataPath(demo));
		// The include report arrives as text in the parameter of a DOMdataRequestResult, one file
		// per line.
		string found = recorder.last(bassMessage.procedure.DOMdataRequestResult).getProcedureParameter();
		Assert.Contains("\n    ---fish/trout.fsh\n", found);
		// No fish entry one dash deeper, so the cycle stops the chain instead of repeating trout
		// and perch.
		Assert.DoesNotContain("----fish/", found);
		Assert.Contains("\n2 pike.fsh\n  --temp.dat\n", found);

		foreach (string fish in new string[] {"trout.fsh", "perch.fsh"})
			send(bassMessage.procedure.openFile, null, new dataPath("//bass:directory[@name='fish']/bass:fish[@name='" + fish + "']"));
		Assert.Empty(recorder.errors());
		// Each reference's text is itself an XPath, which is sent back as a request below.
		XmlNodeList references = request("//bass:fish[@name='trout.fsh']/bass:references/bass:reference").DocumentElement.ChildNodes;
		Assert.Equal(2, references.Count);
		foreach (XmlNode reference in references)
		{
			XmlNodeList includes = request(reference.InnerText).DocumentElement.ChildNodes;
			Assert.All(includes.Cast<XmlNode>(), delegate(XmlNode include) { Assert.Equal("include", include.LocalName); });
			// Every node a reference finds is an include element, and one of them names trout.fsh.
			Assert.Contains(includes.Cast<XmlNode>(), delegate(XmlNode include) { return include.InnerText == "trout.fsh"; });
		}
	}

	/// <summary>
	/// Local names, so the bass prefix takes no part in the comparison; children are taken in
	/// document order.
	/// </summary>
	private static string[] names(XmlNode parent)
	{
		string[] result = new string[parent.ChildNodes.Count];
		for (int i = 0; i < result.Length; i++)
			result[i] = parent.ChildNodes[i].LocalName;
		return result;
	}

	private static string parsed(string path)
	{
		XmlBuilder builder = new XmlBuilder();
		// A file that no longer parses fails here instead of comparing as equal.
		Assert.True(FileParser.parse(builder, path));
		return builder.getXml();
	}
}
