/*
 * Runs FileParser over example files and over small files written to the temp folder. The parser's
 * output goes into an XmlBuilder, and its text is loaded into an XmlDocument that each test
 * queries by XPath. parsePath asserts that the parse succeeded before loading, so a parser failure
 * shows up there rather than as a missing node.
 */
using System.IO;
using System.Xml;
using BASS_IO;
using Xunit;

/// <summary>
/// FileParser's stage-1 XML of the example files.
/// </summary>
public class ParserTests
{
	private static XmlDocument parse(string relative)
	{
		// Reads the example folder in place, one level above the startup folder, with no
		// ModelFolder copy.
		return parsePath(System.Windows.Forms.Application.StartupPath + "/../example/" + relative);
	}

	private static XmlDocument parsePath(string path)
	{
		XmlBuilder builder = new XmlBuilder();
		Assert.True(FileParser.parse(builder, path));
		XmlDocument doc = new XmlDocument();
		// LoadXml throws unless the builder's text is well-formed XML, which the file name in the
		// last test depends on.
		doc.LoadXml(builder.getXml());
		return doc;
	}

	[Fact]
	public void ACommentInsideAContinuedCommandBecomesTheNextLinesComment()
	{
		XmlNodeList parameters = parse("projects/demo/pcb.chm").SelectNodes("/file/exposure/param");
		Assert.Equal(3, parameters.Count);
		Assert.Equal("food_factor", parameters[2].SelectSingleNode("paramLabel").InnerText);
		Assert.Equal(" measured in spring", ((XmlElement)parameters[2]).GetAttribute("comment"));
	}

	[Fact]
	public void DataRowsKeepTheirCellsAndComments()
	{
		XmlNodeList rows = parse("projects/demo/temp.dat").SelectNodes("/file/dataBlock/dataRow");
		Assert.Equal(4, rows.Count);
		Assert.Equal(" \"ice\" on the lake", ((XmlElement)rows[1]).GetAttribute("comment"));
		Assert.Equal("5.0", rows[1].SelectSingleNode("rowCell[@num='2']").InnerText);
	}

	[Fact]
	public void ARowAfterACommentInsideTheDataStaysInTheDataBlock()
	{
		string path = Path.Combine(Path.GetTempPath(), "rows.dat");
		// The rows 1 4 and 2 5 sit on either side of a comment line; both must land in the data
		// block, with the comment in its own commentBlock.
		File.WriteAllText(path, "/1 month[-]\n/2 temp[c]\n/start_data\n1 4\n! thaw\n2 5\n");
		XmlDocument doc = parsePath(path);
		Assert.Equal(2, doc.SelectNodes("/file/dataBlock/dataRow").Count);
		Assert.Equal(" thaw", doc.SelectSingleNode("/file/commentBlock/commentline").InnerText);
	}

	[Fact]
	public void LinesTheParserCannotReadBecomeParseErrorsOfAFileThatStillLoads()
	{
		string path = Path.Combine(Path.GetTempPath(), "o'brien & sons");
		// The lines hold a bare slash, a tab-separated column, a column with no separator, and
		// values containing < and =; exactly three of them must become parseErr nodes.
		File.WriteAllText(path, "/\n/1\tweight[g]\n/2weight[g]\n/header fish < 1 year\n/physiological_parameters respiration[1/d]=0.01*w<1\n"
			+ "/fishery_parameters stocking(age[y],size[g]=20,season=may 1-may 15,frequency=1)[fish]=600\n");
		XmlDocument doc = parsePath(path);
		// The apostrophe and ampersand in the file name come back intact in the name attribute.
		Assert.Equal("o'brien & sons", ((XmlElement)doc.DocumentElement).GetAttribute("name"));
		Assert.Equal("weight", ((XmlElement)doc.SelectSingleNode("/file/dataColumnDef[@num='1']")).GetAttribute("name"));
		Assert.Equal(3, doc.SelectNodes("//parseErr").Count);
		Assert.Equal("fish < 1 year", doc.SelectSingleNode("/file/header/param").InnerText);
		Assert.Equal("0.01*w<1", doc.SelectSingleNode("//formula").InnerText);
	}
}
