using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using BASS_Interfaces;
using DOM_Manager;
using BASSPlotFish;


namespace BASS_Controller
{
	//**************************************************************************
	// bassController
	//**************************************************************************
	/// <summary>
	/// BASS Controller contains a bassMessageFilter and brokers messages between
	/// GUI forms and the model optimizer.
	/// </summary>
	//**************************************************************************
	public class bassController: IControllerObservable, IbassMessageReceiver, iDOMExtension
	{
		/// <summary>
		/// filter used to check incoming bassMessages.
		/// </summary>
		private bassMessageFilter messageFilter;

        /// <summary>
        /// A reference to the bassDOMmanager for handing off messages
        /// and XML documents.
        /// </summary>
        private IbassMessageReceiver dom_manager;

        /// <summary>
        /// A reference to the bassDOMmanager for validation and saving files.
        /// </summary>
        private iDOMExtension dom_extension;

        /// <summary>
        /// A list of all of the observers currently watching the MDI forms.
        /// </summary>
        private static ArrayList observers; 

        public static string applicationDirectory;

        //******************************************************************
        // bassController constructor
        //******************************************************************
        /// <summary>
        /// Default constructor, observer is added to allow the controller
        /// to process messages seen by the observer.   New instances of
        /// bassMessageFilter and bassDOMmanager are created.  Procedures
        /// are added to the controller's message filter.
        /// </summary>
        //******************************************************************
        public bassController()
        {
			// The filter is built before the DOM manager, whose constructor receives this
			// controller and may send messages back through it.
			messageFilter = new bassMessageFilter(this);
            // The observer list is static, so constructing a second controller replaces the list
            // that every instance shares and drops all earlier observers.
            observers = new ArrayList();
            
			//Add procedures to the controller's message filter.
			messageFilter.addProcedure(bassMessage.procedure._all);
            
            // Create a new DOM Manager
            DOM_Manager.bassDOMmanager dom_man = 
                    new DOM_Manager.bassDOMmanager(this);
            // One DOM manager object is held under two interfaces: one for message passing, one
            // for saving documents.
            dom_manager = dom_man;
            dom_extension = dom_man;
        }
        //******************************************************************
		// addObserver()
		//******************************************************************
		/// <summary>
		/// Adds an observer to the MDI (subject) that checks bassMessages 
		/// and reacts accordingly.
		/// </summary>
		/// <param name="observer">bassMessageReceiver to receive bassMessages</param>
		//******************************************************************
        public void addObserver(IbassMessageReceiver observer)
        {
			observers.Add(observer);
        }

		//******************************************************************
		// removeObserver()
		//******************************************************************
		/// <summary>
		/// Removes an observer from the MDI (subject).
		/// </summary>
		/// <param name="observer">bassMessageReceiver to remove</param>
		//******************************************************************
        public void removeObserver(IbassMessageReceiver observer)
        {
			observers.Remove(observer);
        }

		//******************************************************************
		// broadcast()
		//******************************************************************
		/// <summary>
		/// Send a bassMessage to every observer.
		/// </summary>
		/// <param name="msg">bassMessage to send</param>
        //******************************************************************
		protected void broadcast(bassMessage msg)
		{
            // The broadcast walks a copy because receivers may add or remove observers while
            // handling a message. Changing the list during a foreach would make the ArrayList
            // enumerator throw InvalidOperationException.
            ArrayList tempObservers = (ArrayList)observers.Clone();

			foreach (IbassMessageReceiver observer in tempObservers)
				observer.accept(msg);
		}

		//******************************************************************
		// handleOpenEditor()
		//******************************************************************
		/// <summary>
		/// Receives a message indicating that a new editor is to be created.
		/// Determines the type of editor to be created based on the 
		/// bassCommand.  Sends to appropriate type of editor.
		/// </summary>
		/// <param name="msg">bassMessage of type commandEditor to handle</param>
		//******************************************************************
		protected void handleOpenEditor(bassMessage msg)
		{
            XmlDocument BASSConfigDoc = bassStaticCommon.getBASSConfigDoc();
			// Get the command code and the prefix for the command from the message.
            String commandCode = msg.getSourceDataPath().bassCommand;
            String commandPrefix = msg.getSourceDataPath().prefix;
            // Both parts are trimmed before being joined. A prefix " A" and a code "B " look up
            // the command named "AB".
            commandCode = commandCode.Trim();
            commandPrefix = commandPrefix.Trim();

			// The command name is placed straight inside the XPath quotes, so a name containing a
			// single quote produces an invalid expression.
			XmlElement bassCmdElement =
                (XmlElement)BASSConfigDoc.SelectSingleNode("/bassconfig/command_editors/command[@name='" + commandPrefix + commandCode + "']");
             
			// If no command entry matches, the editor type is left as it was and the message is
			// still broadcast.
			if (bassCmdElement != null)
				msg.setEditorType(bassCmdElement.GetAttribute("editor"));
			
			broadcast(msg);
		}

		//******************************************************************
		// handleErrorReport()
		//******************************************************************
		/// <summary>
		/// Handle an error reporting message by broadcasting it to all
		/// observers (GUI forms).
		/// </summary>
		/// <param name="msg">bassMessage of type errorReport to handle</param>
		//******************************************************************
		protected void handleErrorReport(bassMessage msg)
		{
			// The parameter is written to the log before the broadcast, so it is recorded even if
			// an observer throws.
			LogFile.Append(msg.getProcedureParameter());
			broadcast(msg);
		}

		//******************************************************************
		// handleSetBASSRoot()
		//******************************************************************
		/// <summary>
		/// Handle a setBASSRoot message.
		/// </summary>
		/// <param name="msg">bassMessage to handle</param>
        //******************************************************************
        protected void handleSetBASSRoot(bassMessage msg)
        {
            // Determine if we any editor windows are open
            bool editorsOpen = false;
            // This loop walks the live list, not a copy; it only reads file codes, so nothing can
            // change the list during the walk.
            bool projectOpen = false;
            foreach (IbassMessageReceiver observer in observers)
            {
                switch (observer.getFileCode())
                {
                    // The controller and the validator runner report the invalid code, so they
                    // count as neither an editor nor a project.
                    case (int)fileCodes.invalidCode:
                        break;
                    case (int)fileCodes.projectCode:
                        projectOpen = true;
                        break;
                    default:
                        editorsOpen = true;
                        break;
                }
            }

            // A single open editor of any kind blocks the root change; nothing is closed or
            // rewritten in that case.
            if (editorsOpen)
            {
                bassErrorMessage errorMessage = new bassErrorMessage(msg); //reply to sender
                errorMessage.setProcedureParameter("Cannot change BASS root because editors are open.");
                broadcast(errorMessage);
            }
            else if (!BASS_IO.BASSDirectory.setDirectory(msg.getProcedureParameter()))
            {
                // A folder that is not a model folder does not become the root: the DOM Manager
                // reports it, and the config and the project window keep the current root.
                broadcast(msg);
            }
            else
            {
                if (projectOpen)
                {
                    // first send a close request for the project.  The DOM Manager will
                    // ask to save changes if the document is dirty.
                    bassMessage closeProjFile = msg.Clone();
                    closeProjFile.setProcedure(bassMessage.procedure.closeDirView);
                    broadcast(closeProjFile);
                }

                // update the node with name bassRoot
                XmlDocument doc = bassStaticCommon.getBASSConfigDoc();

                // We need this to be the bassRoot element or the next element added will have
                // its value stored in bassRoot and that would be a bad situation.
                if (doc.DocumentElement.LastChild.Name != "bassRoot")
                {
                    // The clone of the last child only serves as a scratch node for parsing the
                    // markup. Its FirstChild is the inner bassRoot element, which is imported and
                    // appended as the new last child.
                    XmlNode clone = doc.DocumentElement.LastChild.Clone();
                    clone.InnerXml = "<bassRoot><bassRoot>" + System.Security.SecurityElement.Escape(msg.getProcedureParameter()) + "</bassRoot></bassRoot>";
                    doc.DocumentElement.AppendChild(doc.ImportNode(clone.FirstChild, true));
                    doc.Save(bassMessage.BASSConfigPath);
                }
                else
                {
                    XmlNode bassRootNode = doc.DocumentElement.LastChild;
                    // When bassRoot is already last, only its contents are replaced, giving
                    // <bassRoot><bassRoot>path</bassRoot></bassRoot>, the same shape as the branch
                    // above.
                    bassRootNode.InnerXml = "<bassRoot>" + System.Security.SecurityElement.Escape(msg.getProcedureParameter()) + "</bassRoot>";
                    doc.Save(bassMessage.BASSConfigPath);
                }

                // change bassStaticCommon	
                bassStaticCommon.bassRoot = msg.getProcedureParameter();

                // lastly reopen the project window
                bassMessage openProjFile = msg.Clone();
                openProjFile.setProcedure(bassMessage.procedure.openDirView);

                // The original message goes out first so the GUI can reset before the project
                // reopens. The project is reopened only if one was open before.
                broadcast(msg);      // send this out so the GUI knows thing are done so it can reset itself.
                if(projectOpen) broadcast(openProjFile);
            }
        }
		//******************************************************************
		// handleOpenFile()
		//******************************************************************
		/// <summary>
		/// Receives a bassMessage indicating that a new file should be opened, 
		/// checks to see if it is already open, if not, sends an openFile 
		/// message.
		/// </summary>
		/// <param name="msg">bassMessage to handle </param>
		//******************************************************************
		protected void handleOpenFile(bassMessage msg)
		{
			bool fileAlreadyOpen = false;
			int openCode = 0;
			// The file code is the hash of the file's XPath. With no data path or no XPath the
			// code stays 0 and is compared as-is against every observer.
			if (msg.getSourceDataPath() != null && msg.getSourceDataPath().getXPathToFile() != null)
			{
				openCode = msg.getSourceDataPath().getXPathToFile().GetHashCode();
			}
			
			foreach (IbassMessageReceiver observer in observers)
			{
				if ( observer.getFileCode() == openCode)
					fileAlreadyOpen = true;
			}
			// One observer with the same file code is enough to refuse, and the refusal goes back
			// as an error message.
			if (fileAlreadyOpen)
			{
				bassErrorMessage errorMessage = new bassErrorMessage(msg); //reply to sender
				errorMessage.setProcedureParameter("Editor is already open.");
				broadcast(errorMessage);
			}
			else
			{
				//send bassMessage along to all listeners.
				broadcast(msg);
			}	

		}

		//******************************************************************
		// handleCloseFile()
		//******************************************************************
		/// <summary>
		/// Receives a bassMessage indicating that a new file should be closed, 
		/// checks to see if is open in another editor, if not, sends a 
		/// closeFile message.
		/// </summary>
		/// <param name="msg">bassMessage to handle</param>
		//******************************************************************
		protected void handleCloseFile(bassMessage msg)
		{
			int fileDepCount = 0;
			int closeCode = 0;

			if (msg.getSourceDataPath() != null && msg.getSourceDataPath().getXPathToFile() != null)
			{
				closeCode = msg.getSourceDataPath().getXPathToFile().GetHashCode();
			}
			
			foreach (IbassMessageReceiver observer in observers)
			{
				if ( observer.getFileCode() == closeCode)
					fileDepCount++;
			}

			// The count is compared with more than one because the editor asking to close the file
			// is itself one of the observers counted.
			if (fileDepCount>1)
			{
				bassErrorMessage errorMessage = new bassErrorMessage(msg); //reply to sender
				errorMessage.setProcedureParameter("Cannot close file because other editors are open.");
				broadcast(errorMessage);
			}
			else
			{
				//send bassMessage along to all listeners.
				broadcast(msg);
			}	
		}

		//******************************************************************
		// handleRemoveCommand()
		//******************************************************************
		/// <summary>
		/// Receives a bassMessage indicating that a command is being removed, 
		/// checks to see if file is open in other editor, if true, sends an 
		/// error, otherwise, sends to all listeners.
		/// </summary>
		/// <param name="msg">bassMessage of type removeCommand to handle</param>
		//******************************************************************
		protected void handleRemoveCommand(bassMessage msg)
		{
			int fileDepCount = 0;
			int openCode = 0;

			if (msg.getSourceDataPath() != null && msg.getSourceDataPath().getXPathToFile() != null)
			{
				openCode = msg.getSourceDataPath().getXPathToFile().GetHashCode();
			}

			foreach (IbassMessageReceiver observer in observers)
			{
				if ( observer.getFileCode() == openCode)
					fileDepCount++;
			}

			// Same rule as closing: the requesting editor counts as one, so only a second editor
			// on the file blocks the removal.
			if (fileDepCount>1)
			{
				bassErrorMessage errorMessage = new bassErrorMessage(msg); //reply to sender
				errorMessage.setProcedureParameter("Cannot remove command because other editors are open.");
				broadcast(errorMessage);
			}
			else
			{
				//send bassMessage along to all listeners.
				broadcast(msg);
			}	
		}

		//******************************************************************
		// handleAnyMessage()
		//******************************************************************
		/// <summary>
		/// Handle a message that requires no special processing, but simply
		/// needs to be sent to the appropriate observers.
		/// </summary>
		/// <param name="msg">bassMessage to handle</param>
		//******************************************************************
		protected void handleAnyMessage(bassMessage msg)
		{
			broadcast(msg);
		}

		//******************************************************************
		// dataPathAlreadyExists()
		//******************************************************************
		/// <summary>
		/// Checks the observer list to determine if the document addressed 
		/// by the dataPath supplied is already open in a GUI form.
		/// </summary>
		/// <param name="dp">dataPath of document to check</param>
		/// <returns>True means the document is already open, false means not</returns>
		//******************************************************************
		public bool dataPathAlreadyExists (dataPath dp)
		{
			foreach(IbassMessageReceiver observer in observers)
			{
				// An empty XPath skips every comparison, so such a dataPath always reports false.
				if(observer.getObserverDataPath() != null  && dp.getXPathToFile() != string.Empty)
				    		
					{
						if(dp.Equals(observer.getObserverDataPath()) )
						    return true;
					}
			}
			return false;
        }
        //******************************************************************
		// CancelClicked()
		//******************************************************************
		/// <summary>
		/// Passes a cancel request on to every observer.
		/// </summary>
        //******************************************************************
        public void CancelClicked()
        {
            // Walks a copy for the same reason as broadcast: an observer may unregister while it
            // handles the cancel.
            ArrayList tempObservers = (ArrayList)observers.Clone();

            foreach (IbassMessageReceiver observer in tempObservers)
                observer.CancelClicked();
        }
		//******************************************************************
		// accept()
		//******************************************************************
		/// <summary>
		/// Accept an incoming bassMessage and send it through the message 
		/// filter.
		/// </summary>
		/// <param name="msg">bassMessage received</param>
		//******************************************************************
		public void accept(bassMessage msg)
		{
			// Incoming messages go through the filter rather than straight to handleMessage.
			messageFilter.accept(msg);
		}

		//******************************************************************
		// handleMessage()
		//******************************************************************
		/// <summary>
		/// Handle a message received by sending it to the appropriate handler
		/// </summary>
		/// <param name="msg">bassMessage received</param>
		//******************************************************************
		public void handleMessage(bassMessage msg)
		{
			//The procedure determines how we handle it...
			switch(msg.getProcedure())
			{
				case (bassMessage.procedure.openEditor):
					handleOpenEditor(msg);
					break;
				
				case (bassMessage.procedure.errorReport):
					handleErrorReport(msg);
					break;

                case (bassMessage.procedure.setBASSRoot):
                    handleSetBASSRoot(msg);
                    break;

                case (bassMessage.procedure.closeFile):
					handleCloseFile(msg);
					break;

                case (bassMessage.procedure.openFile):
					handleOpenFile(msg);
					break;

                case (bassMessage.procedure.removeCommand):
					handleRemoveCommand(msg);
					break;

				// Procedures without a dedicated handler are broadcast unchanged.
				default:
					handleAnyMessage(msg);
					break;
			}		
		}
		
		#region IbassMessageReceiver Members


		//******************************************************************
		// isMDI()
		//******************************************************************
		/// <summary>
		/// The controller is not MDI.
		/// </summary>
		/// <returns>False</returns>
        //******************************************************************
        public bool isMDI()
        {
            return false;
        }
        //******************************************************************
		// getFileCode()
		//******************************************************************
		/// <summary>
		/// Returns the int hashCode for the document being edited.
		/// </summary>
		/// <returns>int - hashcode for the document being edited.</returns>
		//******************************************************************
		public int getFileCode()
		{
			// Returning the invalid code keeps the controller out of every file-code count in the
			// handlers above.
			return (int)fileCodes.invalidCode;
		}


        #endregion
        //******************************************************************
		// getMDI()
		//******************************************************************
		/// <summary>
		/// Returns the first observer that is the MDI form.
		/// </summary>
		/// <returns>The MDI form, or null if none is observing.</returns>
        //******************************************************************
        public Form getMDI()
        {
            // The first observer that reports isMDI wins. It is cast to Form, so an observer that
            // reports true must be a Form or the cast throws.
            ArrayList tempObservers = (ArrayList)observers.Clone();

            foreach (IbassMessageReceiver observer in tempObservers)
                if (observer.isMDI())
                    return (Form)observer;

            return null;
        }
        //******************************************************************
		// getObserverDataPath()
		//******************************************************************
		/// <summary>
		/// Returns the dataPath where the document file is open.  The
		/// controller does not use this.
		/// </summary>
		/// <returns>Null</returns>
        //******************************************************************
        public dataPath getObserverDataPath()
        {
            return null;
        }
        //******************************************************************
		// xmlValidate()
		//******************************************************************
		/// <summary>
		/// Determines if the document conforms to the xsd provided.
		/// </summary>
		/// <param name="doc">XMl document to validate</param>
		/// <returns>True if valid, false otherwise.</returns>
        //******************************************************************
        public bool xmlValidate(XmlDocument doc)
        {
            // Always returns true; no validation takes place here.
            return true;
        }

        #region iDOMExtension Members

        //******************************************************************
		// writeDOMXMLDocument()
		//******************************************************************
		/// <summary>
		/// File the DOM Manager to save as a different file name.
		/// </summary>
		/// <param name="path">File path to save as </param>
        //******************************************************************
        public void writeDOMXMLDocument(String path)
        {
            // Does nothing when no DOM extension is set.
            if (dom_extension != null)
                dom_extension.writeDOMXMLDocument(path);
        }

        #endregion
    }
}
