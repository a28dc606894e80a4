/*
 * Edits metabolism data in a grid, one row per element under the first child of the document
 * element, read from its species, units, chemical and comment attributes and its first child's
 * value. saveData reverses this: it clears those elements in a copy of the XML and rebuilds one
 * per row that has a value. The Daughter Product dropdown is filled from chemical names gathered
 * by a request: getChemNamesForChemicalDropDown adds DOMdataRequestResult to the filter and asks
 * for //bass:chemical. handleMessage intercepts the matching reply, and isChemical collects the
 * names into sd. The combo box is filled from sd right after the request is sent, so it lists only
 * names gathered by that point.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Data;
using BASS_Interfaces;
using BASS_FORM_LIBRARY;

namespace BASS_22_GUI_code
{
	public class Metabolism : Lethality
	{
        /// <summary>
        /// Only the keys are used, as dropdown entries; every value is empty.
        /// </summary>
        private StringDictionary sd = new StringDictionary();

		public Metabolism()
		{
		}

		/// <summary>
		/// Gives all five columns an empty-string default.
		/// </summary>
		protected override void addColumns()
		{
			bassDataTable table = this.getDataTab();
            table.Columns.Add("Fish");
            table.Columns["Fish"].DefaultValue = String.Empty;
            table.Columns.Add("Units");
            table.Columns["Units"].DefaultValue= String.Empty;
            table.Columns.Add("Value");
			table.Columns["Value"].DefaultValue= String.Empty;
			table.Columns.Add("Daughter Product");
			table.Columns["Daughter Product"].DefaultValue= String.Empty;
            table.Columns.Add("Comments");
            table.Columns["Comments"].DefaultValue= String.Empty;
		}
		protected override void populateTable(bassDataTable table, XmlDocument data)
		{
			// Without data the table is left empty and no grid style is applied.
			if(data == null)
				return;

            //Select out the species list.
            XmlNodeList xnl = data.DocumentElement.FirstChild.ChildNodes;
            // foreach casts every child to XmlElement, so the children must all be elements.
            foreach (XmlElement xe in xnl)
            {
                string fish = xe.GetAttribute("species");
                DataRow dr = this.getDataTab().NewRow();
                dr["Fish"] = fish;
                dr["Units"] = xe.GetAttribute("units");
                dr["Value"] = getChildsValue(xe.FirstChild);
                string daughter = xe.GetAttribute("chemical");
                // A missing chemical attribute is shown as the NONE value.
                if (daughter.Equals(String.Empty))
                    dr["Daughter Product"] = NONE;
                else
                    dr["Daughter Product"] = daughter;
                if (!xe.GetAttribute("comment").Equals(String.Empty))  // check to make sure we got a valid comment value/
                    dr["Comments"] = xe.GetAttribute("comment");     // if not, fallback to using bass:comment.
                else
                    dr["Comments"] = xe.GetAttribute("bass:comment");
                this.getDataTab().Rows.Add(dr);


            }

            this.setDataTab(this.getDataTab());
            this.setTableToView(this.getDataTab());
            ((GridForm)this.getWindow()).dataGrid1.TableStyles.Clear();
            ((GridForm)this.getWindow()).dataGrid1.TableStyles.Add(createMetabolismGridStyle());

			// Widens the window by 40 pixels to fit the extra columns.
			this.getWindow().Width += 40;
			cleanUpNullValues();

        }
        private DataGridTableStyle createMetabolismGridStyle()
        {
            DataGridTableStyle ts = new DataGridTableStyle();
            // The style applies only if the bound table is named LethalityTable.
            ts.MappingName = "LethalityTable";

            DataGridTextBoxColumn colStyle = new DataGridTextBoxColumn();
            colStyle.MappingName = "Fish";
            // Species names can't be edited; the other four columns can.
            colStyle.ReadOnly=true;
            colStyle.NullText = String.Empty;
            colStyle.HeaderText = colStyle.MappingName;
            colStyle.Width = 95;
            ts.GridColumnStyles.Add(colStyle);

            // Set up units column.
            colStyle = new DataGridTextBoxColumn();
            colStyle.MappingName = "Units";
            colStyle.NullText = String.Empty;
            colStyle.HeaderText = colStyle.MappingName;
            colStyle.Width = 95;
            ts.GridColumnStyles.Add(colStyle);

            // Set up Value column.
            colStyle = new DataGridTextBoxColumn();
            colStyle.MappingName = "Value";
            colStyle.NullText = String.Empty;
            colStyle.HeaderText = colStyle.MappingName;
            colStyle.Width = 100;
            ts.GridColumnStyles.Add(colStyle);

            // Set up Chemical Dropdown.
            DataGridComboBoxColumn chemicalColumn = new DataGridComboBoxColumn();
            chemicalColumn.ColumnComboBox.Sorted = true;
            chemicalColumn.MappingName = "Daughter Product";
            chemicalColumn.HeaderText = chemicalColumn.MappingName;
            chemicalColumn.Width = 110;
			// Can't have a dropdown if there are no chemicals in the project file. //
            getChemNamesForChemicalDropDown();


            foreach (string s in sd.Keys)
                chemicalColumn.ColumnComboBox.Items.Add(s);
            
            // Simple style shows the list and lets text be typed directly.
            chemicalColumn.ColumnComboBox.DropDownStyle= ComboBoxStyle.Simple;
            ts.GridColumnStyles.Add(chemicalColumn);

            // Set up comment column.
            colStyle = new DataGridTextBoxColumn();
            colStyle.MappingName = "Comments";
            colStyle.NullText = String.Empty;
            colStyle.HeaderText = colStyle.MappingName;
            colStyle.Width = 110;
            ts.GridColumnStyles.Add(colStyle);

            return ts;
        }

        public override void handleMessage(bassMessage msg)
        {
            // All three tests must pass: right procedure, matching path, and a reply that holds
            // chemicals, which isChemical also stores in sd. A reply with no chemicals goes to the
            // base handler, and the filter entry stays in place.
            if(msg.getProcedure() == bassMessage.procedure.DOMdataRequestResult && this.isXPathMatch(msg.getSourceDataPath()) && isChemical(msg.getMessageData()))
            {
                this.getFilter().removeProcedure(bassMessage.procedure.DOMdataRequestResult);
            }
            else
                base.handleMessage(msg);
        }
        /// <summary>
        /// Maps the bass prefix to the data namespace and adds each name once. For example, two
        /// elements both reading mercury give the keys mercury and none.
        /// </summary>
        private bool isChemical(XmlDocument xdoc)
        {
            XmlNamespaceManager xnsm = new XmlNamespaceManager(xdoc.NameTable);
            xnsm.AddNamespace("bass", dataPath.XMLNAMESPACE);
            XmlNodeList xnl = xdoc.SelectNodes("//bass:chemical", xnsm);

            if (xnl.Count > 0)
            {
                foreach (XmlNode n in xnl)
                {
                    if (!sd.ContainsKey(n.InnerText))
                        sd.Add(n.InnerText, "");
                }
                if (!sd.ContainsKey("none"))
                    sd.Add("none", "");
                return true;
            }
            else
                return false;
        }
		/// <summary>
		/// This function asks architecture controller for all the documents in the query "//bass:chemical".
		/// Then when it gets the XmlDocument back it takes all the chemical names and puts it in sd -
		/// an instance StringDictionary which is a private field in this class.
		/// </summary>
		private void getChemNamesForChemicalDropDown()
		{
            // Tell ourselves to listen for something once we get "dataArrived" instead of all other messages.
            this.getFilter().addProcedure(bassMessage.procedure.DOMdataRequestResult);

            bassMessage msg = new bassMessage();
            msg.setSourceDataPath(this.getDataXPath());
            msg.setProcedure(bassMessage.procedure.DOMdataRequest);
			msg.setProcedureParameter("//bass:chemical");
            sendMessage(msg);
		}


		protected override XmlDocument saveData()
		{
			// Works on a clone, so the cached XML stays unchanged; the caller uses the returned
			// document.
			XmlDocument data = (XmlDocument) this.getDataXML().Clone();
			XmlNode rootNode = data.DocumentElement.FirstChild;	

			// Remove all comments and species.  //
			while(rootNode.HasChildNodes)
				rootNode.RemoveChild(rootNode.FirstChild);
            
			bassDataTable table = this.getDataTab();

			// Iterate through every row in the table collecting the date and adding to client XML
			foreach (DataRow dr in table.Rows)
			{
                // Rows whose Value is an empty string are dropped from the saved XML.
                if (!dr["Value"].Equals(String.Empty))
                {
                    string daughterProduct = dr["Daughter Product"].ToString();
                    // A blank daughter product is saved as NONE, the same value loading shows for
                    // a missing attribute.
                    if (daughterProduct.Equals(String.Empty))
                        daughterProduct = NONE;

                    // ImportNode brings the built node into data's document before it is appended.
                    XmlNode node = data.ImportNode(createSpeciesInteractionNode(dr["Fish"].ToString(), dr["Units"].ToString(), daughterProduct, dr["Value"].ToString(), dr["Comments"].ToString()), true);
                    rootNode.AppendChild(node);
                }
				
			}
			// Set the command comment //
			string s = this.getCommandComment();
			// A non-empty command comment is written to the comment attribute; an empty one
			// removes that attribute.
			if(s != String.Empty)
				this.setAttributeOfElement(rootNode, "comment", s, "", true);
			else
                rootNode = BASS_Interfaces.bassStaticCommon.removeCommentAttribute(rootNode);

			// Return the finalized client a XML document //
			return data;
        }

        private static readonly string NONE = "none";

	}
}
