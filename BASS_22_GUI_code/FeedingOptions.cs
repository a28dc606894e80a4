using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;

using BASS_FORM_LIBRARY;
using BASS_Interfaces;

namespace BASS_22_GUI_code
{
    /// <summary>
    /// Grid editor for feeding options: one row per option with Model Type, Min, Max and Comments,
    /// plus one selection class kind and units shared by all rows.
    /// </summary>
    public class FeedingOptions : StaticGrid
    {
        /// <summary>
        /// Created at field initialization so the constructor can register this helper as the
        /// form's callback before handing it to setWindow.
        /// </summary>
        private _SuperEditorForm window = new ClassGridForm();

        public FeedingOptions()
        {
            ((ClassGridForm)window).setObjectCallbackHandle(this);

            this.setWindow(window);
            window.Show();
        }

        override public void initializeEditor()
        {
            base.initializeEditor();

            //Widens the window to hold the larger txt feedOpt box
            ((ClassGridForm)getWindow()).Width = Convert.ToInt32(((ClassGridForm)getWindow()).Width * 1.15); // 1.15 to accommodate wider txtbox

            //Will load the box with feeding option types from cfg file
            string[] feedingStyle = new string[getConfigData().SelectSingleNode("//column[@name=\"Model Type\" and @number=\"3\"]").ChildNodes.Count];
            // The config must hold a column named Model Type numbered 3, or SelectSingleNode
            // returns null and this throws. Every child node, of any type, becomes one entry.
            int index = 0;
            foreach (XmlNode node in getConfigData().SelectSingleNode("//column[@name=\"Model Type\" and @number=\"3\"]").ChildNodes)
            {
                feedingStyle[index] = node.InnerText;
                index++;
            }

            ((ClassGridForm)getWindow()).setFeedingParamGridStyle("feeding_options", feedingStyle);
        }

        protected override void saveCommand()
        {
            base.saveCommand();
            bassMessage saveMsg = getSaveMessage();
            sendMessage(saveMsg);
        }

        protected override XmlDocument saveData()
        {
            //This method reads the changes made by the user through the
            //FeedingOptions class and fills in bass.dom.

            //The following statement makes a copy of the XmlDocument that was given to this class for make changes to the copy.
            //This keeps from saving changes in the data that the user has not requested or forgotten about.
            //Once the user saves the data then we wants to salvage all of these changes.

            XmlDocument saveDom = (XmlDocument)getDataXML().Clone();
            // The first child of the root is the feeding-parameter container; its comment is set
            // here and all its children are replaced below.
            XmlNode oldFeedingParams = saveDom.DocumentElement.FirstChild;

            //Save comment
            string strComment = getCommandComment();
            if (strComment != String.Empty)
            {
                setAttributeOfElement(oldFeedingParams, "comment", strComment, String.Empty, true);
            }
            else
            {
                //Need to be able to delete data
                XmlAttribute commentAttr = (XmlAttribute)oldFeedingParams.Attributes.GetNamedItem("comment");
                if (commentAttr == null)
                {
                    commentAttr = (XmlAttribute)oldFeedingParams.Attributes.GetNamedItem("bass:comment");
                }
                oldFeedingParams.Attributes.Remove(commentAttr);
            }

            //get other data

            string feedingKind = ((ClassGridForm)getWindow()).getClassListBox().Text;
            // Turns the list text into the one-letter awl code that dataArrived reads back; any
            // other text is saved as typed.
            switch (feedingKind)
            {
                case "age":
                    feedingKind = "a";
                    break;
                case "weight":
                    feedingKind = "w";
                    break;
                case "length":
                    feedingKind = "l";
                    break;
            }

            // Empties the container so the saved data holds only the rows now in the grid.
            while (saveDom.DocumentElement.FirstChild.HasChildNodes)
            {
                XmlNode kill = saveDom.DocumentElement.FirstChild.FirstChild;
                saveDom.DocumentElement.FirstChild.RemoveChild(kill);
            }

            // Rows with no Min, no Max or a null Model Type are left out. Min, Max and Model Type
            // must hold strings for the casts below.
            foreach (DataRow row in this.getDataTab().Rows)
                if (row["Max"] != DBNull.Value && !row["Max"].Equals(String.Empty) &&
                    row["Min"] != DBNull.Value && !row["Min"].Equals(String.Empty) &&
                    row["Model Type"] != DBNull.Value)
                {
                    // A DBNull comment converts to an empty string, so the element gets no comment
                    // attribute.
                    XmlNode fragment = this.createNewFeedingParam((string)row["Model Type"], feedingKind, ((ClassGridForm)getWindow()).txtUnits.Text, (string)row["Min"], (string)row["Max"], Convert.ToString(row["Comments"]));
                    // The fragment belongs to another XmlDocument and has to be imported before it
                    // can be appended here.
                    saveDom.DocumentElement.FirstChild.AppendChild(saveDom.ImportNode(fragment, true));
                }

            return saveDom;
        }

        private XmlNode createNewFeedingParam(string feedingOption, string selectionClass, string units, string Min, string Max, string Comment)
        {
            XmlDocument newParamDoc = new XmlDocument();
            // The default namespace and the bass prefix both map to the data namespace, so the
            // markup below parses and its unprefixed elements land in the same namespace.
            newParamDoc.LoadXml("<fragment xmlns=\"" + dataPath.XMLNAMESPACE + "\" xmlns:bass=\"" + dataPath.XMLNAMESPACE + "\"  />");
            XmlNode paramFrag = newParamDoc.DocumentElement;
            // Escaping keeps user text from breaking the markup; a value a<b becomes a&lt;b.
            feedingOption = System.Security.SecurityElement.Escape(feedingOption);
            selectionClass = System.Security.SecurityElement.Escape(selectionClass);
            units = System.Security.SecurityElement.Escape(units);
            Min = System.Security.SecurityElement.Escape(Min);
            Max = System.Security.SecurityElement.Escape(Max);
            if (Comment.Equals(String.Empty))
                paramFrag.InnerXml =
                    "<bass:feedingParam>" +
                        "<feedingOptions>" + feedingOption + "</feedingOptions>" +
                        "<selectionClass awl=\"" + selectionClass + "\" units=\"" + units + "\">" +
                            "<bass:selectionClassMin>" + Min + "</bass:selectionClassMin>" +
                            "<bass:selectionClassMax>" + Max + "</bass:selectionClassMax>" +
                        "</selectionClass>" +
                    "</bass:feedingParam>";
            else
                paramFrag.InnerXml =
                    "<bass:feedingParam bass:comment=\"" + System.Security.SecurityElement.Escape(Comment) + "\">" +
                        "<feedingOptions>" + feedingOption + "</feedingOptions>" +
                        "<selectionClass awl=\"" + selectionClass + "\" units=\"" + units + "\">" +
                            "<bass:selectionClassMin>" + Min + "</bass:selectionClassMin>" +
                            "<bass:selectionClassMax>" + Max + "</bass:selectionClassMax>" +
                        "</selectionClass>" +
                    "</bass:feedingParam>";

            // Returns the feedingParam element, not the wrapper.
            return paramFrag.FirstChild;
        }

        protected override void dataArrived()
        {
            base.dataArrived();

            //This method is given the xml document that will be used to
            //construct the GUI.

            XmlDocument dom = this.getDataXML();

            //Load list box options will age length and weight selection class
            // The selection class of the first feeding parameter; null when the data holds none.
            XmlNode weightNode = dom.DocumentElement.FirstChild.SelectSingleNode("*[1]/*[2]");
            string[] listBoxItems = { "age", "weight", "length" };
            ((ClassGridForm)getWindow()).getClassListBox().Items.AddRange(listBoxItems);

            //Given the list box item set, use that to change the list
            //box to correct selection.
            string listBoxSelection = this.getAttributeOfElement(weightNode, "awl", false);
            // Kind and units are read from the first feeding parameter only; with none, both stay
            // empty. saveData writes the same pair on every one.
            switch (listBoxSelection)
            {
                case "a":
                    ((ClassGridForm)getWindow()).getClassListBox().Text = "age";
                    break;
                case "l":
                    ((ClassGridForm)getWindow()).getClassListBox().Text = "length";
                    break;
                case "w":
                    ((ClassGridForm)getWindow()).getClassListBox().Text = "weight";
                    break;
            }

            string txtUnits = this.getAttributeOfElement(weightNode, "units", false);
            //set the units textbox to whatever is specified in the bass.dom
            ((ClassGridForm)getWindow()).txtUnits.Text = txtUnits;


            bassDataTable dTab = this.getDataTab();
            //fill up the data table
            foreach (XmlNode feedingNode in dom.DocumentElement.FirstChild.ChildNodes)
            {
                // Each feeding parameter is read by position: option text first, then the
                // selection class with Min before Max, which is the order createNewFeedingParam
                // writes.
                DataRow newRow = dTab.NewRow();
                newRow["Min"] = feedingNode.FirstChild.NextSibling.FirstChild.InnerText;
                newRow["Max"] = feedingNode.FirstChild.NextSibling.FirstChild.NextSibling.InnerText;

                newRow["Comments"] = this.getAttributeOfElement(feedingNode, "comment", true);
                newRow["Model Type"] = feedingNode.FirstChild.InnerText;
                dTab.Rows.Add(newRow);
            }

            cleanUpNullValues();
            //Get the comment for the overall command.
            try
            {
                // Prefers bass:comment, then comment; if neither exists, the null reference is
                // caught and the command comment is left as it was.
                XmlAttribute arrayComment = (XmlAttribute)dom.DocumentElement.FirstChild.Attributes.GetNamedItem("bass:comment");
                string commentString = string.Empty;
                if (arrayComment == null)
                    commentString = dom.DocumentElement.FirstChild.Attributes.GetNamedItem("comment").InnerText;
                else
                    commentString = arrayComment.InnerText;

                setCommandComment(commentString);
            }
            catch (NullReferenceException)
            { }

            //Causes the form to be updated.	
            DataView view = new DataView(dTab);
            view.Table.Select();
            view.AllowNew = true;
            ((ClassGridForm)getWindow()).setDataViewGridBinding(view);
        }
    }
}
