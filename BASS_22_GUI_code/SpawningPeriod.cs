/*
 * Edits the start and end month of a command in a grid. dataArrived styles the grid, turns each
 * bass:selectionTime node into a table row and wraps the table in a view that blocks adding or
 * deleting rows. saveData replaces the command node's children with a single selectionTime built
 * from the first row.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using BASS_Interfaces;
using BASS_FORM_LIBRARY;

namespace BASS_22_GUI_code
{
	public class SpawningPeriod: StaticGrid
	{
		public SpawningPeriod()
		{        
			_SuperEditorForm window = new GridForm();
			((GridForm)window).setObjectCallbackHandle(this);
			this.setWindow(window);
			window.Show();
							
		}		

		public override void initializeEditor()
		{
			base.initializeEditor();
		}
		
		protected override void saveCommand()
		{
			base.saveCommand ();

			bassMessage saveMessage = getSaveMessage();
			sendMessage(saveMessage);
		}

		protected override void dataArrived()
		{
			base.dataArrived ();

			// The style comes before the data, so the grid edits its cells with the month combo
			// boxes from the start.
			((GridForm)getWindow()).setSpawningPeriodStyle();
			((GridForm)getWindow()).dataGrid1.DataSource = getDataTab();

			XmlDocument XMLData=getDataXML();


			XmlNodeList xelementdata = XMLData.SelectNodes("//bass:selectionTime",dataPath.getNamespaceManager());

			DataTable SPTable=getDataTab();

			// Begin month comes from a bass:startMonth first child and end month from an endMonth
			// second child, prefixed or not; with no second child the first child's text is the
			// end month too.
			foreach(XmlNode xelement in xelementdata)
			{
				DataRow row = SPTable.NewRow();
				if(xelement != null)
				{
					//the bass:selectiontime nodes need to have their values written to the grid
					if(xelement.FirstChild != null && xelement.FirstChild.Name.Equals("bass:startMonth"))
						row["begin month"] =  xelement.FirstChild.InnerText;
					if(xelement.FirstChild.NextSibling != null)
					{
						if(xelement.FirstChild.NextSibling.Name.Equals("bass:endMonth") || xelement.FirstChild.NextSibling.Name.Equals("endMonth"))
							row["end month"] =  xelement.FirstChild.NextSibling.InnerText;						
					}
					else
						row["end month"] =  xelement.FirstChild.InnerText;
				}
				SPTable.Rows.Add(row);
				// AcceptChanges after each add marks the loaded rows as unchanged, so only user
				// edits count as changes.
				SPTable.AcceptChanges();
			}

			//make a dataview to on the datatable so that no new rows can be inserted into it.
			DataView tableView = new DataView(SPTable);
			((GridForm)getWindow()).dataGrid1.DataSource =tableView;
			tableView.AllowNew = false;
			tableView.AllowDelete = false;

			//find the command comment
			XmlElement srceElement = (XmlElement)getDataXML().DocumentElement.FirstChild;
			// GetAttribute returns an empty string when the namespaced comment is absent, and then
			// the current comment is left in place.
			string DataComment = srceElement.GetAttribute("comment",dataPath.XMLNAMESPACE);
			if (DataComment != string.Empty)
				setCommandComment(DataComment);

		}

		//save the data to the xmldocument
		protected override XmlDocument saveData()
		{
			XmlDocument XMLData = getDataXML();
			XmlNode printedData = XMLData.DocumentElement.FirstChild;
			
			string comment = getCommandComment();
			if(comment != string.Empty)
				setAttributeOfElement(printedData,"comment",comment,"",true);
			else
				bassStaticCommon.removeCommentAttribute(printedData);
			// Every child of the command node is removed before the new selectionTime is appended,
			// so exactly one period is saved.
			while(XMLData.DocumentElement.FirstChild.HasChildNodes)
				XMLData.DocumentElement.FirstChild.RemoveChild(XMLData.DocumentElement.FirstChild.FirstChild);

			XmlNode newSPNode =createSpawningPeriodNode();
			XMLData.DocumentElement.FirstChild.AppendChild(XMLData.ImportNode(newSPNode, true));

			return XMLData;
		}

		private XmlNode createSpawningPeriodNode()
		{
			XmlDocument tempXML = new XmlDocument();
			// Both the default and bass prefixes are bound to the data namespace so the bass:
			// names in the built string parse; the node belongs to this temporary document, hence
			// ImportNode in saveData.
			tempXML.LoadXml(@"<fragment xmlns=""" + dataPath.XMLNAMESPACE + @""" " + @"xmlns:bass=""" + dataPath.XMLNAMESPACE + @"""" + @"  />");
			XmlNode fragmentNode = tempXML.DocumentElement;

			string Speciesvalues = "<bass:selectionTime>";
			// Only the first row is read, so the table needs at least one; an empty end month
			// repeats the begin month, so begin M with no end saves startMonth M and endMonth M.
			DataRow row = getDataTab().Rows[0];
			Speciesvalues+= "<bass:startMonth>" + Convert.ToString(row["begin month"]) + "</bass:startMonth>";
			if(Convert.ToString(row["end month"]).Equals(string.Empty))
				Speciesvalues+= "<bass:endMonth>" + Convert.ToString(row["begin month"]) + "</bass:endMonth>";
			else
				Speciesvalues+= "<bass:endMonth>" + Convert.ToString(row["end month"]) + "</bass:endMonth>";
			Speciesvalues+= "</bass:selectionTime>";
			fragmentNode.InnerXml = Speciesvalues;
			return fragmentNode.FirstChild;
		}
	}
}
