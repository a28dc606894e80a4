/*
 * Edits a command whose parameters appear as grid rows, reading them from and writing them back to
 * the command's XML. The constructor builds and shows the window; initializeEditor then shapes the
 * table and window, resolves the command alias and creates the DataView. dataArrived fills the
 * rows from the XML and binds the table through setTableToView; saveData rebuilds the XML from the
 * rows, and saveCommand sends the result as a message. initializeEditor must run before
 * dataArrived, since dv and _commandAlias are set there. The window may be a GridForm or an
 * EcoParamEditor: each window call tries GridForm first and falls back when the cast throws.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

using BASS_Interfaces;
using BASS_FORM_LIBRARY;

namespace BASS_22_GUI_code
{
    /// <summary>
    /// This command handles general commands containing only 'paramValue' element (or 'include')
    /// </summary>
    public class VariantCommand : StaticGrid
    {
        /// <summary>
        /// Command name with underscores removed, so "Art_In_Filter" becomes "ArtInFilter"; used in
        /// the config lookup and as the XML element name.
        /// </summary>
        protected string _commandName;
        /// <summary>
        /// Alias taken from the config's "labeled" attribute; empty when there is none, and then
        /// the plain command name is used.
        /// </summary>
        protected string _commandAlias;
        /// <summary>
        /// Created only in initializeEditor, so setTableToView throws NullReferenceException if it
        /// is called first.
        /// </summary>
        private DataView dv;

        public VariantCommand(string commandName)
            : base()
        {
            _commandAlias = "";
            // remove any "_" from the string
            _commandName = commandName.Replace("_", string.Empty);

            // makeForm is virtual, so a subclass can supply a different window.
            setWindow(makeForm());

            // If makeForm returns something other than a GridForm, the cast throws
            // InvalidCastException, a SystemException. It is caught, so neither the callback is
            // set nor the window shown here.
            try
            {
                ((GridForm) getWindow()).setObjectCallbackHandle(this);
                getWindow().Show();
            }
            catch (SystemException)
            {
                
            }
        }

        protected virtual _SuperEditorForm makeForm()
        {
            return new GridForm();
        }

        public override void initializeEditor()
        {
            base.initializeEditor();

             BASS_Interfaces.bassDataTable t = getDataTab();
            // Removing and re-adding "Use File" types the column as Boolean and moves it to the
            // end of the table, dropping any values it held.
            if (t.Columns.Contains("Use File"))
            {
                t.Columns.Remove("Use File");
                t.Columns.Add("Use File", typeof(Boolean));
            }
            
            //
            // make a list of the columns which should have a log check box
            // the list is checked against the column name in the DataTable
            // If the table column name is in this list, it is given a check box
            //

            // log column table
            string[] logTable = { "log", "ln"};

            // The GridForm cast throws when the window is an EcoParamEditor, and the catch repeats
            // the same steps on that type.
            try
            {
                ((GridForm)getWindow()).setVariantCommandGridStyle(logTable, t, getDataXPath().bassCommand);
                int w = ((GridForm)getWindow()).getWindowWidth();
                // The window is widened by 35 percent, truncated, so a width of 600 becomes 810.
                w = (int)(1.35 * w);
                ((GridForm)getWindow()).setWindowWidth(w);
            }
            catch (SystemException)
            {
                // run for Art_In_Filter
                ((EcoParamEditor)getWindow()).setVariantCommandGridStyle(logTable, t, getDataXPath().bassCommand);
                int w = ((EcoParamEditor)getWindow()).getWindowWidth();
                w = (int)(1.35 * w);
                ((EcoParamEditor)getWindow()).setWindowWidth(w);
            }

            try
            {
                // get the alias for this command
                XmlNode labeled = getConfigData().SelectSingleNode("/bassconfig/command_editors/command[@name='" + getDataXPath().prefix + _commandName + "']").Attributes.GetNamedItem("labeled");
                _commandAlias = labeled.Value;
            }
            catch (NullReferenceException)
            {
                _commandAlias = string.Empty;
            }

            // set up the dataview object which will be bound to the data
            dv = new DataView(getDataTab());
        }

        protected override void dataArrived()
        {
            // call super
            base.dataArrived();

            XmlDocument xml = getDataXML();
            string element;
            // The alias takes precedence, so with alias "Foo" the elements searched are
            // "FooParameter", then "bass:FooParameter".
            if (_commandAlias != "")
                element = _commandAlias;
            else
                element = _commandName;

            XmlNodeList commandParams = xml.GetElementsByTagName(element + "Parameter");
            if (commandParams.Count == 0)
                commandParams = xml.GetElementsByTagName("bass:" + element + "Parameter");

            foreach (XmlNode node in commandParams)
            {
                XmlElement elem = (XmlElement)node;
                // Every row is checked against every parameter node, so the "=" column is filled
                // on all rows even when nothing matches.
                foreach (DataRow row in getDataTab().Rows)
                {
                    row["="] = "=";

                    // A row matches when its Parameter cell equals the text of the node's last
                    // child, which is taken to hold the parameter name.
                    if (row["Parameter"].Equals(node.LastChild.InnerText))
                    {
                        // fill in the attributes in the table
                        if (node.Attributes.GetNamedItem("units") != null)
                            row["Units"] = node.Attributes.GetNamedItem("units").Value;
                        else
                            row["Units"] = string.Empty;


                        // Log is cleared only when the table has that column.
                        if (node.Attributes.GetNamedItem("log") != null)
                            row["Log"] = node.Attributes.GetNamedItem("log").Value;
                        else if (row.Table.Columns.Contains("Log"))
                            row["Log"] = string.Empty;

                        // ArgumentException covers a table without a temperature column.
                        try
                        {
                            if (node.Attributes.GetNamedItem("temperature") != null)
                                row["temperature"] = node.Attributes.GetNamedItem("temperature").Value;
                            else if (row.Table.Columns.Contains("temperature"))
                                row["temperature"] = string.Empty;
                        }
                        catch (ArgumentException)
                        {
                        }

                        // fill in the nested children
                        foreach (XmlNode child in node.ChildNodes)
                        {
                            // An include child marks the row as using a file. The value still
                            // comes from the node's first child, and a missing "Use File" column
                            // raises ArgumentException, which is ignored.
                            if (child.LocalName.Equals("include"))
                            {
                                try
                                {
                                    row["Use File"] = true;
                                    row["Value"] = node.FirstChild.InnerText;
                                }
                                catch (ArgumentException)
                                {
                                }
                            }
                            // The value always comes from the node's first child, whichever child
                            // matched.
                            if (child.LocalName.Equals("paramValue"))
                                row["Value"] = node.FirstChild.InnerText;
                        }

                        // fill in comments
                        if (node.Attributes.GetNamedItem(getDataXPath().prefix + "comment") != null ||
                            node.Attributes.GetNamedItem("comment") != null)
                        {
                            // The comment is read with the last argument false first, then re-read
                            // with true if that gives an empty or DBNull value.
                            row["Comments"] = getAttributeOfElement(node, "comment", false);
                            if (row["Comments"].Equals(string.Empty) || row["Comments"].Equals(DBNull.Value))
                                row["Comments"] = getAttributeOfElement(node, "comment", true);
                        }
                    }
                }
            }

            // get the command comment
            try
            {
                // The command comment is expected on the first child of the document's first node;
                // a missing node or attribute throws NullReferenceException.
                string com = xml.FirstChild.FirstChild.Attributes.GetNamedItem("comment").InnerText;
                setCommandComment(com);
            }
            catch (NullReferenceException)
            {
                // check if there is an (aliases) command where the comment is one level above
                try
                {
                    // Fallback for aliased commands: the comment is read from the document
                    // element's first child.
                    string aliasedCom = getAttributeOfElement(xml.DocumentElement.FirstChild, "comment", true);
                    setCommandComment(aliasedCom);
                }
                catch (NullReferenceException)
                {
                }
            }

            setTableToView(getDataTab());
        }

        public void setTableToView(bassDataTable table)
        {
            // cleanUpNullValues runs before the table is bound.
            cleanUpNullValues();
            
            dv.Table = table;
            dv.Table.Select();
            // The grid allows editing existing parameter rows but not adding or deleting them.
            dv.AllowNew = false;
            dv.AllowDelete = false;

            // get connected again
            try
            {
                ((GridForm)getWindow()).setDataViewGridBinding(dv);
            }
            catch (SystemException)
            {
                // art_in_Filter
                ((EcoParamEditor)getWindow()).setDataViewGridBinding(dv);
            }
        }

        /// <summary>
        /// Save command to the command queue
        /// </summary>
        protected override void saveCommand()
        {
            base.saveCommand();

            // The message comes from getSaveMessage after the base save step has run.
            bassMessage mymessage = getSaveMessage();
            sendMessage(mymessage);
        }

        /// <summary>
        /// Overrides save data from super to
        /// fit this type of command format
        /// </summary>
        protected override XmlDocument saveData()
        {
            // copy the current command document
            XmlDocument vXML = (XmlDocument)getDataXML().Clone();

            // remove all old parameters
            XmlNode currCommand = vXML.DocumentElement.FirstChild;
            // The command element in the cloned document is emptied, so only rows written below
            // survive the save.
            while (currCommand.HasChildNodes)
                currCommand.RemoveChild(currCommand.FirstChild);

            // loop through the table rows and build a new paramValue tags
            bassDataTable currTable = getDataTab();
            // The string casts below fail on DBNull cells, so cleanUpNullValues runs before the
            // row loop.
            cleanUpNullValues();
            foreach (DataRow row in currTable.Rows)
            {
                XmlNode node = null;
                string log = string.Empty;
                if (currTable.Columns.Contains("Log"))
                    log = (string)row["Log"];

                // Rows with an empty Value are left out of the saved command.
                if (!row["Value"].Equals(string.Empty))
                {
                    // The four branches cover which of the temperature and "Use File" columns
                    // exist. A missing column is passed as an empty string or false.
                    if (!currTable.Columns.Contains("temperature") && !currTable.Columns.Contains("Use File"))
                        node = createVariantCommandParameter((string)row["Parameter"], (string)row["Value"], (string)row["Units"],
                                                            log, string.Empty, false,
                                                             (string)row["Comments"], _commandName, _commandAlias);
                    else if (!currTable.Columns.Contains("temperature") && currTable.Columns.Contains("Use File"))
                        node = createVariantCommandParameter((string)row["Parameter"], (string)row["Value"], (string)row["Units"],
                                                           log, string.Empty, (bool)row["Use File"],
                                                            (string)row["Comments"], _commandName, _commandAlias);
                    else if (!currTable.Columns.Contains("Use File") && currTable.Columns.Contains("temperature"))
                        node = createVariantCommandParameter((string)row["Parameter"], (string)row["Value"], (string)row["Units"],
                                                           log, (string)row["temperature"], false,
                                                            (string)row["Comments"], _commandName, _commandAlias);
                    else
                    {
                        // When both columns exist, an ArgumentException whose message mentions
                        // "Use File" is retried with false for that flag. Any other
                        // ArgumentException leaves node null, and the row is skipped.
                        try
                        {
                            node = createVariantCommandParameter((string)row["Parameter"], (string)row["Value"], (string)row["Units"],
                                                           log, (string)row["temperature"], (bool)row["Use File"],
                                                            (string)row["Comments"], _commandName, _commandAlias);
                        }
                        catch (ArgumentException ex)
                        {
                            // There was exeption about a column named use file, but the regular column was named 'Use File'
                            Regex r = new Regex("Use File");
                            Match m = r.Match(ex.Message);
                            if (m.Success)
                                node = createVariantCommandParameter((string)row["Parameter"], (string)row["Value"], (string)row["Units"], log,
                                                                (string)row["temperature"], false,
                                                                (string)row["Comments"], _commandName, _commandAlias);
                        }
                    }

                    // The created node belongs to another document, so its first child is imported
                    // before being appended.
                    if (node != null)
                        currCommand.AppendChild(vXML.ImportNode(node.FirstChild, true));
                }
            }

            // add command comments back to paramValue tags
            string comment = getCommandComment();
            // An empty command comment removes the attribute; otherwise the trimmed comment is set
            // on the command element.
            if (comment == string.Empty)
                currCommand = bassStaticCommon.removeCommentAttribute(currCommand);
            else
                setAttributeOfElement(currCommand, "comment", comment.Trim(), "", true);

            return vXML;
        }
    }
}
