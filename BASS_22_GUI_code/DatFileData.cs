/*
 * Holds timetable data in a DataSet whose tables come from an XML schema file. loadSetFromDoc
 * copies the children of a fragment's first element into the DataSet, and loadDocFromSet writes
 * the DataSet back out inside a new fragment. The order attribute read on load is kept in a field
 * and written back on output, and Clear rebuilds an empty DataSet from the schema.
 */
using System.IO;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Data;
using BASS_Interfaces;

namespace BASS_22_GUI_code
{
	/// <summary>
	/// Summary description for DatFileData.
	/// </summary>
	public class DatFileData
	{
		private DataSet dataset;
		private string schema;
		private string order;

		protected DatFileData()
		{}

		public DatFileData(string schemaPath)
		{
			this.setSchemaPath (schemaPath);
			this.initDS();
		}
		public void setSchemaPath (string path)
		{
			this.schema = path;
		}
		protected void initDS()
		{
			// With no schema file the dataset is left as it was, null on the first call, and the
			// load methods then return false or null.
			if (File.Exists (this.schema))
			{
				if (this.dataset != null)
					this.dataset.Dispose();
				this.dataset = new DataSet();
				try
				{
					this.dataset.ReadXmlSchema (this.schema);
				}
				catch (SecurityException)
				{
					// A schema that cannot be read leaves the dataset null rather than half built.
					this.dataset = null;
				}
				catch (DataException)
				{
					this.dataset = null;
				}
			}
		}
		public bool loadSetFromDoc(XmlDocument doc, string nodeLocalName) // doc is raw form fragment xmlp document, eltString is containing element's localName ie timetabledata
		{
			if (doc == null)
				return false;
			if (doc.DocumentElement == null || doc.DocumentElement.FirstChild == null || !doc.DocumentElement.FirstChild.HasChildNodes)
				return false;

			if (this.dataset != null)
			{
				if (this.dataset.Tables.Count > 0 && this.dataset.Tables[0].Rows.Count > 0)
					this.Clear();
				XmlDocument vDoc = new XmlDocument();
				XmlNode root = vDoc.CreateElement(this.dataset.Prefix, "timeTableData", this.dataset.Namespace);
				vDoc.AppendChild (root);
				// The order comes from the first timeTableData element found anywhere in doc; with
				// none, loading stops with false even after a Clear above.
				XmlElement ele = (XmlElement)doc.DocumentElement.SelectSingleNode("//bass:timeTableData", BASS_Interfaces.dataPath.getNamespaceManager());
				if (ele == null)
					return false;
				this.order = ele.GetAttribute ("order", ele.NamespaceURI);
				foreach (XmlNode node in doc.DocumentElement.FirstChild.ChildNodes) // really DocumentElement of underlying document
				{
					XmlNode newNode = vDoc.ImportNode (node, true);
					vDoc.DocumentElement.AppendChild (newNode);
				}
				// Writing the rebuilt element to a memory stream and reading it back lets ReadXml
				// fill the tables; IgnoreSchema keeps the schema loaded in initDS and discards
				// data that does not fit it.
				MemoryStream stream = new MemoryStream ();
				XmlTextWriter wr = new XmlTextWriter (stream, System.Text.Encoding.UTF8);
				vDoc.DocumentElement.WriteTo (wr);
				wr.Flush();
				stream.Position = 0;

				XmlTextReader reader = new XmlTextReader (stream);
				this.dataset.ReadXml (reader, XmlReadMode.IgnoreSchema);
				// AcceptChanges marks the loaded rows as unchanged, so only later edits count as
				// changes.
				this.dataset.AcceptChanges();
				return true;
			}
			return false;
		}
		public XmlDocument loadDocFromSet (string namespaceStr)
		{
			XmlDocument doc = new XmlDocument();
			if (this.dataset != null)
			{
				MemoryStream stream = new MemoryStream();
				this.dataset.WriteXml (stream, XmlWriteMode.IgnoreSchema);
				stream.Flush();
				stream.Position = 0;

				XmlDocument tempDoc = new XmlDocument ();
				tempDoc.Load (stream);

				XmlNode root = doc.CreateElement(dataPath.XMLPREFIX, "fragment", namespaceStr);
				((XmlElement)root).SetAttribute("xmlns:" + dataPath.XMLPREFIX, namespaceStr);

				doc.AppendChild (root);

				XmlNode fn = doc.ImportNode (tempDoc.DocumentElement, true);
				doc.DocumentElement.AppendChild(fn);
				((XmlElement)doc.DocumentElement.FirstChild).SetAttribute ("order", namespaceStr, this.order);

				return doc;
			}
			return null;
		}
		public DataSet getDataSet()
		{
			return this.dataset;
		}
		public string getDataMember()
		{
			if (this.dataset != null && this.dataset.Tables.Count > 0)
				return this.dataset.Tables[0].TableName;
			else
				return string.Empty;
		}
		public void Clear()
		{
			this.initDS();
		}
	}
}
