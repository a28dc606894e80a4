/*
 * Edits a command holding one value and a comment. The constructor shows the form from makeForm,
 * dataArrived copies the value and comment into it, and saveData writes them back into a copy of
 * the data document. A bass:include first child marks an included value, and the usingInclude flag
 * set then decides where saveData writes.
 */
using BASS_Interfaces;
using System;
using System.Windows.Forms;
using System.Xml;

namespace BASS_22_GUI_code
{
    public class SingleStringNumeric : CommandEditorHelper
    {
        string paramValue = null;
        bool usingInclude = false;
        public SingleStringNumeric()
        {
            // makeForm is virtual so subclasses choose the form; getValue and setValue cast it to
            // _CommandWithComment, so the form must be one.
            BASS_FORM_LIBRARY._SuperEditorForm window = makeForm();
            window.setObjectCallbackHandle(this);
            setWindow(window);
            window.Show();
        }

        //overwrite this to make a different chlid form
        protected virtual BASS_FORM_LIBRARY._SuperEditorForm makeForm()
        {
            return new BASS_FORM_LIBRARY.SingleValue();
        }

        protected string getValue()
        {
            paramValue = ((BASS_FORM_LIBRARY._CommandWithComment)getWindow()).getValue();
            return paramValue;
        }

        protected void setValue(string newValue)
        {
            ((BASS_FORM_LIBRARY._CommandWithComment)getWindow()).setValue(newValue);
            paramValue = newValue;
        }

        protected override void dataArrived()
        {
            base.dataArrived();
            if (getDataXML() != null)
            {
                // An included value is read from the document element itself, any other from its
                // first child; the comment always comes from the first child.
                if (getDataXML().DocumentElement.FirstChild.Name == "bass:include")
                {
                    setValue(getChildsValue(getDataXML().DocumentElement));
                    setCommandComment(getAttributeOfElement(getDataXML().DocumentElement.FirstChild, "comment", true));
                    usingInclude = true;
                }
                else
                {
                    setValue(getChildsValue(getDataXML().DocumentElement.FirstChild));
                    setCommandComment(getAttributeOfElement(getDataXML().DocumentElement.FirstChild, "comment", true));
                }
            }
        }

        protected override void saveCommand()
        {
            base.saveCommand();

            bassMessage saveMessage = getSaveMessage();
            sendMessage(saveMessage);
        }

        //save the data to the xmldocument
        protected override XmlDocument saveData()
        {
            if (getDataXML() == null)
                return null;
            // Changes go into a Clone of the data document, which is what gets returned.
            XmlDocument controlXML = (XmlDocument)getDataXML().Clone();
            if (usingInclude)
            {
                // Included values are written lower-cased.
                setChildsValue(controlXML.DocumentElement, getValue().ToLower());
                setAttributeOfElement(controlXML.DocumentElement.FirstChild, "comment", getCommandComment(), "", true);
            }
            else
            {
                setChildsValue(controlXML.DocumentElement.FirstChild, getValue());
                setAttributeOfElement(controlXML.DocumentElement.FirstChild, "comment", getCommandComment(), "", true);
            }
            // The comment was just written even when empty, so an empty one is then removed as the
            // bass:comment attribute.
            if (getCommandComment().Equals(String.Empty))
            {
				XmlAttribute comment = controlXML.DocumentElement.FirstChild.Attributes["bass:comment"];
				controlXML.DocumentElement.FirstChild.Attributes.Remove(comment);
            }
            return controlXML;
        }
    }
}
