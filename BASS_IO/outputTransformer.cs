/*
 * Writes an XmlDocument through bass-22.xsl, loaded from the application's xml folder on first use
 * and then reused. The output goes to a TextWriter, as FileWriter.writeFile does, or to a Stream.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;

namespace BASS_IO
{
	public class outputTransformer
	{
		private static XslTransform xslt;

		public outputTransformer()
		{
		}
		public static XslTransform getTransformer()
		{
			if(xslt == null)
			{
				xslt = new XslTransform();
				xslt.Load(Application.StartupPath + "\\xml\\bass-22.xsl");
			}
			return xslt;
		}
		public static void doTransform(XmlDocument xmlDoc, TextWriter outStream)
		{

			// No stylesheet arguments are passed.
			getTransformer().Transform(xmlDoc, null, outStream, null);
		}
		public static void doTransform(XmlDocument xmlDoc, Stream outStream)
		{

			getTransformer().Transform(xmlDoc, null, outStream, null);
		}
	}
}
