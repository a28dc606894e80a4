using System;
using System.Collections;
using System.Text;

namespace BASS_IO
{
	/** 
	 * Class that encapsulates an xml fragment as a single String.
	 */
	public class XmlBuilder
	{
		public static string HEADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";

		//------------Instance Attributes------------
		private XmlBuilder link;
		/// <summary>
		/// Created lazily on the first attribute; Add throws if the same attribute name is given
		/// twice.
		/// </summary>
		private Hashtable attributes;
		private string elemName;
		private string content;
		/// <summary>
		/// The root holds only the XML header and never gets a closing tag.
		/// </summary>
		private bool root;			//flag for the root of an xml section
		private bool emptyElem;		//if the element is empty 

		private StringBuilder stringBldr;
		//------------------ACCESSORS--------------

		public XmlBuilder()
		{
			stringBldr = new StringBuilder(HEADER, 32000);
			link = null;
			root = true;
			emptyElem = false;
		}
		protected XmlBuilder(string elem)
		{
			link = null;
			content = string.Empty;
			emptyElem = true;

			stringBldr = new StringBuilder("<" + elem + ">", 1000);
			elemName = elem;
			root = false;
		}

		//------------Operations------------
		/** 
		 * Opens a new tag in the xml document.
		 * Subsequent beginTag and addAttribute operations will
		 * apply to this tag until endTag is called
		 */
		public void beginTag(string elemName)
		{
			// Calls go down the link chain to the innermost open element, so nested tags are built
			// depth first.
			if(link != null)
				link.beginTag(elemName);
			else
			{
				link = new XmlBuilder(elemName);
				emptyElem = false;
			}
		}
		/// <summary>
		/// The value is text and is encoded here; appendToValue takes markup as it is.
		/// </summary>
		public void setValue(string elemValue)
		{
			if(link != null)
				link.setValue(elemValue);
			else
			{
				content = FileParser.encodeLn(elemValue);
				emptyElem = false;
			}
		}
		public void appendToValue(string elemValue)
		{
			if(link != null)
				link.appendToValue(elemValue);
			else
			{
				if(content == null)
					content = elemValue;
				else 
					content += elemValue;
				emptyElem = false;
			}
		}
		public void addAttribute(string attName, string attVal)
		{
			if(link != null)
			{
				link.addAttribute(attName, attVal);
			}
			else
			{
				if(attributes == null)
				{
					attributes = new Hashtable();
					emptyElem = false;
				}
				// The value is text and is encoded here, so a quote, '&' or '<' keeps the markup whole.
				attributes.Add(attName, FileParser.encodeLn(attVal));
			}
		}
		public string getXml()
		{
			return stringBldr.ToString();
		}
		protected void writeAttributes()
		{
			if(attributes != null && attributes.Count > 0)
			{
				string attribStr = " ";
				foreach(string attName in attributes.Keys)
					attribStr = attribStr + attName + "=\"" + attributes[attName] + "\" ";
				// Attributes go before the first '>' in this element's own buffer, which is its
				// opening tag because child text is appended later.
				int index = stringBldr.ToString().IndexOf(">");
				stringBldr.Insert(index, attribStr);
			}
		}
		public bool endTag()
		{
			if(link != null)
			{
				// A child is merged into this buffer only once it reports itself closed; until
				// then this element stays open.
				if(link.endTag() == true)
				{
					this.stringBldr.Append(link.stringBldr.ToString());
					link = null;
				}
				return false;
			}
			else
			{
				//Close Tag unless it's the root!
				if(!root)
				{
					//Write attributes to XML
					this.writeAttributes();
					//write content, if any to XML
					if(content != string.Empty)
						stringBldr.Append(content);
					//Now close the element
					if(emptyElem == true)
						stringBldr.Replace(">", " />", 0, stringBldr.Length);
					else
						stringBldr.Append("</" + elemName + ">");
				}
				return true;
			}
		}

	}
}
