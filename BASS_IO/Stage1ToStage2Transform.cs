/*
 * The string overload encodes its input as UTF-8 and parses it into an XPathDocument. It then goes
 * through the same cached stylesheet as the XmlDocument overload, and both overloads pass the same
 * parameter. The result is returned as a string or written to the caller's writer, which stays
 * open.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace BASS_IO
{
	/// <summary>
	/// Turns the parser's stage 1 XML into the stage 2 document with stage2Parser.xslt, which is
	/// loaded once and cached.
	/// </summary>
	public class Stage1ToStage2Transform
	{
		private static XslTransform xslt;

		public Stage1ToStage2Transform()
		{
		}
		public static XslTransform getTransformer()
		{
			if(xslt == null)
			{
				xslt = new XslTransform();
				xslt.Load(Application.StartupPath + "\\xml\\stage2Parser.xslt");
			}
			return xslt;
		}
		public static string doTransform(string xml)
		{
			StringWriter swOut = new StringWriter();
			XmlTextReader reader = new XmlTextReader(new MemoryStream((new System.Text.UTF8Encoding()).GetBytes(xml)));
			// With no resolver, the reader does not fetch external DTDs or entities while parsing.
			reader.XmlResolver = null;
			doTransform(new XPathDocument(reader), swOut);
			return swOut.ToString();
		}
		public static void doTransform(XmlDocument xmlDoc, TextWriter outStream)
		{
			XsltArgumentList args = new XsltArgumentList();
			// The stylesheet parameter useFragment goes in the empty namespace as the text false.
			args.AddParam("useFragment", "", "false");
			getTransformer().Transform(xmlDoc, args, outStream, null);
		}
		public static void doTransform(XPathDocument xmlDoc, TextWriter outStream)
		{
			XsltArgumentList args = new XsltArgumentList();
			args.AddParam("useFragment", "", "false");
			getTransformer().Transform(xmlDoc, args, outStream, null);
		}
	}
}
