/*
 * Edits the simulation length as a grid of rows bound to the window's grid. initializeEditor
 * reshapes the data table's columns, and dataArrived relies on that shape when it fills each row
 * from the bass:simLength elements in the loaded XML. saveData works on a copy of that XML and
 * rebuilds the element under the document's first child from the non-empty rows. Deleting a row
 * starts the window's timer, whose tick stops it and rejects the table's changes, which brings the
 * deleted row back.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;
using System.Timers;

using BASS_Interfaces;


/*
*	Form:  LengthOfSimulation
*	
*	Inherits from:  Nonfish_bcf
*/

namespace BASS_22_GUI_code {
    public class LengthOfSimulation: Nonfish_bcf {

        public LengthOfSimulation(): base() {
            return;
        }

        //initialize editor
        public override void initializeEditor(){
            base.initializeEditor();

            bassDataTable o = this.getDataTab();
            // Value and Comments are removed and added again after Units, so the columns come out
            // in the order: first column, Units, Value, Comments.
            o.Columns.Remove("Comments");
            o.Columns.Remove("Value");
            o.Columns.Add("Units");
            o.Columns.Add("Value");
            o.Columns.Add("Comments");
            return;
        }

        //when data arrives
        protected override void dataArrived(){

            XmlDocument dataXml = this.getDataXML();

            foreach (XmlNode X in dataXml.SelectNodes("//bass:simLength", dataPath.getNamespaceManager())) {
                // Every row gets the current element's values, so if there are several simLength
                // elements, the last one read wins.
                foreach (DataRow row in this.getDataTab().Rows) {
                    row["Value"] = X.InnerText;

                    try {
                        row["Comments"] = this.getAttributeOfElement(X, "comment", true);
                    }
                    catch (NullReferenceException) {
                        // If the comment lookup throws a NullReferenceException, the row's comment
                        // is set to empty.
                        row["Comments"] = string.Empty;
                    }

                    // This lookup is not guarded like the comment one, so a missing units
                    // attribute is not caught here.
                    row["Units"] = X.Attributes.GetNamedItem("units").Value;
                }
                // Accepting the loaded values makes them the baseline that RejectChanges in
                // timer1_Tick restores.
                this.getDataTab().AcceptChanges();
            }

            DataView d = new DataView(this.getDataTab());
            d.Table.Select();
            d.AllowNew = false;
            d.AllowDelete = false;
            // Column 0 holds the labels, so only the other columns can be edited.
            d.Table.Columns[0].ReadOnly = true;  //make labels readonly

            setCommandComment(getAttributeOfElement(dataXml.DocumentElement.FirstChild, "comment", true));

            ((BASS_FORM_LIBRARY.GridForm)this.getWindow()).setDataViewGridBinding(d);

            ((BASS_FORM_LIBRARY.GridForm)this.getWindow()).setLengthOfSimGridStyle("length_of_simulation");

            this.getDataTab().RowDeleted += new DataRowChangeEventHandler(LengthOfSimulation_RowDeleted);
            ((BASS_FORM_LIBRARY.GridForm)this.getWindow()).timer1.Tick += new EventHandler(timer1_Tick);

            return;
        }

        //when save command happens
        protected override void saveCommand(){
            base.saveCommand();
            return;
        }

        //method to save data back into Xml file
        protected override XmlDocument saveData(){

            // Edits go to a clone, so the loaded XML stays as it was.
            XmlDocument xD = (XmlDocument)this.getDataXML().Clone();
            XmlNode lengthOfSimElementOfXML = xD.DocumentElement.FirstChild;
            //remove any parameter elements there may be
            while (lengthOfSimElementOfXML.HasChildNodes)
                lengthOfSimElementOfXML.RemoveChild(lengthOfSimElementOfXML.FirstChild);

            bassDataTable dt = this.getDataTab();
            XmlNode node;

            foreach (DataRow row in dt.Rows) {
                // Rows whose Value is null or empty add no element to the saved XML.
                if ((row["Value"] != System.DBNull.Value) && (!row["Value"].Equals(string.Empty))) {
                    node = createLOSNode((string)row[0], (string)row["Value"], (string)row["Units"], (string)row["Comments"]);
                    xD.DocumentElement.FirstChild.AppendChild(xD.ImportNode(node, true));
                }
            }

            //write comment into file
            string comment = getCommandComment().Trim();
            if (!comment.Equals(string.Empty)) {
                setAttributeOfElement(lengthOfSimElementOfXML, "comment", comment, "", true);
            }
            else {
                // The comment attribute may be stored with or without the bass prefix, so both
                // names are tried.
                XmlAttribute temp = xD.DocumentElement.FirstChild.Attributes["bass:comment"];
                if (temp == null)
                    temp = xD.DocumentElement.FirstChild.Attributes["comment"];
                xD.DocumentElement.FirstChild.Attributes.Remove(temp);

            }
            return xD;
        }

        protected XmlNode createLOSNode(string Parameter, string Value, string units, string comment) {
            XmlDocument newDoc = new XmlDocument();
            // The default namespace and the bass prefix map to the same URI, so both the
            // unprefixed wrapper and bass:simLength parse in one namespace.
            newDoc.LoadXml("<fragment xmlns=\"" + dataPath.XMLNAMESPACE + "\" xmlns:bass=\"" + dataPath.XMLNAMESPACE + "\"  />");
            XmlElement elm = newDoc.DocumentElement;
            //create values section
            elm.InnerXml = "<" + "length_of_simulation" + "><" + "bass:simLength" + ">0</" + "bass:simLength" + "></" + "length_of_simulation" + ">";
            setAttributeOfElement(elm.FirstChild.FirstChild, "units", units, "-", false);
            if (!comment.Equals(string.Empty))
                setAttributeOfElement(elm.FirstChild.FirstChild, "comment", comment, "", true);
            setChildsValue(elm.FirstChild, Value);
            // Only the inner simLength element is returned, and saveData imports it into its own
            // document.
            XmlNode temp = elm.FirstChild.FirstChild;
            return temp;
        }

        /// <summary>
        /// The timer defers the rollback until the delete event has finished.
        /// </summary>
        private void LengthOfSimulation_RowDeleted(object sender, DataRowChangeEventArgs e) {
            ((BASS_FORM_LIBRARY.GridForm)this.getWindow()).timer1.Enabled = true;
        }

        private void timer1_Tick(object sender, EventArgs e) {
            ((BASS_FORM_LIBRARY.GridForm)this.getWindow()).timer1.Enabled = false;
            // Restores every row to the state saved at AcceptChanges, which undoes the deletion.
            this.getDataTab().RejectChanges();
        }
    }
}
