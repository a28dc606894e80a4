using System;
using BASS_Interfaces;
using BASS_FORM_LIBRARY;
using System.Data;
using System.Xml;
using System.Windows.Forms;
using BASS_IO;

namespace BASS_22_GUI_code
{
    /// <summary>
    /// Edits one stocking parent row and one harvest parent row, each with a child table of values,
    /// shown in the two grids of a DualGridForm.
    /// </summary>
    public class FisheryParameters : StaticGrid
    {
        /// <summary>
        /// The window is cast to both GridForm and DualGridForm below, so it must stay a
        /// DualGridForm.
        /// </summary>
        private _SuperEditorForm window = new DualGridForm();
        private DataTable dtHarvest = new DataTable("Harvest");
        private DataTable dtHarvestVals = new DataTable("Harvest Values");
        private DataTable dtVector = new DataTable("Stocking");
        private DataTable dtVectorVals = new DataTable("Stocking Values");
        private DataSet dsVector = new DataSet();
        private DataSet dsHarvest = new DataSet();

        /// <summary>
        /// The callback handle is set before the window is shown, so the form can reach this editor
        /// from its first event.
        /// </summary>
        public FisheryParameters()
        {
            window.setObjectCallbackHandle(this);
            this.setWindow(window);
            this.window.Show(); 

        }

        public override void initializeEditor()
        {
            base.initializeEditor();
            // Populate Stocking Dataset

            // Stocking table definition
            dtVector.Columns.Add("Parameter");
            dtVector.Columns.Add("Units");

            // Harvest clone
            this.dtHarvest = dtVector.Clone();
            // Clone copies only the schema, so dtHarvest starts with the Parameter and Units
            // columns and no rows; the name is reset because the clone keeps "Stocking".
            this.dtHarvest.TableName = "Harvest";

            // Stocking Values Columns
            string[] stocking = new string[] {"id", "fkParameter", "age", "aunits", "weight", "wunits", "begmonth", 
                                                "begday", "endmonth", "endday", "frequency", "value", "comment"};

            // Harvest Values Columns
            string[] harvest = new string[] {"id", "fkParameter", "min", "max", "length units", "begmonth", 
                                                "begday", "endmonth", "endday", "value", "comment"};

            // Create stocking values columns
            foreach (string s in stocking)
                dtVectorVals.Columns.Add(s);

            // Harvest values columns
            foreach (string s in harvest)
                dtHarvestVals.Columns.Add(s);

            // The following two items will set the data type for
            // the value in the values tables to decimal so that the
            // data entry will be restricted to numeric.
            this.dtVectorVals.Columns["age"].DataType = typeof(decimal);
            // With decimal and int columns, the grid rejects non-numeric text, and loading XML
            // text that does not parse as a number throws when the row is filled.
            this.dtVectorVals.Columns["weight"].DataType = typeof(decimal);
            this.dtVectorVals.Columns["value"].DataType = typeof(decimal);
            // Harvest min and max are decimal, so a length such as 12.5 is kept.
            this.dtHarvestVals.Columns["min"].DataType = typeof(decimal);
            this.dtHarvestVals.Columns["max"].DataType = typeof(decimal);

            // Create stocking primary key
            DataColumn[] myID = new DataColumn[1];
            // The id key increments from 0 by 1 and is never written to the XML, so ids are
            // renumbered on every load.
            myID[0] = this.dtVectorVals.Columns["id"];
            this.dtVectorVals.PrimaryKey = myID;
            // Each table has its own id sequence, so stocking and harvest ids can repeat across
            // the two tables.
            myID[0].AutoIncrement = true;
            myID[0].AutoIncrementSeed = 0;
            myID[0].AutoIncrementStep = 1;

            // create harvest primary key
            myID = new DataColumn[1];
            myID[0] = this.dtHarvestVals.Columns["id"];
            this.dtHarvestVals.PrimaryKey = myID;
            myID[0].AutoIncrement = true;
            myID[0].AutoIncrementSeed = 0;
            myID[0].AutoIncrementStep = 1;

            // Add tables to data sets
            dsVector.Tables.Add(dtVector);
            // Each parent and child pair must be in the same DataSet before the DataRelation
            // between them can be added.
            dsVector.Tables.Add(dtVectorVals);
            dsHarvest.Tables.Add(dtHarvest);
            dsHarvest.Tables.Add(dtHarvestVals);

            // Form the one to many relationship with the "Parameter" collum
            DataColumn parentCol, childCol;
            // Parameter is the relation key, so every child row's fkParameter must equal a parent
            // Parameter value ("stocking" or "harvest") or adding the row throws.
            parentCol = dtVector.Columns["Parameter"];
            childCol = dtVectorVals.Columns["fkParameter"];
            DataRelation relation = new DataRelation("Stocking Values", parentCol, childCol);
            this.dsVector.Relations.Add(relation);

            // Form the one to many relationship with the "Parameter" collum
            parentCol = dtHarvest.Columns["Parameter"];
            childCol = dtHarvestVals.Columns["fkParameter"];
            relation = new DataRelation("Harvest Values", parentCol, childCol);
            this.dsHarvest.Relations.Add(relation);

            // populate the parent tables.
            DataRow newVec = dtVector.NewRow();
            // Only one parent row per table is ever created; saveData reads units from it only
            // when exactly one row exists.
            newVec["Parameter"] = "stocking";
            dtVector.Rows.Add(newVec);

            newVec = dtHarvest.NewRow();
            newVec["Parameter"] = "harvest";
            dtHarvest.Rows.Add(newVec);
            // attach the table to the data grid
            ((GridForm)getWindow()).dataGrid1.DataSource = dsVector;
            ((GridForm)getWindow()).dataGrid1.DataMember = "Stocking";
                        
            ((DualGridForm)getWindow()).dataGrid2.DataSource = dsHarvest;
            ((DualGridForm)getWindow()).dataGrid2.DataMember = "Harvest";

            // prevent addition of new rows like calling accept changes
            dsVector.Tables["Stocking"].RowChanged += new DataRowChangeEventHandler(this.stopnewRecord);
            // Parent rows added in the grid are undone here, so the grid cannot leave an extra
            // parent row.
            dsHarvest.Tables["Harvest"].RowChanged += new DataRowChangeEventHandler(this.stopnewRecord);

            // set up event to check deletions in parent row
            dtVector.RowDeleted += new DataRowChangeEventHandler(confirmDelete);
            // Deleting a parent row asks for confirmation; on No, a timer restores the row later
            // instead of rejecting it inside the event.
            dtHarvest.RowDeleted += new DataRowChangeEventHandler(confirmDeleteHarvest);

            // set up timer for row deletions
            ((GridForm)getWindow()).timer1.Tick += new EventHandler(timer1_Tick);
            ((DualGridForm)getWindow()).timer2.Tick += new EventHandler(timer2_Tick);
        }





        /// <summary>
        /// Runs only if the grid is in insert new row mode.
        /// </summary>
        /// <param name="o"></param>
        /// <param name="a"></param>
        private void stopnewRecord(Object o, DataRowChangeEventArgs a)
        {
            // Only an added row is rolled back, which takes it out of the table; ordinary edits pass
            // through.
            if (a.Action.Equals( DataRowAction.Add ))
                a.Row.RejectChanges();

        }

        /// <summary>
        /// Fills both child tables from the command element's children; any child not named
        /// stockingParameter is read as a harvest entry.
        /// </summary>
        protected override void dataArrived()
        {
            // Get XML Document.
            XmlDocument xd = this.getDataXML();
            // populate values grid with data
            bool vec = false;
            bool harv = false;
            DataRow dvec, dhvec;
            string raw_season;
            string[] raw_split;
            string[] seasonSplit;
            DataRow vecRow, hvecRow;
            string endDay;
            // Node positions are fixed: stocking children are age, weight, season, frequency,
            // value; harvest children are the size class (min, max), season, value.
            foreach (XmlNode xn in xd.DocumentElement.FirstChild.ChildNodes)
            {
                if (xn.LocalName.Equals("stockingParameter"))
                {
                    // Parent units come from the first matching element only; later entries' units
                    // attributes are ignored.
                    if (!vec)
                    {
                        // update parameter units
                        dvec = this.dtVector.Rows[0];
                        dvec["Units"] = this.getAttributeOfElement(xn, "units", false);
                        // AcceptChanges is called before any child rows are added, so the units
                        // edit is committed on its own.
                        this.dtVector.AcceptChanges();
                        vec = true;
                    }
                    // populate the table
                    vecRow = this.dtVectorVals.NewRow();
                    // Column 1 is fkParameter; it must match the parent "stocking" row for the
                    // relation to hold.
                    vecRow[1] = "stocking";
                    vecRow["comment"] = this.getAttributeOfElement(xn, "comment", true);
                    vecRow["age"] = xn.FirstChild.InnerText;
                    vecRow["aunits"] = this.getAttributeOfElement(xn.FirstChild, "units", false);
                    vecRow["weight"] = xn.FirstChild.NextSibling.InnerText;
                    vecRow["wunits"] = this.getAttributeOfElement(xn.FirstChild.NextSibling, "units", false);
                    endDay = xn.FirstChild.NextSibling.NextSibling.InnerText;
                    raw_season = endDay;
                    // Season text is "Month Day-Month Day", for example "Jun 1-Aug 15", which
                    // gives begin "Jun"/"1" and end "Aug"/"15"; with no dash the end copies the
                    // begin.
                    raw_split = raw_season.Split(new char[] { '-' });
                    seasonSplit = new string[2];
                    // set the start day and end day
                    seasonSplit[0] = raw_split[0].Trim();
                    if (raw_split.Length > 1)
                        seasonSplit[1] = raw_split[1].Trim();
                    else
                        seasonSplit[1] = seasonSplit[0];
                    // set the beginning month
                    vecRow["begmonth"] = seasonSplit[0].Split(new char[] { ' ' })[0];
                    // A season part with no day, such as "Jun", has no index 1; the catch sets the
                    // day to "1".
                    try
                    {
                        vecRow["begday"] = seasonSplit[0].Split(new char[] { ' ' })[1];
                    }
                    catch (Exception)
                    {
                        vecRow["begday"] = "1";
                    }
                    // set the end month
                    vecRow["endmonth"] = seasonSplit[1].Split(new char[] { ' ' })[0];
                    try
                    {
                        vecRow["endday"] = seasonSplit[1].Split(new char[] { ' ' })[1];
                    }
                    catch (Exception)
                    {
                        vecRow["endday"] = "1";
                    }

                    vecRow["frequency"] = xn.FirstChild.NextSibling.NextSibling.NextSibling.InnerText;

                    // get the value
                    vecRow["value"] = xn.FirstChild.NextSibling.NextSibling.NextSibling.NextSibling.InnerText;

                    this.dtVectorVals.Rows.Add(vecRow);

                }
                else
                {
                    // populate harvest grid
                    if (!harv)
                    {
                        dhvec = this.dtHarvest.Rows[0];
                        dhvec["Units"] = this.getAttributeOfElement(xn, "units", false);
                        this.dtHarvest.AcceptChanges();
                        harv = true;
                    }
                    // set the values.
                    hvecRow = dtHarvestVals.NewRow();
                     // "harvest" must match the harvest parent row's Parameter value for the
                     // relation.
                     hvecRow[1] = "harvest";
                     hvecRow["comment"] = this.getAttributeOfElement(xn, "comment", true);
                     // Min and max are read from the first two children of the size class element.
                     hvecRow["min"] = xn.FirstChild.FirstChild.InnerText;
                     hvecRow["max"] = xn.FirstChild.FirstChild.NextSibling.InnerText;
                     hvecRow["length units"] = this.getAttributeOfElement(xn.FirstChild, "units", false);
                     endDay = xn.FirstChild.NextSibling.InnerText;
                    raw_season = endDay;
                    raw_split = raw_season.Split(new char[] { '-' });
                    seasonSplit = new string[2];
                    // set the start day and end day
                    seasonSplit[0] = raw_split[0].Trim();
                    if (raw_split.Length > 1)
                        seasonSplit[1] = raw_split[1].Trim();
                    else
                        seasonSplit[1] = seasonSplit[0];
                    // set the beginning month
                    hvecRow["begmonth"] = seasonSplit[0].Split(new char[] { ' ' })[0];
                    try
                    {
                        hvecRow["begday"] = seasonSplit[0].Split(new char[] { ' ' })[1];
                    }
                    catch (Exception)
                    {
                        hvecRow["begday"] = "1";
                    }
                    // set the end month
                    hvecRow["endmonth"] = seasonSplit[1].Split(new char[] { ' ' })[0];
                    try
                    {
                        hvecRow["endday"] = seasonSplit[1].Split(new char[] { ' ' })[1];
                    }
                    catch (Exception)
                    {
                        hvecRow["endday"] = "1";
                    }
                    // get the value
                    hvecRow["value"] = xn.FirstChild.NextSibling.NextSibling.InnerText;

                    this.dtHarvestVals.Rows.Add(hvecRow);

                }

            }
            // The loaded rows count as unchanged, so a declined delete can bring them back.
            this.dsVector.AcceptChanges();
            this.dsHarvest.AcceptChanges();
            // Set the data grid style. Mono's DataGrid offers no way into the child rows of a
            // table that has a style of its own, so there the grids keep their default columns.
            if (Type.GetType("Mono.Runtime") == null)
                ((DualGridForm)getWindow()).setFisheryParamGridStyle();

            // Command comment
            XmlElement command = (XmlElement)getDataXML().DocumentElement.FirstChild;
            // An empty comment attribute is skipped, so an earlier command comment stays as it is.
            string comment = command.GetAttribute("comment", dataPath.XMLNAMESPACE);
            if (comment != string.Empty) setCommandComment(comment);
        }

        protected override void saveCommand()
        {
            base.saveCommand();
            // Send message passing to command mananger about the status
            // of this operation.
            bassMessage bm = getSaveMessage();
            sendMessage(bm);
        }

        /// <summary>
        /// Rebuilds the command element in a clone of the loaded XML, removing all its children and
        /// writing one element per grid row, stocking first and then harvest.
        /// </summary>
        protected override XmlDocument saveData()
        {
            // Set up clone and clone of the import node.
            XmlDocument xd = (XmlDocument)getDataXML().Clone();
            XmlNode fisheryParameterClone = xd.DocumentElement.FirstChild;

            string comment = getCommandComment();
            // An empty comment removes the attribute rather than writing an empty one.
            if (comment != string.Empty) setAttributeOfElement(fisheryParameterClone, "comment", comment, "", true);
            else bassStaticCommon.removeCommentAttribute(fisheryParameterClone);

            // Get fisheryparameter child node.
            XmlNode parent = xd.DocumentElement.FirstChild;
            // remove the children.
            while (xd.DocumentElement.FirstChild.HasChildNodes)
                parent.RemoveChild(parent.FirstChild);
            // walk gui tables values and send in new nodes.
            object[] setUnit = null;
            object[] harvestUnit = null;
            // setUnit and harvestUnit come from the first parent row, and index 1 (Units) is read
            // from them for every child row.
            if (dtVector.Rows.Count >= 1)
                setUnit = this.dtVector.Rows[0].ItemArray;
            if (this.dtHarvest.Rows.Count >= 1)
                harvestUnit = this.dtHarvest.Rows[0].ItemArray;
            foreach (DataRow dr in this.dtVectorVals.Rows)
            {
                // Rebuilds the "Month Day-Month Day" form that dataArrived splits, so a loaded and
                // saved season keeps its shape apart from spacing and defaulted days.
                string season = Convert.ToString(dr["begmonth"])       + " " +
                                       Convert.ToString(dr["begday"])  + "-" +
                                       Convert.ToString(dr["endmonth"])+ " " +
                                       Convert.ToString(dr["endday"]);

                XmlNode stockingParameter = this.createStockingParameter(
                                                        Convert.ToString(setUnit[1]),            //  created unit node.
                                                        Convert.ToString(dr["age"]), 
                                                        Convert.ToString(dr["aunits"]),
                                                        Convert.ToString(dr["weight"]),
                                                        Convert.ToString(dr["wunits"]),
                                                        season,
                                                        Convert.ToString(dr["frequency"]),    // frequency of stocking
                                                        Convert.ToString(dr["value"]),
                                                        Convert.ToString(dr["comment"]));
                // import node and append it to the new doc.
                xd.DocumentElement.FirstChild.AppendChild(xd.ImportNode(stockingParameter, true));

            }

            foreach (DataRow dr in this.dtHarvestVals.Rows)
            {
                string season = Convert.ToString(dr["begmonth"]) + " " +
                                       Convert.ToString(dr["begday"]) + "-" +
                                       Convert.ToString(dr["endmonth"]) + " " +
                                       Convert.ToString(dr["endday"]);

                XmlNode harvestParameter = this.createHarvestParameter(
                                        Convert.ToString(harvestUnit[1]),                        
                                        Convert.ToString(dr["min"]),
                                        Convert.ToString(dr["max"]),
                                        Convert.ToString(dr["length units"]),
                                        season,
                                        Convert.ToString(dr["value"]),
                                        Convert.ToString(dr["comment"]));
                xd.DocumentElement.FirstChild.AppendChild(xd.ImportNode(harvestParameter, true));
            }

            return xd;
        }
        /// <summary>
        /// here to handle row changing issues where after a deletion the data table wont
        /// accept new changes.
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void timer1_Tick(Object o, EventArgs e)
        {
            ((GridForm)getWindow()).timer1.Enabled = false;
            // Runs after a declined delete: RejectChanges brings back the deleted parent row and its
            // child rows, and Expand(-1) reopens every row in the grid; as in DualGridForm, a grid
            // that cannot expand them (Mono's throws) is left as it is.
            foreach (DataTable table in this.dsVector.Tables)
                foreach (DataRow row in table.Select(null, null, DataViewRowState.Deleted)) row.RejectChanges();
            try {((GridForm)getWindow()).dataGrid1.Expand(-1);} catch (Exception) {}
        }

        private void timer2_Tick(Object o, EventArgs e)
        {
            ((DualGridForm)getWindow()).timer2.Enabled = false;
            foreach (DataTable table in this.dsHarvest.Tables)
                foreach (DataRow row in table.Select(null, null, DataViewRowState.Deleted)) row.RejectChanges();
            try {((DualGridForm)getWindow()).dataGrid2.Expand(-1);} catch (Exception) {}
        }


        private void confirmDelete(Object o, DataRowChangeEventArgs e)
        {
            DialogResult dr = MessageBox.Show("Deleting this parameter will delete its related data. " +
                " You cannot undo this action.  Do you wish to continue?",
                "Delete Row?", MessageBoxButtons.YesNo);
            // check response
            if (dr == DialogResult.Yes)
            {
                // delete the rows with no recovery.
                this.dsVector.AcceptChanges();
            }
            else
            {
                ((GridForm)getWindow()).timer1.Enabled = true;
            }

        }

        private void confirmDeleteHarvest(Object o, DataRowChangeEventArgs e)
        {

            DialogResult dr = MessageBox.Show("Deleting this parameter will delete its related data. " +
                " You cannot undo this action.  Do you wish to continue?",
                "Delete Row?", MessageBoxButtons.YesNo);
            // check response
            if (dr == DialogResult.Yes)
            {
                // delete the rows with no recovery.
                this.dsHarvest.AcceptChanges();
            }
            else
            {
                ((DualGridForm)getWindow()).timer2.Enabled = true;
            }

        }

        // Spawn new harvest parameter
        private XmlNode createHarvestParameter(string units, string min, string max, string length_units,
                string harvestSeason, string numValue, string comment)
    {
        // first create a new XmlNode
        XmlDocument np = new XmlDocument();
        // The fragment root declares both the default and bass prefixes as the model namespace, so
        // the inner XML can use either.
        np.LoadXml("<fragment xmlns=\"" + dataPath.XMLNAMESPACE +
            "\" xmlns:bass=\"" +
            BASS_Interfaces.dataPath.XMLNAMESPACE + "\"  />");

        XmlNode nn = np.DocumentElement;
        // set up the nodes inner xml
        // Values are escaped as they are joined into the markup.
        string inner = "<harvestParameter units=\"" + System.Security.SecurityElement.Escape(units) + "\" bass:comment=\"" + System.Security.SecurityElement.Escape(comment) + "\">";

        inner += "<bass:selectionClass awl=\"l\" units=\"" + System.Security.SecurityElement.Escape(length_units) + "\">";
        inner += "<bass:selectionClassMin>" + System.Security.SecurityElement.Escape(min) + "</bass:selectionClassMin>";
        inner += "<bass:selectionClassMax>" + System.Security.SecurityElement.Escape(max) + "</bass:selectionClassMax></bass:selectionClass>";
        inner += "<bass:harvestSeason>" + System.Security.SecurityElement.Escape(harvestSeason) + "</bass:harvestSeason>";
        inner += "<bass:stringValue>" + System.Security.SecurityElement.Escape(numValue) + "</bass:stringValue>";
        inner += "</harvestParameter>";

        // set the nodes inner xml
        nn.InnerXml = inner;
        
        // Returns the new element, which is still owned by np; the caller must ImportNode it.
        return nn.FirstChild;
    }


    // Spawn new stocking parameter
        private XmlNode createStockingParameter(string units, string age, string aunits, string wt, string wunits,
                string season, string schedule, string numValue, string comment)
        {
            // first create a new XmlNode
            XmlDocument np = new XmlDocument();
            np.LoadXml("<fragment xmlns=\"" + dataPath.XMLNAMESPACE +
                "\" xmlns:bass=\"" +
                BASS_Interfaces.dataPath.XMLNAMESPACE + "\"  />");

            XmlNode nn = np.DocumentElement;
            // set up the nodes inner xml
            // Same namespace and escaping rules as the harvest builder; the child order here is
            // the order dataArrived reads back.
            string inner = "<stockingParameter units=\"" + System.Security.SecurityElement.Escape(units) + "\" bass:comment=\"" + System.Security.SecurityElement.Escape(comment) + "\">";

            inner += "<bass:stockingAge units=\"" + System.Security.SecurityElement.Escape(aunits) + "\">" + System.Security.SecurityElement.Escape(age) + "</bass:stockingAge>";
            inner += "<bass:stockingWt units=\"" + System.Security.SecurityElement.Escape(wunits) + "\">" + System.Security.SecurityElement.Escape(wt) + "</bass:stockingWt>";
            inner += "<bass:stockingSeason>" + System.Security.SecurityElement.Escape(season) + "</bass:stockingSeason>";
            inner += "<bass:fisherySchedule>" + System.Security.SecurityElement.Escape(schedule) + "</bass:fisherySchedule>";
            
            inner += "<bass:numericValue>" + System.Security.SecurityElement.Escape(numValue) + "</bass:numericValue>";

            inner += "</stockingParameter>";

            // set the nodes inner xml
            nn.InnerXml = inner;
            
            return nn.FirstChild;
        }


    }
}
