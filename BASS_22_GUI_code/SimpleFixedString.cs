/*
 * Edits one command value through a combo box whose items come from the command's config entry,
 * reusing SingleStringNumeric's loading and saving with a FixedStringEditor form.
 */
using BASS_FORM_LIBRARY;
using System;
using System.Xml;

namespace BASS_22_GUI_code
{
    public class SimpleFixedString : SingleStringNumeric
    {
        protected string[] comboBoxItems;
        protected string comboBoxName;
        public SimpleFixedString() : base()
        {
            this.comboBoxName = "cboValue";
        }

        /// <summary>
        /// The base constructor calls this override before this constructor's body runs, so it must
        /// not rely on comboBoxName.
        /// </summary>
        protected override _SuperEditorForm makeForm()
        {
            return new FixedStringEditor();
        }

        public override void initializeEditor()
        {
            base.initializeEditor();
            XmlDocument xmlconfig = getConfigData();
            XmlNode Items = xmlconfig.SelectSingleNode("//command[@name='" + getDataXPath().prefix + getDataXPath().bassCommand + "']/combobox[@name='" + comboBoxName + "']");
            comboBoxItems = new string[Items.ChildNodes.Count];
            int itemcount = 0;
            String defaultItem = "";
            foreach (XmlNode item in Items.ChildNodes)
            {
                comboBoxItems[itemcount] = item.InnerText;
                // If several items carry a default attribute the last one wins; with none, the
                // default passed on is empty.
                if (item.Attributes.GetNamedItem("default") != null) 
                    defaultItem = item.InnerText;
                itemcount++;
            }
            ((FixedStringEditor)getWindow()).PrepareComboBox(comboBoxName, comboBoxItems, defaultItem);
        }
    }
}
