using System.Data.Odbc;
using System.Xml.XPath;

namespace BASS_Interfaces
{
	public interface iDOMExtension
	{
		// Write a DataDOM to an XML DOM and save the file to specified path
		void writeDOMXMLDocument(string path);
	}
}
