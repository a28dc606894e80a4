/*
 * Keeps a bounded history of application events and shows them in an EventViewer window. Each
 * entry is three strings: procedure name, detail and source. The constructor only subscribes the
 * filter, and initializeEditor builds the window later and replays the saved history into it.
 * handleMessage runs two switches on each message: the first opens or raises the window for
 * certain procedures, and the second formats an entry, stores it and forwards it to an open
 * window. Closing the window drops the reference but keeps the history.
 */
using System;
using System.Collections;
using System.Xml;
using System.Windows.Forms;

using BASS_FORM_LIBRARY;
using BASS_Interfaces;


namespace BASS_22_GUI_code
{
    /// <summary>
    /// Summary description for EventViewerHelper.
    /// </summary>
    public class EventViewerHelper : EditorWindowHelper
    {
        /// <summary>
        /// Holds string[3] entries. Its Capacity also serves as the cap on remembered events,
        /// because addToEventList drops the oldest entry once Count reaches Capacity.
        /// </summary>
        private ArrayList savedEvents = new ArrayList();
        /// <summary>
        /// Procedures this viewer subscribes to; dataImportError is added separately in the
        /// constructor. The errors, warnings and validation results that the other parts send
        /// are status reports, and showEventViewer (View > Event Viewer) opens the viewer.
        /// </summary>
        public bassMessage.procedure[] activeMessages = new bassMessage.procedure[]
		{
                bassMessage.procedure.fire_event, bassMessage.procedure.added, bassMessage.procedure.deleted,
                bassMessage.procedure.propertySavedEvent, bassMessage.procedure.statusReportEvent, bassMessage.procedure.closeCommandEvent,
                bassMessage.procedure.bmicomplete, bassMessage.procedure.bmiStatusUpdate, bassMessage.procedure.saveCommandFailed,
                bassMessage.procedure.errorReport, bassMessage.procedure.warningReport, bassMessage.procedure.projectValidated,
                bassMessage.procedure.projectNotValidated, bassMessage.procedure.projectValidationError, bassMessage.procedure.showEventViewer
		};

        /// <summary>
        /// One dialog is reused for every DOM write, and WriteDOM_Click sets its options again on
        /// each use.
        /// </summary>
        SaveFileDialog sfd = new SaveFileDialog();

        /// <summary>
        /// No window is built here. handleMessage calls initializeEditor the first time an opening
        /// procedure arrives while no window exists.
        /// </summary>
        public EventViewerHelper()
        {
          applyActiveMessages();
          this.getFilter().addProcedure (bassMessage.procedure.dataImportError);
        }

		/// <summary>
		/// Wire up the handler to the window and save button.
		/// </summary>
		override public void initializeEditor()
		{
            // A new EventViewer is made on each call. The capacity is handed to it before
            // base.initializeEditor, and savedEvents is replayed after it, so events received
            // while no window existed still appear.
            this.setWindow( new EventViewer() ); 

            // Make sure Form_Loaded method doesn't try to show the form before it is created.
            if ( !bassStaticCommon.splashScreenVisible ) this.getWindow().Show();
			
            ((EventViewer)getWindow()).setCapacity(savedEvents.Capacity);
			base.initializeEditor();
			
			((EventViewer)getWindow()).synchronizeEventLog(savedEvents);
			
			// Wire up the close icon.
			((EventViewer)getWindow()).Closed += new System.EventHandler(this.EventViewerHelper_Closed);
			
			// Wire up to the context menu so we can handle Clear EventList.
			((EventViewer)getWindow()).ContextMenu.MenuItems[0].Click += new EventHandler(EventViewerHelper_Click);
			
			((EventViewer)getWindow()).contextMenu1.MenuItems[1].Click += new EventHandler(WriteDOM_Click);
		}

		/// <summary>
		/// With the reference cleared, handleMessage stops forwarding entries, and the next opening
		/// procedure builds a fresh window. savedEvents is kept.
		/// </summary>
		void EventViewerHelper_Closed(object o, EventArgs e)
		{
			this.setWindow(null);
		}

		void WriteDOM_Click(object o, EventArgs e)
		{

			sfd.Title = "Write BASS DOM";
			sfd.DefaultExt = "xml";
			sfd.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*" ;
			sfd.FileName = "BASSDOM.xml";
			sfd.OverwritePrompt = true;
			sfd.ValidateNames = true; 

			// The dialog is shown outside the try, so only the write is guarded. Cancelling writes
			// nothing, and any exception from the write shows the message box.
			DialogResult result = sfd.ShowDialog();
			
			try
			{
				if (result.Equals(DialogResult.OK))
					this.getDOMExtension().writeDOMXMLDocument(sfd.FileName);

			}
			catch 
			{
				MessageBox.Show("Unable to write XML DOM at this time.");
			}
		}        
        
		/// <summary>
		/// Set the maximum number of events to remember from the configData.
		/// </summary>
		public void setMaxSavedEventsFromConfig()
		{
			// Get the configData.
			string maxSavedEventsString = "";
			
			// When no maxSavedEvents element exists, the list is empty and index 0 gives null. The
			// string then stays empty, Convert.ToInt32 throws FormatException, and the catch sets
			// the capacity to 100. For example, a value of 250 gives a capacity of 250, and
			// non-numeric text also falls back to 100.
			if (getConfigData().SelectNodes("//maxSavedEvents") is XmlNodeList)
			{
				XmlNodeList maxSavedEventsNodeList = getConfigData().SelectNodes("//maxSavedEvents");
				
				XmlNode maxSavedEventsNode = maxSavedEventsNodeList[0];
				if (maxSavedEventsNode != null)
					maxSavedEventsString = maxSavedEventsNode.InnerText;			
			}
			else
			{
				this.savedEvents.Capacity = 100;
			}
			
			try
			{
				this.savedEvents.Capacity = Convert.ToInt32(maxSavedEventsString);
			}
			catch (Exception)
			{
				this.savedEvents.Capacity = 100;
			}
		}
		
        /// <summary>
        /// Called by the constructor, so the filter ends up with the fifteen procedures in
        /// activeMessages plus dataImportError.
        /// </summary>
        public void applyActiveMessages()
        {
            for (int i = 0; i < activeMessages.Length; i++)
                getFilter().addProcedure(activeMessages[i]);
        }
        
        /// <summary>
        /// Keeps the history first-in, first-out. With a capacity of 100 and 100 entries stored,
        /// adding a 101st removes entry 0 first, so the count stays at 100.
        /// </summary>
        public void addToEventList(String[] listItems)
        {

            // Remove the first one if we are at the capacity.
            if (savedEvents.Capacity == savedEvents.Count)
				savedEvents.RemoveAt(0);
            
            savedEvents.Add(listItems);
        }
        
        public override void handleMessage(bassMessage msg)
        {
                        
            // Ship the string to the Event Viewer.
            string sourceRelativeFilePath = bassStaticCommon.CleanRef(msg.getSourceDataPath().getXPath());
            // "\\\\" is two backslash characters, so a path like \\data\file becomes data\file.
            if (sourceRelativeFilePath.StartsWith( "\\\\")) sourceRelativeFilePath = sourceRelativeFilePath.Substring(2);
			
            // Deal with Activation Messages.
            switch (msg.getProcedure())
            {

                // All the stacked labels down to dataImportError fall through into one block that
                // brings the viewer up. warningReport, feedOptionStatusChange, backAnalysisOption,
                // logMessage and any other procedure do nothing in this switch.
                case bassMessage.procedure.propertySavedEvent:
                    
                case bassMessage.procedure.statusReportEvent:

                case bassMessage.procedure.errorReport:

                case bassMessage.procedure.saveCommandFailed:

                case bassMessage.procedure.projectValidated:

                case bassMessage.procedure.projectNotValidated:

                case bassMessage.procedure.projectValidationError:

                case bassMessage.procedure.showEventViewer:
                    
                case bassMessage.procedure.bmiStatusUpdate:
                    
                case bassMessage.procedure.bmicomplete:
                    
                case bassMessage.procedure.closeCommandEvent:

                case bassMessage.procedure.fire_event:

                case bassMessage.procedure.dataImportError:
                    
                    // When no window exists, initializeEditor builds one and replays savedEvents.
                    // The current message is not stored yet at that point; the second switch
                    // stores it and, since the window now exists, also sends it to the form.
                    if (getWindow() == null)
						this.initializeEditor();
					else
					{
						// An existing window may have been hidden rather than closed, so it is
						// made visible again and raised.
						getWindow().Visible = true;
						getWindow().BringToFront();
					}

					break;
				
                case bassMessage.procedure.feedOptionStatusChange:
                    
                case bassMessage.procedure.backAnalysisOption:

                case bassMessage.procedure.logMessage:

                case bassMessage.procedure.warningReport:
                    
                default:
                    break;
			}
			
            // Deal with Event Viewer Messages.
            switch (msg.getProcedure())
            {
				
                // These ten procedures share one formatter. The detail text comes from the message
                // data when present, otherwise from the procedure parameter or left empty.
                case bassMessage.procedure.added:
                    
                case bassMessage.procedure.deleted:

                case bassMessage.procedure.saveCommandFailed:
                    
                case bassMessage.procedure.propertySavedEvent:
                    
                case bassMessage.procedure.statusReportEvent:

                case bassMessage.procedure.errorReport:

                case bassMessage.procedure.warningReport:

                case bassMessage.procedure.projectValidated:

                case bassMessage.procedure.projectNotValidated:

                case bassMessage.procedure.projectValidationError:

                    
                    // When the message carries data, the detail is the root element's full XML and
                    // the source is the cleaned path.
                    if ( msg.getMessageData() != null)
                    {
                        // The status report will contain the message...
                        String[] listItems = {System.Enum.GetName(typeof(bassMessage.procedure), msg.getProcedure()), 
                                                 msg.getMessageData().DocumentElement.OuterXml, 
                                                 sourceRelativeFilePath
                                             };
                        
                        
                        this.addToEventList(listItems);
                        if (getWindow() != null)
                                ((EventViewer)getWindow()).addEventNotice(listItems);
                                
                        
                    } 
                    else
                    {
                        // Without data, the seven report procedures use their procedure parameter
                        // as the detail. Only added and deleted reach the final else and get an
                        // empty detail.
                        if (msg.getProcedure() == bassMessage.procedure.warningReport
                            || msg.getProcedure() == bassMessage.procedure.statusReportEvent
                            || msg.getProcedure() == bassMessage.procedure.errorReport
                            || msg.getProcedure() == bassMessage.procedure.saveCommandFailed
                            || msg.getProcedure() == bassMessage.procedure.projectValidated
                            || msg.getProcedure() == bassMessage.procedure.projectNotValidated
                            || msg.getProcedure() == bassMessage.procedure.projectValidationError)
                        {    
                            if(sourceRelativeFilePath.Equals(""))
                            {
                                String[] listItems = {System.Enum.GetName(typeof(bassMessage.procedure), msg.getProcedure()), 
                                                         msg.getProcedureParameter(),
                                                         ""
                                                     };
                 
                                this.addToEventList(listItems);
                                if (getWindow() != null)
                                    ((EventViewer)getWindow()).addEventNotice(listItems);
                                
                            }
                            else
                            {
                                String[] listItems = {System.Enum.GetName(typeof(bassMessage.procedure), msg.getProcedure()), 
                                                         msg.getProcedureParameter(),
                                                         sourceRelativeFilePath
                                                     };
                                
                        
                                this.addToEventList(listItems);
                                if (getWindow() != null)
                                    ((EventViewer)getWindow()).addEventNotice(listItems);
                                
                            }
                        }
                        else
                        {
                            String[] listItems = {System.Enum.GetName(typeof(bassMessage.procedure), msg.getProcedure()), 
                                                     "",
                                                     sourceRelativeFilePath
                                                 };
                            
                            this.addToEventList(listItems);
                            if (getWindow() != null)
                                    ((EventViewer)getWindow()).addEventNotice(listItems);
                            

                        } 
                    }
                    break;
                    
                // fire_event builds its source from the file part and the in-file part of the data
                // path, not from sourceRelativeFilePath.
                case bassMessage.procedure.fire_event:
                    
					String cleanSource = bassStaticCommon.CleanRef(msg.getSourceDataPath().getXPathToFile());
					string fireEventSource = "";
					try
					{
						// Drops the first seven characters of the in-file XPath. A string shorter
						// than seven characters makes Substring throw, and the catch leaves an
						// empty source; exactly seven characters gives an empty string without
						// throwing.
						fireEventSource = msg.getSourceDataPath().getXPathFromFile().Substring(7);
					}
					catch(ArgumentOutOfRangeException)
					{
						fireEventSource = "";
					}
					string fireEventParam = msg.getProcedureParameter();
					String[] fireEventItems;
					// When the cleaned file path is exactly two backslashes, only the in-file part
					// is shown. Otherwise the file is appended; for example, node and a.xml give
					// "node in a.xml".
					if (cleanSource.Equals("\\\\"))
						fireEventItems = new String[] {System.Enum.GetName(typeof(bassMessage.procedure), msg.getProcedure()),
												  fireEventParam, fireEventSource};
					else
						fireEventItems = new String[] {System.Enum.GetName(typeof(bassMessage.procedure), msg.getProcedure()),
												  fireEventParam, fireEventSource+" in "+ cleanSource};
					this.addToEventList(fireEventItems);
					if (getWindow() != null)
						((EventViewer)getWindow()).addEventNotice(fireEventItems);
					break;
           
                // These procedures ignore message data: the detail is the procedure parameter and
                // the source is always empty.
                case bassMessage.procedure.bmiStatusUpdate:
                    
                case bassMessage.procedure.bmicomplete:
                    
                case bassMessage.procedure.closeCommandEvent:
                    {
                        String[] listItems = {System.Enum.GetName(typeof(bassMessage.procedure), msg.getProcedure()), 
                                                 msg.getProcedureParameter(),
                                                 ""
                                             };
                        
                        this.addToEventList(listItems);
                        if (getWindow() != null)
                            ((EventViewer)getWindow()).addEventNotice(listItems);
                        
                    }
                    break;
                // These cases add no entry. Neither do procedures missing from this switch, such
                // as showEventViewer and dataImportError, which only bring the viewer up in the
                // first switch.
                case bassMessage.procedure.cancelOperation:
                    break;
                    
                case bassMessage.procedure.feedOptionStatusChange:
                    break;
                    
                case bassMessage.procedure.backAnalysisOption:
                    break;
                    
                case bassMessage.procedure.logMessage:
                    break;
                    
            }
        }

        /// <summary>
        /// Empties only savedEvents, so a viewer built later replays nothing from before the clear.
        /// </summary>
        private void EventViewerHelper_Click(object sender, System.EventArgs e)
        {
            // Get rid of the current saved events.
            savedEvents.Clear();
        }

		public override void CancelClicked()
		{
            // Closing raises the Closed event wired in initializeEditor, which clears the window
            // reference before windowClosing runs.
            if (getWindow() != null)
				getWindow().Close();
			windowClosing();
		}
	}
}
