/*
 * Base for editors whose grid shape comes from the configuration document: initializeEditor reads
 * the column names for the command, adds one row per value listed under the first column, and
 * names the table after the command. Derived editors reach the table through getDataTab, call
 * cleanUpNullValues before saving so empty cells hold text or false instead of DBNull, and use the
 * node builders to turn grid rows back into parameter XML. isNumeric decides whether a value is
 * written as a numericValue or a formulaValue.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Data;
using System.Xml.Schema;
using BASS_Interfaces;
using BASS_FORM_LIBRARY;

namespace BASS_22_GUI_code
{
    /// <summary>
    /// Editor base that shows a grid whose columns and rows are defined in the configuration data.
    /// </summary>
    public abstract class StaticGrid : CommandEditorHelper
    {
        /// <summary>
        /// Set by initializeEditor; null before that runs.
        /// </summary>
        private bassDataTable dataTab;

        protected StaticGrid() { }

        protected bassDataTable getDataTab()
        {
            return dataTab;
        }

        protected void setDataTab(bassDataTable newDataTab)
        {
            dataTab = newDataTab;
        }

        /// <summary>
        /// Only DBNull cells change. The plot commands are tested first, so there "Use File" gets
        /// an empty string while age, weight and length get false; elsewhere "Use File" becomes
        /// false, "=" becomes "=" and any other column an empty string.
        /// </summary>
        public void cleanUpNullValues(DataTable dt)
        {
            foreach (DataRow row in dt.Rows)
            {
                foreach (DataColumn column in dt.Columns)
                {
                    if (!row[column.ColumnName].Equals(DBNull.Value))
                        continue;

                    if (getDataXPath().bassCommand.Equals("summary_plots") || getDataXPath().bassCommand.Equals("annual_plots"))
                    {
                        if (column.ColumnName == "age" || column.ColumnName == "weight" || column.ColumnName == "length")
                            row[column.ColumnName] = false;
                        else
                            row[column.ColumnName] = string.Empty;
                    }
                    else if (column.ColumnName.Equals("Use File"))
                    {
                        row[column.ColumnName] = false;
                    }
                    else if (column.ColumnName.Equals("="))
                    {
                        row[column.ColumnName] = "=";
                    }
                    else
                    {
                        row[column.ColumnName] = string.Empty;
                    }
                }
            }
        }

        public void cleanUpNullValues()
        {
            cleanUpNullValues(getDataTab());
        }

        public override void initializeEditor()
        {
            base.initializeEditor();
            dataTab = new bassDataTable();
            ArrayList columnNames = getColumnNames();
            foreach (string columnName in columnNames)
            {
                // A DataColumn made from a name alone holds strings.
                dataTab.Columns.Add(new DataColumn(columnName));
            }

            // Only the first column supplies the initial rows.
            foreach (string columnName in columnNames)
            {
                // Example: if the first configured column lists "a" and "b", the table gets two
                // rows with that column set and every other cell DBNull; with no columns there are
                // no rows.
                foreach (string rowValue in getRowValues(columnName))
                {
                    DataRow row = dataTab.NewRow();
                    row[columnName] = rowValue;
                    dataTab.Rows.Add(row);
                }
                // Leaves after the first column.
                break;
            }

            dataTab.TableName = getDataXPath().bassCommand;
            setDataTab(dataTab);
        }

        protected virtual ArrayList getColumnNames(string prefix, string bassCommand)
        {
            ArrayList names = new ArrayList();
            XmlDocument config = getConfigData();
            // The command entry is found by prefix plus command name; if the configuration has no
            // such entry, columns is null and the loop throws.
            XmlNode columns = config.SelectSingleNode("/bassconfig/command_editors/command[@name='" + prefix + bassCommand + "']/columns");
            foreach (XmlNode column in columns.ChildNodes)
            {
                string name = column.Attributes.GetNamedItem("name").Value;
                // The configuration spells the equals column as EQUALS; it becomes "=", the name
                // that cleanUpNullValues fills with "=".
                if (!name.Equals("EQUALS"))
                    names.Add(name);
                else
                    names.Add("=");
            }
            return names;
        }

        protected virtual ArrayList getColumnNames()
        {
            return getColumnNames(getDataXPath().prefix, getDataXPath().bassCommand);
        }

        protected virtual ArrayList getRowValues(string columnName)
        {
            ArrayList values = new ArrayList();
            XmlDocument config = getConfigData();
            XmlNode column = config.SelectSingleNode("/bassconfig/command_editors/command[@name='"
                + getDataXPath().prefix + getDataXPath().bassCommand
                + "']/columns/column[@name='" + columnName + "']");
            // Each child element's text is one row value, in document order.
            foreach (XmlNode value in column.ChildNodes)
            {
                values.Add(value.InnerText);
            }
            return values;
        }

        protected XmlNode createSpeciesInteractionNode(string species, string units, string chemical, string theValue, string comment)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<fragment xmlns=\"" + dataPath.XMLNAMESPACE + "\" xmlns:bass=\"" + dataPath.XMLNAMESPACE + "\"  />");
            XmlNode fragment = doc.DocumentElement;
            // The element type follows theValue; the 0 is a placeholder, and theValue is then
            // passed to setChildsValue on paramValue.
            if (isNumeric(theValue))
                fragment.InnerXml = "<bass:speciesInteraction><bass:paramValue><bass:numericValue>0</bass:numericValue></bass:paramValue></bass:speciesInteraction>";
            else
                fragment.InnerXml = "<bass:speciesInteraction><bass:paramValue><bass:formulaValue>0</bass:formulaValue></bass:paramValue></bass:speciesInteraction>";

            setAttributeOfElement(fragment.FirstChild, "units", units, "-", false);
            setAttributeOfElement(fragment.FirstChild, "species", species, "", false);
            // chemical and comment are added only when non-empty, and comment is the only one set
            // with the last flag true.
            if (!chemical.Equals(string.Empty))
                setAttributeOfElement(fragment.FirstChild, "chemical", chemical, "none", false);
            if (!comment.Equals(string.Empty))
                setAttributeOfElement(fragment.FirstChild, "comment", comment, "", true);
            setChildsValue(fragment.FirstChild.FirstChild, theValue);
            // Returns the speciesInteraction element itself, not the wrapper.
            return fragment.FirstChild;
        }

        protected XmlNode createVariantCommandParameter(string labelName, string parameterValue, string units, string log, string temperature, bool usefile, string comments, string command_name, string command_alias)
        {
            // An empty value gives null, so no element is produced for that row.
            if (parameterValue.Equals(string.Empty))
                return null;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<fragment xmlns=\"" + dataPath.XMLNAMESPACE + "\" xmlns:bass=\"" + dataPath.XMLNAMESPACE + "\"  />");
            XmlNode fragment = doc.DocumentElement;

            string name = command_alias != string.Empty ? command_alias : command_name;
            // labelXml also closes the Parameter element, so each string below is one complete
            // element. Example: name "habitatparameters", label "depth", value "2.5", no file
            // gives
            // <habitatparametersParameter><paramValue><numericValue>2.5</numericValue></paramValue><bass:habitatparametersLabel>depth</bass:habitatparametersLabel></habitatparametersParameter>.
            string labelXml = "<bass:" + name + "Label>" + System.Security.SecurityElement.Escape(labelName) + "</bass:" + name + "Label></" + name + "Parameter>";
            string includeXml = "<" + name + "Parameter><bass:include>" + System.Security.SecurityElement.Escape(parameterValue) + "</bass:include>" + labelXml;
            string numericXml = "<" + name + "Parameter><paramValue><numericValue>" + System.Security.SecurityElement.Escape(parameterValue) + "</numericValue></paramValue>" + labelXml;
            string formulaXml = "<" + name + "Parameter><paramValue><formulaValue>" + System.Security.SecurityElement.Escape(parameterValue) + "</formulaValue></paramValue>" + labelXml;

            // usefile takes precedence over the numeric test, so a numeric value with Use File set
            // is still written as an include.
            if (usefile)
                fragment.InnerXml = includeXml;
            else if (isNumeric(parameterValue))
                fragment.InnerXml = numericXml;
            else
                fragment.InnerXml = formulaXml;

            setAttributeOfElement(fragment.FirstChild, "units", units, "-", false);
            if (!log.Equals(string.Empty))
                setAttributeOfElement(fragment.FirstChild, "log", log, "", false);
            if (!temperature.Equals(string.Empty))
                setAttributeOfElement(fragment.FirstChild, "temperature", temperature, "0", false);
            if (!comments.Equals(string.Empty))
                setAttributeOfElement(fragment.FirstChild, "comment", comments, "", true);
            // Unlike createSpeciesInteractionNode, this returns the wrapper fragment; the
            // parameter element is its first child.
            return fragment;
        }

        protected bool isNumeric(string testStr)
        {
            try
            {
                // Parsing uses the current culture; an empty string fails and gives false, a null
                // string converts to 0 and counts as numeric, and only FormatException is caught,
                // so other exceptions propagate.
                Convert.ToDouble(testStr);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
