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
		XmlBuilder builder = new XmlBuilder();
		Assert.True(FileParser.parse(builder, System.Windows.Forms.Application.StartupPath + "/../example/" + relative));
		XmlDocument doc = new XmlDocument();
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
}
