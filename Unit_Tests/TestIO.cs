using System;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;

using DOM_Manager;
using BASS_IO;
using BASS_Controller;

namespace Unit_Tests
{
	/// <summary>
	/// Test the IO pipeline.
	/// </summary>
	public class TestIO
	{
		private DOM_Manager.bassDOMmanager dm;

		public TestIO()
		{
			// Building a DM_test_controller first runs the directory export.
			dm = new bassDOMmanager(new DM_test_controller());
			testParseStage2();
		}
		
		/// <summary>
		/// Parse the given filestructure to XML
		/// </summary>
		public String testParseStage1()
		{
			XmlBuilder builder = new XmlBuilder();
			bool result = FileParser.parse(builder, "..\\..\\alewife.fsh");
			if(result)
			{		
				UTF8Encoding encoding = new UTF8Encoding(true);
				byte[] writeresult = encoding.GetBytes(builder.getXml()); 
				using (FileStream SourceStream = File.Open("..\\..\\parseout.xml", FileMode.Create)) 
				{ 
					SourceStream.Write(writeresult, 0, writeresult.Length); 
				}

				// Test the string output method.
				return builder.getXml();		
			}	
			// A failed parse returns null, which testParseStage2 reports.
			return null;
		}

		public void testParseStage2()
		{
			String xml = testParseStage1();
			// A failed parse is reported, not handed to transform.
			if(xml == null)
			{
				Console.WriteLine("failed!!");
				return;
			}
			XmlDocument xmldom = transform(xml);
			if(!dm.validateDoc(xmldom))
				Console.WriteLine("failed!!");
			Console.WriteLine("done");
		}

		public XmlDocument transform(String stage1xml)
		{
			XmlDocument doc = new XmlDocument();
			// A null resolver stops the document from fetching external DTDs or entities while
			// loading.
			doc.XmlResolver = null;
			XslTransform xslt = new XslTransform();
			xslt.Load("..\\..\\..\\xml\\stage2Parser.xslt");

			XmlDocument parsedXml = new XmlDocument();
			parsedXml.XmlResolver = null;
			parsedXml.LoadXml(stage1xml);

			// Opening with FileMode.Create and closing at once empties the file, so the AppendText
			// below writes into an empty file instead of after old output.
			using (new FileStream("..\\..\\xsltOUT.xml", FileMode.Create))
			{
			}
			// The writer is closed before doc.Load reads the same file back, or the read may miss
			// buffered output; it is closed as well when the transform throws.
			using (StreamWriter xmlwrite = File.AppendText("..\\..\\xsltOUT.xml"))
			{
				xslt.Transform(parsedXml, null, xmlwrite, null);
				xmlwrite.Flush();
			}
			
			doc.Load("..\\..\\xsltOUT.xml");

			return doc;
		}

		public static void Main(string[] args)
		{
			new TestIO();
		}
	}
}
