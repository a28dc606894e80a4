/*
 * Edits habitat parameters in three grids: the variant parameter grid set up by the base classes,
 * a grid of HSI equations and a grid of temperature preference classes. The constructor swaps in a
 * HabitatParamForm, initializeEditor binds the parameter grid and creates the empty temperature
 * table, and dataArrived fills the temperature table and builds the equation table from the loaded
 * XML. saveData takes the base class's document and appends one habitatparametersParameter per
 * non-blank equation and one tempprefparameter per temperature row, in the element layout that
 * dataArrived and loadHSIEquationData read back. Errors while loading are sent as a
 * bassErrorMessage rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using BASS_Interfaces;
using BASS_FORM_LIBRARY;

namespace BASS_22_GUI_code
{
    public class HabitatParam : VariantCommand
    {
        /// <summary>
        /// Alpha and Beta hold a size class's minimum and maximum and Gamma its temperature; the
        /// table is created in initializeEditor, so dataArrived depends on that having run first.
        /// </summary>
        private DataTable dtTempPref;
        /// <summary>
        /// Built only in loadHSIEquationData, which runs during dataArrived; saveData reads it, so
        /// a save has to come after data has arrived.
        /// </summary>
        private DataTable dtHSIEq;
        private _SuperEditorForm window = new HabitatParamForm();

        public HabitatParam(string commandName) : base(commandName) 
        { 
            // The window made by the base constructor is closed and replaced, so every later
            // getWindow cast targets the HabitatParamForm.
            getWindow().Close();
            window.setObjectCallbackHandle(this);
            this.setWindow(window);
            this.window.Show(); 
 
        }
            
        public override void initializeEditor()
        {
            try
            {
                base.initializeEditor();
                DataView dv = new DataView(this.getDataTab());
                // The parameter rows come from the configuration, so the grid may neither add nor
                // delete them; only cell values can change.
                dv.AllowNew = false;
                dv.AllowDelete = false;
                
                ((GridForm)window).dataGrid1.DataSource = dv;
                string[] pDrop = new string[] { "log", "ln" };

                // set the grid style for the formula
                ((GridForm)getWindow()).setVariantCommandGridStyle(pDrop, this.getDataTab(), this.getDataXPath().bassCommand);
                ((HabitatParamForm)getWindow()).setVariantCommandGridStyle(pDrop, getDataTab(), "hsi_parameter_eq",
                                                   ((HabitatParamForm)getWindow()).dgHSIEquation);

                this.dtTempPref = new DataTable("TempPref");
                dtTempPref.Columns.Add("Alpha", Type.GetType("System.Double"));
                dtTempPref.Columns.Add("Class", typeof(string));
                dtTempPref.Columns.Add("Units", typeof(string));
                dtTempPref.Columns.Add("Beta", Type.GetType("System.Double"));
                dtTempPref.Columns.Add("Gamma", Type.GetType("System.Double"));
                dtTempPref.Columns.Add("Comments", typeof(string));
                // temp pref parameter grid style.
                string[] tempHeaders = new string[] { "Class Min", "Class", "Units", "Class Max", 
                                                        "Temperature (celsius)", "Comments" };
                // These names pair by position with tempHeaders, so Alpha shows as "Class Min",
                // Beta as "Class Max" and Gamma as the temperature.
                string[] tempCol = new string[] { "Alpha", "Class", "Units", "Beta", "Gamma", "Comments" };
                // Handed to the temperature grid style; the Class column they apply to holds the
                // awl attribute read in dataArrived.
                string[] acceptLength = new string[] {  "a", "w", "l" };
                int[] colWidt = new int[] { 100, 100, 100, 100, 150, 100 };
                ((DualGridForm)window).dataGrid2.DataSource = this.dtTempPref;
                ((DualGridForm)window).setTempPrefStyle(tempHeaders, tempCol, acceptLength, "TempPref", colWidt);
            }
            catch (Exception ex)
            {
                // Any failure above, including a window that is not of the expected form type, is
                // reported through the message channel instead of propagating.
                bassErrorMessage bm = new bassErrorMessage(ex);
                sendMessage(bm);
            }
            
        }




        /// <summary>
        /// Load the data from the hsi_parameter_eq element into a data table.
        /// </summary>
        private void loadHSIEquationData()
        {
            this.dtHSIEq = new DataTable("hsi_parameter_eq");

            // populate gui columns
            foreach (DataColumn dc in getDataTab().Columns)
                dtHSIEq.Columns.Add(dc.ColumnName);

            // remove the use file column
            if (dtHSIEq.Columns.Contains("Use File"))
                dtHSIEq.Columns.Remove("Use File");

            DataRow r;
            // populate the data table of form row parameters
            foreach (DataRow d in getDataTab().Rows)
            {
                r = dtHSIEq.NewRow();
                // Each equation row is named after a parameter row's first cell plus "_equation",
                // so "depth" becomes "depth_equation", and takes that row's cell at index 2; cells
                // are copied by position, not by name.
                r[0] = d[0].ToString() + "_equation";
                r[2] = d[2];
                dtHSIEq.Rows.Add(r);

            }
            // populate the existing values.
            XmlDocument xd = getDataXML();
            // Every row is compared with every habitatparametersParameter node in the document; a
            // node matches when its last child, the label that saveData writes, equals the row's
            // Parameter text, and a later match overwrites an earlier one. Rows with no match keep
            // Value empty and so are skipped on save.
            foreach (DataRow d in dtHSIEq.Rows)
                foreach (XmlNode xn in xd.SelectNodes("//bass:habitatparametersParameter", dataPath.getNamespaceManager()))
                    if (xn.LastChild.InnerText.Equals(d["Parameter"].ToString()))
                    {
                        // The first grandchild is the formulaValue inside paramValue in the
                        // saveData layout.
                        d["Value"] = xn.FirstChild.FirstChild.InnerText;
                        d["Comments"] = getAttributeOfElement(xn, "bass:comment", false);
                        d["Units"] = getAttributeOfElement(xn, "units", false);
                    }

        }


        protected override void dataArrived()
        {
            try
            {
                base.dataArrived();

                // load temp pref aspect.
                XmlDocument xd = getDataXML();
                DataRow dr;
                double alpha, beta, gamma;
                string label, units, comment;
                foreach (XmlNode xn in xd.SelectNodes("//bass:tempprefparameter", dataPath.getNamespaceManager()))
                {
                    dr = this.dtTempPref.NewRow();
                    // selectionClass is the first child, holding min then max; the second child,
                    // paramValue, gives Gamma through its text. Example: min 100, max 200, value
                    // 18, awl "l", units "mm" give Alpha 100, Beta 200, Gamma 18, Class "l", Units
                    // "mm". A non-numeric value throws, and rows added before it stay in the
                    // table.
                    alpha = Convert.ToDouble(xn.FirstChild.FirstChild.InnerText);
                    beta = Convert.ToDouble(xn.FirstChild.FirstChild.NextSibling.InnerText);
                    gamma = Convert.ToDouble(xn.FirstChild.NextSibling.InnerText);
                    label = xn.FirstChild.Attributes["awl"].Value;
                    units = xn.FirstChild.Attributes["units"].Value;
                    comment = getAttributeOfElement(xn, "comment", true);
                    // add to row
                    dr["Alpha"] = alpha;
                    dr["Beta"] = beta;
                    dr["Class"] = label;
                    dr["Gamma"] = gamma;
                    dr["Units"] = units;
                    dr["Comments"] = comment;
                    // add to data table
                    dtTempPref.Rows.Add(dr);
                }

                // The equation table is rebuilt each time data arrives and bound through a view
                // that blocks adding and deleting rows.
                this.loadHSIEquationData();

                DataView dv = new DataView(dtHSIEq);
                dv.AllowNew = false;
                dv.AllowDelete = false;
                ((HabitatParamForm)window).dgHSIEquation.DataSource = dv;


            }
            catch (Exception ex)
            {
                // The temperature grid is refreshed after this block whether or not loading
                // failed.
                bassErrorMessage bm = new bassErrorMessage(ex);
                sendMessage(bm);
            }
            // refresh grid on tab2
            ((DualGridForm)window).dataGrid2.Refresh();
        }


        protected override XmlDocument saveData()
        {
            // variant save data.
            XmlDocument xd = base.saveData();

            // doc template
            XmlDocument template = new XmlDocument();
            // The default namespace and the bass prefix map to the same URI, so the unprefixed
            // paramValue and formulaValue elements in the templates land in the same namespace as
            // the bass: ones.
            template.LoadXml("<fragment xmlns=\"" + dataPath.XMLNAMESPACE +
                "\" xmlns:bass=\"" +
                dataPath.XMLNAMESPACE + "\" " +
                " />");
            // xml import node
            XmlNode importClone = template.DocumentElement;
            // New nodes are appended under the document element's first child, after whatever the
            // base save wrote there.
            XmlNode iter = xd.DocumentElement.FirstChild;
            // DBNull cells are filled first, so ToString and the blank-equation test below see
            // text.
            this.cleanUpNullValues(this.dtTempPref);
            this.cleanUpNullValues(this.dtHSIEq);
            // Load the hsi equations into the xml document.
            string hsiTemplate = "<bass:habitatparametersParameter bass:comment=\"{3}\" units=\"{0}\">" +
                                    "<paramValue><formulaValue>{1}</formulaValue></paramValue>" +
                                    "<bass:habitatparametersLabel>{2}</bass:habitatparametersLabel>" +
                                    "</bass:habitatparametersParameter>";
            foreach (DataRow d in dtHSIEq.Rows)
                // verify no blank equations.
                if (!d["Value"].ToString().Equals(string.Empty))
                {
                    // Replace returns new strings, so hsiTemplate itself stays unchanged from row
                    // to row; each value is escaped before it goes into the markup.
                    string h = (string)hsiTemplate.Clone();
                    h = h.Replace("{0}", System.Security.SecurityElement.Escape(d["Units"].ToString()));
                    h = h.Replace("{1}", System.Security.SecurityElement.Escape(d["Value"].ToString()));
                    h = h.Replace("{2}", System.Security.SecurityElement.Escape(d["Parameter"].ToString()));
                    string comment = System.Security.SecurityElement.Escape(d["Comments"].ToString());
                    h = h.Replace( "{3}", comment.Trim());
                    // importClone serves as a parse buffer; ImportNode copies the parsed node into
                    // xd before the next row overwrites InnerXml.
                    importClone.InnerXml = h;
                    iter.AppendChild(xd.ImportNode(importClone.FirstChild, true));
                }            
            
            // restore tempPreference node.
            string tempTemplate = "<bass:tempprefparameter bass:comment=\"{5}\">" +
                                    "<bass:selectionClass units=\"{0}\" awl=\"{1}\">" +
                                    "<bass:selectionClassMin>{2}</bass:selectionClassMin>" +
                                    "<bass:selectionClassMax>{3}</bass:selectionClassMax>" +
                                    "</bass:selectionClass>" +
                                    "<bass:paramValue>" +
                                    "<bass:numericValue>{4}</bass:numericValue>" +
                                    "</bass:paramValue>" +
                                    "</bass:tempprefparameter>";
            // Every temperature row is written, blank or not; Alpha and Beta return to
            // selectionClass min and max and Gamma to numericValue, the layout dataArrived reads.
            foreach (DataRow d in dtTempPref.Rows)
            {
                string tempString = (string)tempTemplate.Clone();
                tempString = tempString.Replace("{0}", System.Security.SecurityElement.Escape(d["Units"].ToString()));
                tempString = tempString.Replace("{1}", System.Security.SecurityElement.Escape(d["Class"].ToString()));
                tempString = tempString.Replace("{2}", System.Security.SecurityElement.Escape(d["Alpha"].ToString()));
                tempString = tempString.Replace("{3}", System.Security.SecurityElement.Escape(d["Beta"].ToString()));
                tempString = tempString.Replace("{4}", System.Security.SecurityElement.Escape(d["Gamma"].ToString()));
                tempString = tempString.Replace("{5}", System.Security.SecurityElement.Escape(d["Comments"].ToString()));
                // Move it into the template.
                importClone.InnerXml = tempString;
                // Move it into the main xml document
                iter.AppendChild(xd.ImportNode(importClone.FirstChild, true));
            }

            return xd;
        }

    }
}
