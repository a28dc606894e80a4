/*
 * Collects errorReport messages and shows them in an ErrorReporter window, which the constructor
 * builds and shows at once. handleMessage adds each message's procedure to the window's list and
 * keeps the message itself in savedMessages at the same position. Picking a list item looks up
 * that stored message and writes its details and source XPath into the text box.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

using BASS_FORM_LIBRARY;
using BASS_Interfaces;


namespace BASS_22_GUI_code
{
	/// <summary>
	/// Summary description for ErrorReporterHelper.
	/// </summary>
    public class ErrorReporterHelper : EditorWindowHelper
    {
        private ArrayList savedMessages = null;

        public ErrorReporterHelper()
        {
            savedMessages = new ArrayList();
                        
            // Populate the message Filter.
            this.getFilter().addProcedure(bassMessage.procedure.errorReport);
            // Create the user interface and map it to the helper and visaversa.
            setWindow(new ErrorReporter());
            getWindow().Show();
            ((ErrorReporter)getWindow()).getMessageListBox().SelectedIndexChanged += new System.EventHandler(this.ErrorReporterHelper_SelectedIndexChanged);
        }

        public override void handleMessage(bassMessage msg)
        {
            base.handleMessage(msg);
            
            ListBox messages = ((ErrorReporter)getWindow()).getMessageListBox();
            messages.Items.Add(msg.getProcedure());
            // The list items and savedMessages grow together one message at a time, so a list
            // index finds the matching stored message.
            savedMessages.Add(msg);
        }

        private void ErrorReporterHelper_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            bassMessage saveMsg = null;
            TextBox messageText = ((ErrorReporter)getWindow()).getMessageTextBox();
            // Clear the text
            messageText.Text = string.Empty;

            // Get the saved message
            int index = ((ErrorReporter)getWindow()).getMessageListBox().SelectedIndex;
            // SelectedIndex is -1 when nothing is selected, and the ArrayList indexer then throws
            // ArgumentOutOfRangeException. The catch turns that into null, so the text box stays
            // cleared.
            try
            {
                saveMsg = (bassMessage) savedMessages[index];
            }
            catch (System.ArgumentOutOfRangeException)
            {
                saveMsg = null;
            }
            
            if (saveMsg == null) return;
            
            // Error messages show their procedure parameter. Other messages show the root element
            // XML of their data, or no text if they carry none. In every case the source XPath is
            // appended after a divider line.
            if (saveMsg is bassErrorMessage)
            {
                messageText.Text = saveMsg.getProcedureParameter();
            }
            else
            {
                XmlDocument msgDoc = saveMsg.getMessageData();
                if (msgDoc != null)
                    messageText.Text = msgDoc.DocumentElement.OuterXml;
            }
            // Append the Source: xpath location.
            messageText.AppendText ("\r\n ------------- \r\n" + saveMsg.getSourceDataPath().getXPath() );
        }

		/// <summary>
		/// Closes the window when one exists, then calls windowClosing.
		/// </summary>
		public override void CancelClicked()
		{
            if (getWindow() != null)
				getWindow().Close();
			windowClosing();
		}
	}
}
