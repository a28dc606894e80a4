using System;
using System.Windows.Forms;
using BASS_FORM_LIBRARY;
using BASS_Interfaces;
using System.Data;
using System.Xml;
namespace BASS_22_GUI_code
{
	/// <summary>
	/// Summary description for Nonfish_bcf.
	/// </summary>
	public class Nonfish_bcf : StaticGrid 
	{
		private _SuperEditorForm window = new GridForm();
		public Nonfish_bcf() 
		{
			((GridForm)window).setObjectCallbackHandle(this);
			setWindow(window);
			window.Show();
			
			
			
		}
		public override void initializeEditor()
		{
			base.initializeEditor();
			bassDataTable bdt = getDataTab();
			// These columns are added before data arrives, so dataArrived can fill them for each
			// species row.
			bdt.Columns.Add("Value");
			bdt.Columns.Add("Comments");
		}

		protected override void dataArrived()
		{
			base.dataArrived();
			XmlDocument xdoc = getDataXML();
			XmlNodeList xn = xdoc.GetElementsByTagName("speciesInteraction", dataPath.XMLNAMESPACE);  
			foreach(XmlNode xSpecies in xn)
			{
				foreach(DataRow dr in getDataTab().Rows)
					if(dr["Nonfish_bcf"].Equals(this.getAttributeOfElement(xSpecies,"species", false)))
					{
						//set the element and the comments
						dr["Value"] = getChildsValue(xSpecies.FirstChild);
						try
						{
							// A missing comment attribute throws here, and the row gets an empty
							// comment instead.
							dr["Comments"] = getAttributeOfElement(xSpecies, "comment", true);
						}catch(NullReferenceException nrex1)
						{
							dr["Comments"] = string.Empty; 
						}
					}
			}
            //////////////////////////////////////////////////////////////////////////////
			// gui deals with a null value for a data grid case.
			// the conversio of a null value to DBNull cannot
			// be successfully completed by the GUI unless I 
			// create a special data table, which I do not want to do.
			// thus, this must be in place to remedy the situation.
			//////////////////////////////////////////////////////////////////////////////
			cleanUpNullValues();
			
			try
			{
				// Without a comment attribute this lookup throws, and the command comment is left
				// as it was.
				setCommandComment((xdoc.FirstChild.FirstChild.Attributes).GetNamedItem("comment", dataPath.XMLNAMESPACE).InnerText);
			}catch(NullReferenceException nrex1)
			{
				//do nothing since the setCommandComment() has not been called
			}
			DataView dv = new DataView(getDataTab());
			dv.Table.Select();
			dv.AllowNew = false;
			dv.AllowDelete = false;
			// The species column is read-only in both the table and the grid style, so species
			// names cannot be edited.
			dv.Table.Columns["Nonfish_bcf"].ReadOnly = true;
			
			DataGridTableStyle dtgs = new DataGridTableStyle();
			// The style's mapping name must equal the table name, or the grid ignores the style.
			if(getDataTab().TableName.Equals("nonfish_qsar"))
				dtgs.MappingName = "nonfish_qsar";
			else
				dtgs.MappingName = "nonfish_bcf";
			//Define the column style for chemical names
			DataGridTextBoxColumn col1 = new DataGridTextBoxColumn();
			col1.MappingName = "Nonfish_bcf";
			col1.Width = 100;
			col1.HeaderText = col1.MappingName;
			if(getDataTab().TableName.Equals("nonfish_qsar"))
				col1.HeaderText = "Nonfish_qsar";
			col1.ReadOnly = true;
			col1.NullText = string.Empty;
			dtgs.GridColumnStyles.Add(col1);
			//Define the column styles for comments and values
			col1 = new DataGridTextBoxColumn();
			col1.MappingName = "Value";
			col1.HeaderText = col1.MappingName;
			col1.NullText = string.Empty;
			dtgs.GridColumnStyles.Add(col1);
			col1 = new DataGridTextBoxColumn();
			col1.MappingName = "Comments";
			col1.HeaderText = col1.MappingName; 
			col1.NullText = string.Empty;
			dtgs.GridColumnStyles.Add(col1);
			((GridForm) window).setDataViewGridBinding(dv);
			((GridForm) window).dataGrid1.TableStyles.Add(dtgs);
			
		}

		protected override void saveCommand()
		{
			base.saveCommand();
			//send a save message
			bassMessage msg = getSaveMessage();
			sendMessage(msg);
			
		}
		protected override XmlDocument saveData()
		{
			//first we clone the original document
			XmlDocument xdoc = (XmlDocument) getDataXML().Clone();
			//we are going to remove all childnodes in this document
			XmlNode location = xdoc.DocumentElement.FirstChild;
			while(location.HasChildNodes)
			location.RemoveChild(location.FirstChild);
            // rebuild this xml and insert it here
			bassDataTable bdt = getDataTab();
			
			foreach(DataRow dr in bdt.Rows)
			{
				// Rows with an empty or null value are not saved; clearing a value removes that
				// species from the XML.
				if(!dr["Value"].Equals(string.Empty) &&
					!dr["Value"].Equals(DBNull.Value))
				{
					//create the new speciesInteraction node then append it to
					//the location
					XmlNode xn = xdoc.ImportNode(createSpeciesInteractionNode(dr["Nonfish_bcf"].ToString(),
						"","", dr["Value"].ToString(), dr["Comments"].ToString()), true);
					location.AppendChild(xn);
				}
			}


            ///////////////////////////////////////////////
			// Don't forget to save the comment attribute//
			///////////////////////////////////////////////
			string comment = getCommandComment();
			// The comment goes on the element that holds the rebuilt species nodes. If the comment
			// is empty, any existing comment attribute on that element is kept.
			if(comment != string.Empty)
				setAttributeOfElement(location, "comment", comment, "", true);

			
			//IMPORTANT A clone was created of the original xml memory
			//stream.  No changes were made to the original so no
			//command event was generated.
			return xdoc;
		}
	}
}
