/*
 * Edits the plot list of one command as a grid where each row is a plot, each boolean column is
 * one transform value from the command's transform_values config entry, and a Comments column
 * follows. initializeEditor builds the columns and fills plotvals, and dataArrived, which loops
 * over plotvals, needs that done first. dataArrived then ticks the cells named by each bass:plot
 * node and locks the row set. saveData reverses this, replacing every bass:plot with one node per
 * ticked age, weight or length cell, and transformValue maps between an entry's raw and trans
 * attributes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BASS_Interfaces;
using BASS_FORM_LIBRARY;

namespace BASS_22_GUI_code
{
	public class	Plots : StaticGrid
	{
		/// <summary>
		/// Created as a field initializer, so the form exists before the constructor registers this
		/// object as its callback and shows it.
		/// </summary>
		private BASS_FORM_LIBRARY._SuperEditorForm window = new GridForm();
		private string[] plotvals;

		public Plots()
		{        
			((GridForm)window).setObjectCallbackHandle(this);
			setWindow(window);
			window.Show();
		}		

		//I'll be using this multiple times, but if it works
		//then I'll stick with it
		private void setPlotVals(){
			// Copies each transform_values child's trans attribute in config order, so plotvals
			// holds the same names as the boolean grid columns.
			XmlNode XMLTransVals = getConfigData().SelectSingleNode("/bassconfig/command_editors/command[@name='"+getDataXPath().prefix+getDataXPath().bassCommand+"']/transform_values");
			int TransCount = 0;
			plotvals = new string[XMLTransVals.ChildNodes.Count];
			foreach(XmlNode transVal in XMLTransVals.ChildNodes){
				plotvals[TransCount] = transVal.Attributes.GetNamedItem("trans").Value;
				TransCount++;
			}
		}

		public override void initializeEditor()
		{
			base.initializeEditor ();
			DataTable plotsTable = getDataTab ();
			XmlNode XMLTransVals = getConfigData().SelectSingleNode("/bassconfig/command_editors/command[@name='"+getDataXPath().prefix+getDataXPath().bassCommand+"']/transform_values");
			// One boolean column per config entry, titled with its trans value; saveData later
			// reads the age, weight and length columns by these names.
			foreach(XmlNode transVal in XMLTransVals){
				plotsTable.Columns.Add(transVal.Attributes.GetNamedItem("trans").InnerText,
					typeof(bool));
			}
			plotsTable.Columns.Add("Comments");
			setPlotVals();
			((GridForm)window).setPlotCheckBoxStyle(plotvals,getDataXPath().bassCommand);
		}

		protected override void dataArrived ()
		{
			base.dataArrived ();
            XmlDocument XMLData = getDataXML();
			// The row whose Plot cell equals the node text gets true in the column named by the
			// trans value mapped from the node's awl attribute; a plot with no matching row is
			// ignored.
			foreach(XmlNode XMLplot in XMLData.SelectNodes("//bass:plot", dataPath.getNamespaceManager())){
				foreach(DataRow plot in getDataTab().Rows){
					if(plot["Plot"].Equals(XMLplot.InnerText))
					{
						foreach(string transVal in plotvals)
						{
							// A plot node without an awl attribute makes the Value read throw, and
							// the catch leaves that plot's cells unticked.
							try{
							if(transVal.Equals(transformValue(XMLplot.Attributes.GetNamedItem("awl").Value,true)))
								plot[transVal] = true;
							}
							catch(System.NullReferenceException)
							{
							}
						}
					}
				}
			}
			cleanUpNullValues ();

			//write the comment
			try
            {
                // The comment comes from the first child of the document's first node, trying
                // bass:comment and then an unprefixed comment; with neither, an empty comment is
                // set.
                XmlAttribute comment_attribute = XMLData.FirstChild.FirstChild.Attributes["bass:comment"];
                string comment = String.Empty;
                if (comment_attribute != null)
                    comment = comment_attribute.InnerText;
                else
                {
                    comment_attribute = XMLData.FirstChild.FirstChild.Attributes["comment"];
                    if (comment_attribute != null)
                        comment = comment_attribute.InnerText;
                }
                setCommandComment(comment);
            }
            catch(System.NullReferenceException)
            { }
			//tell the table that it can't have new inserts or deletions
			//it should be done after the table is populated.
			DataView rBaseDataTableView = new DataView(getDataTab());
			rBaseDataTableView.Table.Select();
			// Rows can be neither added nor deleted and plot names can't be edited, so only the
			// checkboxes and comments change.
			rBaseDataTableView.AllowNew = false;
			rBaseDataTableView.AllowDelete = false;
			rBaseDataTableView.Table.Columns["Plot"].ReadOnly = true;
			((GridForm)window).setDataViewGridBinding (rBaseDataTableView);
		}

		//takes a value and returns it's analog in the other scale
		//sourceToTrans:  if true from XML source -> translated value
		//			 false from translated -> XML source 
		private string transformValue(string Value,bool sourcetotrans)
		{
            XmlNode XMLTransVals = getConfigData().SelectSingleNode("/bassconfig/command_editors/command[@name='"+getDataXPath().prefix+getDataXPath().bassCommand+"']/transform_values");
			if(sourcetotrans)
			{
				foreach(XmlNode transVal in XMLTransVals.ChildNodes){
					if(transVal.Attributes.GetNamedItem("raw").Value == Value)
					    return transVal.Attributes.GetNamedItem("trans").Value;
				}
			}
			else
			{
				foreach(XmlNode transVal in XMLTransVals.ChildNodes){
					if(transVal.Attributes.GetNamedItem("trans").Value == Value)
					    return transVal.Attributes.GetNamedItem("raw").Value;
				}
			}
			// With no matching entry, the Value of the transform_values element is returned, which
			// XmlNode gives as null for elements.
			return XMLTransVals.Value;
		}
		
		protected override void saveCommand ()
		{
			base.saveCommand ();

			bassMessage saveMessage = getSaveMessage();
			sendMessage (saveMessage);
		}

		//save the data to the xmldocument
		protected override XmlDocument saveData()
		{
			if(getDataXML() == null)
				return null;
			XmlDocument controlXML = getDataXML();

			//get rid of the old nodes
			string controlXMLFragment = @"<bass:plot xmlns:bass=""" + dataPath.XMLNAMESPACE + @"""> </bass:plot>";

			XmlNode plotNode = controlXML.DocumentElement.Clone();
			plotNode.RemoveAll();
			plotNode.InnerXml = controlXMLFragment;

			DataView fixedParamView = ((GridForm)window).getDataTableFromGrid();
			//remove all printed plots
			foreach(XmlNode printed_plot in controlXML.SelectNodes("//bass:plot",dataPath.getNamespaceManager()).Cast<XmlNode>().ToList()){
                printed_plot.ParentNode.RemoveChild(printed_plot);
            }
			foreach(XmlNode printed_fragment in controlXML.SelectNodes("//bass:fragment",dataPath.getNamespaceManager()).Cast<XmlNode>().ToList()){
                // The document element is kept even if it is a bass:fragment, because new plots
                // are appended below it.
                if(printed_fragment != controlXML.DocumentElement)
					printed_fragment.ParentNode.RemoveChild(printed_fragment);
            }
			//make a new node in the structure for each row in the table
			foreach(DataRow row in fixedParamView.Table.Rows)
			{
				// Example: row P1 with age and length ticked adds two bass:plot nodes with text
				// P1, whose awl attributes hold the raw values mapped from age and length.
				object[] rowItems = row.ItemArray;
                if (row["age"].Equals(true))
                {

						XmlNode awlNode = plotNode.CloneNode(true);
						setAttributeOfElement(awlNode.FirstChild, "awl", transformValue("age", false), String.Empty, false);
						setChildsValue(awlNode, Convert.ToString(rowItems[0]));

						// Appending moves the bass:plot element out of the clone into the first
						// child of the document element.
						controlXML.DocumentElement.FirstChild.AppendChild(awlNode.FirstChild);

				}
				if (row["weight"].Equals(true))
				{

					XmlNode awlNode = plotNode.CloneNode(true);
						setAttributeOfElement(awlNode.FirstChild, "awl", transformValue("weight", false), String.Empty, false);
						setChildsValue(awlNode, Convert.ToString(rowItems[0]));

					controlXML.DocumentElement.FirstChild.AppendChild(awlNode.FirstChild);
				}
				if (row["length"].Equals(true))
				{
					XmlNode awlNode = plotNode.CloneNode(true);
						setAttributeOfElement(awlNode.FirstChild, "awl", transformValue("length", false), String.Empty, false);
						setChildsValue(awlNode, Convert.ToString(rowItems[0]));

					controlXML.DocumentElement.FirstChild.AppendChild(awlNode.FirstChild);
				}
			}
			
			//write out the comment
			if (getCommandComment().Equals(String.Empty))
			{
				XmlAttribute comment = controlXML.FirstChild.FirstChild.Attributes["bass:comment"];
				XmlNode commentNamedNode = controlXML.FirstChild.FirstChild;
				commentNamedNode.Attributes.Remove(comment);
			}
			else
				setAttributeOfElement(controlXML.FirstChild.FirstChild,"comment", getCommandComment(), "", true);
			return controlXML;
		} 
	}
}
