/*
 * Routes file and DOM messages from the controller to handlers that hold the loaded BASS directory
 * as one XML document (mainDOM) and keep open files as separate working copies. initialize
 * registers the accepted procedures with a message filter and adds the manager as a controller
 * observer; handleMessage then switches on each message's procedure. mainDOM and the command
 * defaults are only created by handleSetBASSroot, so most handlers need a root to have been set
 * first. Open files live in scratchFileNodes, keyed by their path's file hash. Command edits
 * change only that copy and are checked against the schema, while saveFile merges the copy into
 * mainDOM and writes it to disk. Results and failures go back to the controller as new messages,
 * and a recovery file is written when saving an open file fails.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Text;
using System.IO;
using System.Windows.Forms;
using BASS_Interfaces;

///
/// Defines the main classes used in directing commands to appropriate modules in the BASS system.
///


namespace DOM_Manager {
	///
	/// Responsible for handling messages that deal with the BASS DOM structure.
	/// 
	public class bassDOMmanager:IbassMessageReceiver,iDOMExtension {

		/// True after a validity check returns no violations in a DOM. Static to call from Schema Validation event handler.
		protected static bool domValid = false;
		/// Holds all of the BASS system
		protected XmlDocument mainDOM;
		/// Holds templates and default values
		protected XmlDocument 	blanksDOM;
		/// <summary>
		/// Templates for new files, one child of bass:fragment per file kind (project, community,
		/// fish and so on); loaded by handleCreateFile on its first use.
		/// </summary>
		protected XmlDocument	blankFiles;
		/// Holds additional files opened
		protected Hashtable	scratchFileNodes;
		/// Receives messages from
		protected IControllerObservable controller;
		/// <summary>
		/// Built with this manager and the procedure list in initialize; accept passes every
		/// incoming message through it.
		/// </summary>
		protected bassMessageFilter messageFilter;
		/// Variables used briefly when handling a message
		protected bassMessage.procedure incomingProc;
		/// <summary>
		/// Set from the current message by several handlers and read only within the same call, so
		/// it carries nothing from one message to the next.
		/// </summary>
		protected string incomingXpath;
		protected XmlDocument incomingData;
		/// BASS namespace and prefix
		public static string bassNS=dataPath.XMLNAMESPACE;
		public static string bassPrefix=dataPath.XMLPREFIX;
        /// Holds XML schema for BASS system
		protected XmlSchemaCollection schemas;
		/// Cleared at various points to show stack of possible errors
		protected static string errorsGenerated;
        /// Used in doing schema validations
		protected static XmlValidatingReader validator;
		/// <summary>
		/// Name of the node being read when validation failed and the value of the node read just
		/// before it; filled by validateDoc and appended to errorsGenerated.
		/// </summary>
		protected static string valErrorNodeValue;
		protected static string valErrorNodeName;
		/// <summary>
		/// Set only by an Error-severity event and stops the read loop in validateDoc; warnings
		/// clear domValid but let reading go on.
		/// </summary>
		protected static bool validationAbort;

        /// Constructor. 
		public bassDOMmanager(IControllerObservable  bassController){
			// The controller must be stored before initialize, which registers this instance as
			// its observer.
			controller=bassController;
			initialize();
		}
		/// Register Observers. Create MessageFilter.
		protected void initialize() {
            // Only procedures added here reach handleMessage; one added here without a case in the
            // switch reaches only its default branch.
            messageFilter = new bassMessageFilter(this);
			messageFilter.addProcedure(bassMessage.procedure.openFile);
			messageFilter.addProcedure(bassMessage.procedure.loadCommand);
			messageFilter.addProcedure(bassMessage.procedure.addElementToFile);
			messageFilter.addProcedure(bassMessage.procedure.saveCommand);
			messageFilter.addProcedure(bassMessage.procedure.saveFile);
			messageFilter.addProcedure(bassMessage.procedure.closeFile);
			messageFilter.addProcedure(bassMessage.procedure.DOMdataRequest);
			messageFilter.addProcedure(bassMessage.procedure.commandAssociationRequest);
			messageFilter.addProcedure(bassMessage.procedure.loadFileElements);
			messageFilter.addProcedure(bassMessage.procedure.addElementToFile);
			messageFilter.addProcedure(bassMessage.procedure.loadTransformedFile);
			messageFilter.addProcedure(bassMessage.procedure.reorderElements);
			messageFilter.addProcedure(bassMessage.procedure.deleteElementFromFile);
			messageFilter.addProcedure(bassMessage.procedure.setBASSRoot);
			messageFilter.addProcedure(bassMessage.procedure.deleteFile);
			messageFilter.addProcedure(bassMessage.procedure.deleteProjectDir);
			messageFilter.addProcedure(bassMessage.procedure.copyFile);
			messageFilter.addProcedure(bassMessage.procedure.cloneProject);
			messageFilter.addProcedure(bassMessage.procedure.createDir);
			messageFilter.addProcedure(bassMessage.procedure.createFile);
			messageFilter.addProcedure(bassMessage.procedure.pasteFile);
			messageFilter.addProcedure(bassMessage.procedure.renameFile);
            messageFilter.addProcedure(bassMessage.procedure.renameProjDir);
			messageFilter.addProcedure(bassMessage.procedure.reportFoundsIncludes);
			messageFilter.addProcedure(bassMessage.procedure.acceptForeignOpenFile);
			messageFilter.addProcedure(bassMessage.procedure.returnForeignOpenFile);
			messageFilter.addProcedure(bassMessage.procedure.removeForeignOpenFile);
			// The table of working copies starts empty, so a new manager has no open files and
			// handleSetBASSroot will accept a root.
			scratchFileNodes=new Hashtable();
			bassClipboard.makeTheClipboard();
			// Registering comes last, after the filter and the table of open files exist.
			controller.addObserver(this);
		}
		/// A method for commands to externally access DOM XML.
		public void writeDOMXMLDocument(string path){
			try{
				// mainDOM is null until a root has been set; that exception is caught below and
				// shown in a message box like any other save failure.
				mainDOM.Save(path);
			}catch(Exception ex){
				MessageBox.Show("Exception during writeDOMXMLDocument:  "+ex.Message+" in "+ex.Source);
			}
		}
		/// Validation event handler
		public static void ValidationHandler(object sender, ValidationEventArgs args) {
			// Every event, warning or error, marks the document invalid and appends its severity
			// and text to errorsGenerated, so one validation can report several problems.
			domValid=false;
			errorsGenerated+="\r\n *** Validation error *** \r\n";
			errorsGenerated+="  Severity: "+args.Severity+"\r\n";
			errorsGenerated+="  Validator reports: "+args.Message+"\r\n";
			if (args.Severity==XmlSeverityType.Error) validationAbort=true;
		}
		/// Called from validateDOM(void) and Command modules so they can externally validate their own data during testing
		public bool validateDoc(XmlDocument bassXml) {
            // The schema is loaded on first use; if that load failed, schemas is an empty
            // collection and is not loaded again.
            if (schemas == null) loadSchema();
			MemoryStream memoryStream=new MemoryStream();
			// Saving to a stream and reading it back gives the validating reader a text view of
			// the in-memory document; Position is rewound so reading starts at the beginning.
			bassXml.Save(memoryStream);
			memoryStream.Position=0;
			XmlTextReader xmlTextReader=new System.Xml.XmlTextReader(memoryStream);
			validator=new System.Xml.XmlValidatingReader(xmlTextReader);
			validator.Schemas.Add(schemas);
			validator.ValidationType=ValidationType.Schema;
			// A new reader and handler are made for each call, but the state the handler writes is
			// static and shared by every instance.
			validator.ValidationEventHandler+=new ValidationEventHandler(ValidationHandler); 
			// The document counts as valid until the handler reports otherwise.
			domValid=true;
			validationAbort=false;
			string val="";
			valErrorNodeName="";
			valErrorNodeValue="";
			// After the first failure each node read records its own name and the previous node's
			// value. For an Error the body still runs once for the node whose read raised it, then
			// the loop stops; e.g. if text 'abc' is read and the next end element 'depth' raises
			// the error, the recorded pair is depth and abc.
			while (!validationAbort && validator.Read()) {
				if (!domValid) {
					valErrorNodeName = validator.LocalName;
					valErrorNodeValue=val;
				}
				// Kept so the next pass can report it as the value belonging to a failing node.
				val=validator.Value.ToString();
			}
			if (!domValid) {
				errorsGenerated+="  Node: "+valErrorNodeName+", had value "+valErrorNodeValue+"\r\n";
			}
			return domValid;
		}
		/// Validate the DOM  using Schema and collect all errors discovered.
		protected bool validateDOM() {
			// The feedback sink is optional; the null checks let validation run without one.
			if (bassStaticCommon.commonfeedBack!=null) 
				bassStaticCommon.commonfeedBack.sendParsingFeedback("Validating BASS files. Please wait.");
			// Lets the window repaint and show the message before the blocking validation of the
			// whole DOM starts.
			System.Windows.Forms.Application.DoEvents();
			bool valid = validateDoc(mainDOM);
			if (bassStaticCommon.commonfeedBack!=null)
				bassStaticCommon.commonfeedBack.sendParsingFeedback(String.Empty);
			return valid;
		}
		//
		// following routines handle incoming messages
		//
		/// Open foreign file: some file content needs to follow parent
		protected void handleOpenFile(bassMessage msg){
			incomingXpath=msg.getSourceDataPath().getXPath();
			// A file already in the table returns here, so reopening keeps the existing working
			// copy and any unsaved edits in it.
			if (scratchFileNodes.Contains(msg.getSourceDataPath().GetFileHashCode())) return;
			XmlDocument fileContent;
			// The copy is read out of mainDOM; later edits touch only the copy until saveFile
			// merges it back.
			bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
			try {
				navvy.rebuildRefs(msg.getSourceDataPath().fileName);
				fileContent=navvy.getFileAsDoc(msg.getSourceDataPath());
			}catch (XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(false);
                controller.accept(err);
				return;
			}
			//if the file was pulled into memory successfully, store it in the hashtable; otherwise send an error message
			if(fileContent!=null) scratchFileNodes.Add(msg.getSourceDataPath().GetFileHashCode(), fileContent);
			else {
				// With a null copy nothing is stored, so later loadCommand messages for this file
				// report that it is not in the temporary collection.
				bassErrorMessage errMsg=new bassErrorMessage(msg);
				errMsg.setProcedureParameter(
					"Failed to create temporary file from DOM.");
				errMsg.setDataSafe(true);
                controller.accept(errMsg);
			}
		}
		/// Load command parameters
		protected void handleLoadCommand(bassMessage msg){
			incomingXpath=msg.getSourceDataPath().getXPath();
			// Command data is only read from an open working copy, never from mainDOM.
			if (scratchFileNodes.Contains(msg.getSourceDataPath().GetFileHashCode())) {
				XmlDocument fileContent=(XmlDocument)scratchFileNodes[msg.getSourceDataPath().GetFileHashCode()];
				bassDOMnavigator navvy=new bassDOMnavigator(fileContent);
                XmlDocument contentDoc;
				try {
					// The xpath is relative to the file, because this navigator wraps the working
					// copy and not mainDOM.
					contentDoc = navvy.getNodeAsDoc(msg.getSourceDataPath().getXPathFromFile());
				}catch (XmlException ex) {
					bassErrorMessage err=new bassErrorMessage(msg,ex);
					err.setDataSafe(true);
                    controller.accept(err);
					return;
				}
				//if the file was pulled into memory successfully, send to requestor; otherwise send an error message
				if(contentDoc!=null) {
					// The reply is a new commandInserted message carrying the request's data path,
					// so the requester can match it to its request.
					bassMessage contentMsg = new bassMessage();
					contentMsg.setMessageData(contentDoc);
					contentMsg.setSourceDataPath(msg.getSourceDataPath());
					contentMsg.setProcedure(bassMessage.procedure.commandInserted);
					controller.accept(contentMsg);
				}
				else {
					bassErrorMessage errMsg=new bassErrorMessage(msg);
					errMsg.setProcedureParameter("Failed to load command data from temporary file.");
					errMsg.setDataSafe(true);
                    controller.accept(errMsg);
				}
			}
			else {
				bassErrorMessage errMsg=new bassErrorMessage(msg);
				errMsg.setProcedureParameter("Attempted to load command data from file that is not in temporary collection.");
				errMsg.setDataSafe(true);
                controller.accept(errMsg);
			}
		}
		/// Save command text changes
		protected void handleSaveCommand(bassMessage msg){
			incomingXpath=msg.getSourceDataPath().getXPath();
			incomingData=msg.getMessageData();
			// Command edits are only accepted for files that are open.
			if (scratchFileNodes.Contains(msg.getSourceDataPath().GetFileHashCode())) {
				XmlDocument fileContent=(XmlDocument)scratchFileNodes[msg.getSourceDataPath().GetFileHashCode()];
                // Deep copy taken before editing, kept to undo the edit if the edited copy fails
                // validation.
                XmlDocument oldTemp = (XmlDocument)fileContent.Clone();
				bassDOMnavigator navvy=new bassDOMnavigator(fileContent);
				try {
					// An existing command node is replaced in place; a path with no node yet is
					// inserted as a new command.
					if (navvy.nodeExists(msg.getSourceDataPath().getXPathFromFile())) 
						navvy.replaceNode(incomingData,msg.getSourceDataPath());
					else navvy.insertCommandNode(incomingData);
				}catch (XmlException ex) {
					bassErrorMessage err=new bassErrorMessage(msg,ex);
					err.setProcedure(bassMessage.procedure.saveCommandFailed);
					err.setDataSafe(false);
                    controller.accept(err);
					return;
				}
				// Only the working copy is validated, not mainDOM, so a rejected edit never
				// reaches the main document.
				if (!validateDoc(fileContent)) {
					// The table entry is swapped for the clone and the edited document is dropped;
					// errorsGenerated, cleared in handleMessage, holds only this validation's
					// reports.
					scratchFileNodes[msg.getSourceDataPath().GetFileHashCode()]=oldTemp;
                    bassErrorMessage errMsg=new bassErrorMessage(msg);
					errMsg.setProcedure(bassMessage.procedure.saveCommandFailed);
					errMsg.setProcedureParameter(
						"Temporary file did not validate after inserting new data. Temporary file was restored."
						+errorsGenerated);
					errMsg.setDataSafe(true);
                    controller.accept(errMsg);
					return;
				}
			}
			else {
				bassErrorMessage errMsg=new bassErrorMessage(msg);
				errMsg.setProcedure(bassMessage.procedure.saveCommandFailed);
				errMsg.setProcedureParameter("Temporary file not open to save command data.");
				errMsg.setDataSafe(true);
                controller.accept(errMsg);
				return;
			}
            // With autocommit a successful edit goes straight on as saveFile; a clone of the path
            // is passed because commit clears fields on the object it gets.
            if (msg.getAutocommit()) commit(msg.getSourceDataPath().Clone());
		}
        /// Send command to commit this file to all modules
        protected void commit(dataPath fileToCommitPath) {
			bassMessage commitMsg = new bassMessage();
			commitMsg.setProcedure(bassMessage.procedure.saveFile);
            // Clearing command and order makes the path name the whole file rather than one
            // command in it.
            fileToCommitPath.bassCommand=String.Empty;
            fileToCommitPath.fileOrder=0;
            commitMsg.setSourceDataPath(fileToCommitPath);
			// saveFile is one of the procedures in this manager's filter, so the message comes
			// back through handleSaveFile.
			controller.accept(commitMsg);
        }

		/// Save File: write file content into the DOM and out to disk
		protected void handleSaveFile(bassMessage msg){
			// For saveFile the xpath points at the file node in mainDOM, not at a command inside
			// it.
			incomingXpath=msg.getSourceDataPath().getXPathToFile();
			incomingData=msg.getMessageData();
			// Two cases: an open working copy is merged into mainDOM and written out; otherwise
			// the file's current state in mainDOM is written as it is.
			if (scratchFileNodes.Contains(msg.getSourceDataPath().GetFileHashCode())) {
				XmlDocument fileContent=(XmlDocument)scratchFileNodes[msg.getSourceDataPath().GetFileHashCode()];
				bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
				try {
					// The file node in mainDOM is replaced by the working copy; the copy stays in
					// the table, so the file stays open after saving.
					navvy.replaceFile (fileContent, incomingXpath);
				}catch (XmlException ex) {
					// A failed merge writes the copy to a recovery file so the edits are kept on
					// disk.
					saveFileForRecovery(fileContent);
					bassErrorMessage err=new bassErrorMessage(msg,ex);
					err.setDataSafe(false);
                    controller.accept(err);
					return;
				}
				// The && keeps the full-DOM validation to debug level 9 and above; below that the
				// merged file goes straight to disk.
				if (bassStaticCommon.getDebugLevel()>=9 && ! validateDOM() ) {
					saveFileForRecovery(fileContent);
					bassErrorMessage errMsg=new bassErrorMessage(msg);
					errMsg.setProcedureParameter("DOM did not validate after inserting new data."+errorsGenerated);
					errMsg.setDataSafe(false);
                    controller.accept(errMsg);

					}
				else {
					// The logical path is built from name attributes up the tree; an empty result
					// means none were found.
					string path = xPath2FilePath(msg.getSourceDataPath().getXPathToFile());
					if (!path.Equals(String.Empty)) {
						try{
							BASS_IO.FileWriter.writeFile(fileContent, path);
						}catch (IOException ex) {
							saveFileForRecovery(fileContent);
							bassErrorMessage err=new bassErrorMessage(msg,ex);
							err.setDataSafe(false);
                            controller.accept(err);
						
						}
					}
					else {
						saveFileForRecovery(fileContent);
						bassErrorMessage errMsg=new bassErrorMessage(msg);
						errMsg.setProcedureParameter("Xpath did not translate into file path. Recovery file made.");
						errMsg.setDataSafe(false);
                        controller.accept(errMsg);
					}
				}
			}
			else { // for case where file wasn't in memory, i.e. just save data path content to BASS_IO
				bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
				// Without a working copy the content comes from mainDOM, so there is no copy to
				// save for recovery when writing fails.
				XmlDocument fileContent=navvy.getFileAsDoc(msg.getSourceDataPath());
				//if the file was found in the DOM, write it out; otherwise send an error message
				if(fileContent==null) {
					bassErrorMessage errMsg=new bassErrorMessage(msg);
					errMsg.setDataSafe(false);
					errMsg.setProcedureParameter("Saving file from main Data structure: file not found.");
                    controller.accept(errMsg);
				}
				else {
					string path = xPath2FilePath(msg.getSourceDataPath().getXPathToFile());
					if (!path.Equals(String.Empty)) {
						try{
							BASS_IO.FileWriter.writeFile(fileContent, path);
						}catch (IOException ex) {
							bassErrorMessage err=new bassErrorMessage(msg,ex);
							err.setDataSafe(false);
                            controller.accept(err);
						}
					}
					else {
						bassErrorMessage errMsg=new bassErrorMessage(msg);
						errMsg.setProcedureParameter("Xpath did not translate into file path.");
						errMsg.setDataSafe(false);
						controller.accept(errMsg);
					}
				}
			}
		}
		/// Close File: trash data
		protected void handleCloseFile(bassMessage msg) {
			// Dropping the working copy discards unsaved edits while mainDOM keeps what was last
			// saved; removing a key that is not present does nothing.
			scratchFileNodes.Remove(msg.getSourceDataPath().GetFileHashCode());
		}
		/// In case of failure, save part of DOM for future fixits
		protected void saveFileForRecovery(XmlDocument bassfile) {
			// The name ends in the current time in the sortable 's' format with colons turned into
			// hyphens, since Windows file names can't hold colons; two failures in the same second
			// use the same name.
			string filePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
				+ "\\bassRecoveredFile"+DateTime.Now.ToString("s").Replace(":","-");
			FileStream recoveryFile;
			try {
				// File.Create overwrites an existing file and is closed at once so AppendText
				// below can open it.
				recoveryFile = File.Create(filePath);
				recoveryFile.Close();
			}
			catch (IOException e) {
				System.Console.WriteLine("Error creating recovery file. "+e.Message.ToString());
				}
			StreamWriter recoveryWriter;
			try{
				// AppendText creates the file if needed, so writing is still tried when the create
				// step failed; only IOException is caught in either step.
				recoveryWriter = File.AppendText(filePath);
				// Written through BASS_IO.outputTransformer, the same transform that makes the
				// text sent by handleLoadTransformedFile.
				BASS_IO.outputTransformer.doTransform(bassfile, recoveryWriter);
				recoveryWriter.Flush();
				recoveryWriter.Close();
			}
			catch(IOException e) {
				System.Console.WriteLine("Error writing to recovery file. "+e.Message.ToString());
			}
		}
		/// Load DOM: handle a request for an xpath from the DOM via command
		protected void handleDOMdataRequest(bassMessage msg) {
			XmlDocument fileContent;
			bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
			try {
				// The procedure parameter holds an xpath into mainDOM; all matching nodes are
				// gathered into one document.
				fileContent=navvy.getAllNodesAsDoc(msg.getProcedureParameter());
			}
			catch (XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(true);
                controller.accept(err);
				return;
			}
			if(fileContent!=null){
				// The reply clones the request, so it keeps the request's paths and settings with
				// only procedure and data replaced.
				bassMessage contentMsg = msg.Clone();
				contentMsg.setProcedure(bassMessage.procedure.DOMdataRequestResult);
				// With a transform the stylesheet output must be well-formed XML, since LoadXml
				// parses it back into a document outside the try above.
				if (msg.getShouldTransform()) {
					XslTransform xslt=new XslTransform();
					// XmlUrlResolver lets the stylesheet resolve relative includes and imports.
					xslt.Load(msg.getStyleSheet(),new XmlUrlResolver(),null);
					StringWriter htmlStringProduced = new StringWriter();
					xslt.Transform(fileContent, null, htmlStringProduced, null);
					XmlDocument returnedDoc=new XmlDocument();

					htmlStringProduced.Flush();
					returnedDoc.LoadXml(htmlStringProduced.ToString());
					contentMsg.setMessageData(returnedDoc);
				}
				else contentMsg.setMessageData(fileContent); 
				controller.accept(contentMsg);
			}
			else {
				bassErrorMessage errMsg=new bassErrorMessage(msg);
				errMsg.setProcedureParameter("Data request returned null document.");
				errMsg.setDataSafe(true);
                controller.accept(errMsg);
			}
		}

		/// Load file elements: handle a request for a {command,section,item} node from an already loaded file
		protected void handleLoadFileElements(bassMessage msg) {
			XmlDocument fileElements;
			bassDOMnavigator navvy;
			// Elements are served only from open working copies; for a file that is not open the
			// method returns without any reply.
			if (scratchFileNodes.Contains(msg.getSourceDataPath().GetFileHashCode())) {
				XmlDocument fileContent=(XmlDocument)scratchFileNodes[msg.getSourceDataPath().GetFileHashCode()];
				navvy=new bassDOMnavigator(fileContent);
			}
			else return;
			try {
				fileElements=navvy.getFileElementsAsDoc(msg.getSourceDataPath());
			}
			catch (XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(true);
                controller.accept(err);
				return;
			}
			if(fileElements!=null){
				bassMessage contentMsg = msg.Clone();
				// The reply clones the request and carries the elements as fileElementsInserted
				// data.
				contentMsg.setProcedure(bassMessage.procedure.fileElementsInserted);
				contentMsg.setMessageData(fileElements);
				controller.accept(contentMsg);
			}
			else {
				bassErrorMessage errMsg=new bassErrorMessage(msg);
				errMsg.setProcedureParameter("File elements request returned null document.");
				errMsg.setDataSafe(true);
                controller.accept(errMsg);
			}
		}
		/// Load transformed file: send data to a UI with a stylesheet attached.
		
		protected void handleLoadTransformedFile(bassMessage msg) {
			XmlDocument fileElements;
			string htmlString=String.Empty;
			// Without an open copy there is no reply at all.
			if (scratchFileNodes.Contains(msg.getSourceDataPath().GetFileHashCode())) 
				fileElements=(XmlDocument)scratchFileNodes[msg.getSourceDataPath().GetFileHashCode()];
			else return;
			try {
				MemoryStream memoryStream = new MemoryStream();
				// The working copy is transformed into a memory stream, whose bytes are then
				// decoded as UTF-8.
				BASS_IO.outputTransformer.doTransform(fileElements, memoryStream);
				UTF8Encoding textEncoding=new UTF8Encoding();
				char[] textChars=textEncoding.GetChars(memoryStream.ToArray());
				htmlString=new String(textChars);
				// The first decoded character is dropped; on empty output Substring(1) returns an
				// empty string, which leads to the error reply below.
				htmlString=htmlString.Substring(1);
			}
			catch (XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(true);
                controller.accept(err);
				return;
			}
			if(htmlString!=String.Empty){
				bassMessage contentMsg = msg.Clone();
				contentMsg.setProcedure(bassMessage.procedure.transformedFileInserted);
				// The transformed text travels in the procedure parameter rather than as message
				// data.
				contentMsg.setProcedureParameter(htmlString); 
				controller.accept(contentMsg);
			}
			else {
				bassErrorMessage errMsg=new bassErrorMessage(msg);
				errMsg.setProcedureParameter("Attempt to transform file failed.");
				errMsg.setDataSafe(true);
                controller.accept(errMsg);
			}
		}

		/// change command sequence (using a dom fragment as a parameter)
		protected void handleReorder(bassMessage msg) {
			bassDOMnavigator navvy;
			// Reordering works on the open copy only; for a file not open it returns without a
			// reply.
			if (scratchFileNodes.Contains(msg.getSourceDataPath().GetFileHashCode())) {
				XmlDocument fileContent=(XmlDocument)scratchFileNodes[msg.getSourceDataPath().GetFileHashCode()];
				navvy=new bassDOMnavigator(fileContent);
			}
			else return;
			try {
				// insertNewElements gets the message data and the command defaults and runs before
				// reorderElements; blanksDOM is loaded only by handleSetBASSroot, so it is null
				// until a root has been set.
				if (!navvy.insertNewElements(msg.getMessageData(), blanksDOM)) {
					bassErrorMessage err=new bassErrorMessage(msg);
					err.setProcedureParameter("Attempted to add new elements to file.");
					err.setDataSafe(false);
                    controller.accept(err);
					return;
				}
				if (!navvy.reorderElements(msg.getMessageData())) {
					bassErrorMessage err=new bassErrorMessage(msg);
					err.setProcedureParameter("Attempted to reorder elements of file.");
					err.setDataSafe(false);
                    controller.accept(err);
					return;
				}
			}
			catch (XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(false);
                controller.accept(err);
				return;
			}
            // Autocommit happens only when both steps succeed, since each failure returns first.
            if (msg.getAutocommit()) commit(msg.getSourceDataPath().Clone());
        }
		/// Remove element: remove a command, module, etc. from an open file
		protected void handleRemoveFileElement(bassMessage msg) {
			bassDOMnavigator navvy;
			if (scratchFileNodes.Contains(msg.getSourceDataPath().GetFileHashCode())) {
				XmlDocument fileContent=(XmlDocument)scratchFileNodes[msg.getSourceDataPath().GetFileHashCode()];
				navvy=new bassDOMnavigator(fileContent);
			}
			else return;
			try {
				// The element leaves the working copy only; mainDOM changes on a later saveFile.
				navvy.removeNode(msg.getSourceDataPath());
			}
			catch (XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(true);
                controller.accept(err);
				return;
			}
            if (msg.getAutocommit()) commit(msg.getSourceDataPath().Clone());
        }

		/// Find the include file nearest in the parent DOM structure
		protected void handleNearestIncludeFile(bassMessage msg) {
			string includeFile;
			bassDOMnavigator navvy;
			// An open copy is searched first, otherwise mainDOM, so the answer reflects unsaved
			// edits while the file is open.
			if (scratchFileNodes.Contains(msg.getSourceDataPath().GetFileHashCode())) {
                XmlDocument fileContent = (XmlDocument)scratchFileNodes[msg.getSourceDataPath().GetFileHashCode()];
				navvy=new bassDOMnavigator(fileContent);
			}
			else navvy=new bassDOMnavigator(mainDOM);
			try {
				includeFile = navvy.getNearestIncludeFileName(msg.getSourceDataPath());
			}
			catch (XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(true);
                controller.accept(err);
				return;
			}
			// The include file name goes back in the procedure parameter of a
			// commandAssociationResult clone of the request.
			bassMessage ret = msg.Clone();
			ret.setProcedure(bassMessage.procedure.commandAssociationResult);
			ret.setProcedureParameter(includeFile); 
			controller.accept(ret);
		}
		/// Change the BASS Root directory. Load a new data structure from it.
		protected void handleSetBASSroot(bassMessage msg) {
            // Schema and command defaults are loaded on the first root set and reused by later
            // ones.
            if (schemas == null) loadSchema();
            if (blanksDOM == null) loadBlanks();
            // A new root is refused while any working copy exists, since a later saveFile would
            // merge that copy into the new mainDOM.
            if (scratchFileNodes.Count > 0) {
				bassErrorMessage err=new bassErrorMessage(msg);
				err.setProcedureParameter(
					"There were open file editors when trying to change BASS directory. "+errorsGenerated);
				err.setDataSafe(true);
                controller.accept(err);
				return;
			}
			string newDir = msg.getProcedureParameter();
            // parseDirectory returns the whole directory as one XML string, which becomes the new
            // mainDOM.
            if (BASS_IO.BASSDirectory.setDirectory(newDir)) {
	            	mainDOM = new XmlDocument();
					mainDOM.LoadXml(BASS_IO.BASSDirectory.parseDirectory());
			}
			else {
				bassErrorMessage errMsg=new bassErrorMessage(msg);
				errMsg.setProcedureParameter(
					"BASS directory not found or not valid. Set a new BASSRoot (File/Set BASS Root) to a valid BASS directory. "+errorsGenerated);
				errMsg.setDataSafe(true);
                controller.accept(errMsg);
				return;
			}
			// Lines the parser could not read appear as bass:parseErr nodes; their texts are
			// collected and the nodes taken out of mainDOM before validation.
			string badLinesCollector="";
			try {
				bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
				// Each pass reads and removes the first remaining parseErr, so the loop ends once
				// none are left.
				while (navvy.nodeExists("//bass:parseErr")) {
					XmlDocument badline=navvy.getNodeAsDoc("//bass:parseErr");
					// The texts are joined with no separator between them.
					badLinesCollector+=badline.DocumentElement.FirstChild.InnerText;
					navvy.removeNode("//bass:parseErr");
				}
			}
			catch (XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(false);
                controller.accept(err);
				return;
			}
			if (!badLinesCollector.Equals("")) {
				bassErrorMessage err=new bassErrorMessage(msg);
				err.setProcedureParameter("Some lines in the BASS files could not be understood: "+badLinesCollector);
				err.setDataSafe(true);
                controller.accept(err);
			}
			// When the whole DOM fails, each element with a bass:status child is treated as one
			// file and checked on its own.
			if (!validateDOM()) {
				// remove files that don't validate
				XmlNodeList questionables=mainDOM.SelectNodes("//*[child::bass:status]",getNSManager());
				// The matches are copied into a list first so that removing nodes does not disturb
				// the enumeration.
				foreach (XmlElement fileNode in questionables.Cast<XmlElement>().ToList()) {
					// build a document from this file
					XmlDocument fileDoc = new XmlDocument();
					string namespaceBass = getNSManager().LookupNamespace(bassPrefix);
					// The file is wrapped in a bass:fragment root, the same root the template
					// documents use, so the schema can check it alone.
					XmlElement questionableFrag = fileDoc.CreateElement(bassPrefix,"fragment",namespaceBass);
					fileDoc.AppendChild(questionableFrag);
					XmlNode importedQuestionableNode = fileDoc.ImportNode(fileNode, true);
					fileDoc.DocumentElement.AppendChild(importedQuestionableNode);
					// test this document and if it doesn't validate remove it from mainDOM
					if (!validateDoc(fileDoc)) {
						// The failing file's name attribute is appended after the validator's
						// reports for it.
						errorsGenerated=
							errorsGenerated+" File name: "+((XmlElement)fileDoc.DocumentElement.FirstChild).GetAttribute("name");
						// Only the node is removed from mainDOM; its file on disk is left in
						// place.
						fileNode.ParentNode.RemoveChild(fileNode);
					}
				}
				// This report goes out whenever the first validation failed, even if no single
				// file failed on its own.
				bassErrorMessage errMsg=new bassErrorMessage(msg);
				errMsg.setProcedureParameter(	"BASS files did not validate on initial loading. File(s) ignored: "+errorsGenerated);
				errMsg.setDataSafe(true);
                controller.accept(errMsg);
				// attempt second validation
				if (!validateDOM()) {
					errMsg=new bassErrorMessage(msg);
					errMsg.setProcedureParameter("BASS files not valid. Attemp to fix failed. "+errorsGenerated);
					errMsg.setDataSafe(false);
                    controller.accept(errMsg);
				}
			}
        }
		/// Remove a project dir as well as the dir. Same as remove file for now.
		protected void handleDeleteProjectDir(bassMessage msg) {
			// Delegates entirely to handleDeleteFile, so a project directory goes through the same
			// DOM and disk steps.
			handleDeleteFile(msg);
		}
		/// Remove File from Project Directory and from the file system.
		protected void handleDeleteFile(bassMessage msg) {
            bassMessage fileClosure;
            // An open file is closed first; if it is still listed after closeFile, some module
            // kept it open, and nothing is deleted.
            if (controller.dataPathAlreadyExists(msg.getSourceDataPath())){
                fileClosure = msg.Clone();
                fileClosure.setProcedure(bassMessage.procedure.closeFile);
                controller.accept(fileClosure);
                if (controller.dataPathAlreadyExists(msg.getSourceDataPath())) return; 
            }
			// The procedure parameter, not the source path, gives the xpath of the node to delete.
			string newName=msg.getProcedureParameter();
			// The disk path is read before the node leaves mainDOM, because xPath2FilePath takes
			// its names from mainDOM.
			string path = xPath2FilePath(newName);
			bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
			if (navvy.nodeExists(newName)) {
				try {
					// Passing null content removes the file node; the disk file is deleted only
					// when that removal reports success.
					if (navvy.replaceFile(null, newName))
						BASS_IO.FileWriter.delete(path);
					else {
						bassErrorMessage err=new bassErrorMessage(msg);
						err.setDataSafe(false);
						err.setProcedureParameter("Attempt to delete a file failed. ");
                        controller.accept(err);
						return;
					}
				}catch (XmlException ex) {
						bassErrorMessage err=new bassErrorMessage(msg,ex);
						err.setDataSafe(false);
                        controller.accept(err);
				}catch (IOException ex) {
					bassErrorMessage err=new bassErrorMessage(msg,ex);
					err.setDataSafe(false);
                    controller.accept(err);
				}
			}
		}
		protected void handleClone(bassMessage msg) {
			// The source path ends in a file; cutting at the last slash gives its enclosing
			// project directory, e.g. '/a/p/f' becomes '/a/p'.
			string origin = msg.getSourceDataPath().getXPathToFile();
			origin = origin.Substring(0,origin.LastIndexOf("/"));
			string path = xPath2FilePath(origin);
			bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
			if (navvy.nodeExists(origin)) {
				try {
					// The node returned by cloneNode is renamed to the procedure parameter, then
					// the directory on disk is copied under that name.
					XmlNode shadow = navvy.cloneNode(origin);
					if (shadow!=null) {	
						XmlElement thisNode= (XmlElement)shadow;
						string oldName=thisNode.GetAttribute("name");
						navvy.setFileOrDirectoryName(thisNode,msg.getProcedureParameter());
						BASS_IO.FileWriter.CloneProj(path,msg.getProcedureParameter());
					}
					else {
						bassErrorMessage err=new bassErrorMessage(msg);
						err.setDataSafe(false);
						err.setProcedureParameter("Attempt to clone project directory failed. ");
                        controller.accept(err);
						return;
					}
				}catch (XmlException ex) {
						bassErrorMessage err=new bassErrorMessage(msg,ex);
						err.setDataSafe(false);
                        controller.accept(err);	
				}catch (IOException ex) {
					bassErrorMessage err=new bassErrorMessage(msg,ex);
					err.setDataSafe(false);
                    controller.accept(err);
				}
			}
		}

		/// Create a new directory
		protected void handleCreateDir(bassMessage msg) {
			// The new directory goes under the parent of the source file node.
			string tempPath = msg.getSourceDataPath().getXPathToFile();
			tempPath = tempPath.Substring(0,tempPath.LastIndexOf("/"));
			string actualPath = xPath2FilePath(tempPath);
			string name = msg.getProcedureParameter();
			// Disk path of the new directory: parent path, a backslash, then the name.
			string dirPath = actualPath+"\\"+name;
			bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
			try {
				// The DOM node is made and named before the directory is created on disk.
				XmlElement newDir = navvy.createDir(tempPath);
				if (newDir!=null) {	
					navvy.setFileOrDirectoryName(newDir,name);
					BASS_IO.FileWriter.CreateDir(dirPath);
				}
				else {
					bassErrorMessage err=new bassErrorMessage(msg);
					err.setProcedureParameter("Failure in making new directory node.");
					err.setDataSafe(true);
                    controller.accept(err);
					return;
				}
			}catch (XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(false);
                controller.accept(err);	
			}catch (IOException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(false);
                controller.accept(err);
			}
		}
		/// Create a new file
		protected void handleCreateFile(bassMessage msg) {
			// Templates are loaded on first use.
			if (blankFiles==null) loadBlankFiles();
			try {
				string tempPath = msg.getSourceDataPath().getXPathToFile();
				tempPath = tempPath.Substring(0,tempPath.LastIndexOf("/"));
                // The destination path gives the kind and name of the new file; without one the
                // method returns with no reply.
                dataPath newDataPath = msg.getDestinationDataPath();
                if (newDataPath == null) return;
                string name = newDataPath.fileName;
				XmlElement newFile;
				// Each known kind picks its template under bass:fragment in blankFiles; any other
				// kind passes null to addElementAt.
				switch (newDataPath.fileKind) {
					case dataPath.kindOfFile.project:
						newFile = (XmlElement)blankFiles.SelectSingleNode("/bass:fragment/bass:project",getNSManager());
						break;
					case dataPath.kindOfFile.community:
						newFile = (XmlElement)blankFiles.SelectSingleNode("/bass:fragment/bass:community",getNSManager());
						break;
					case dataPath.kindOfFile.fish:
						newFile = (XmlElement)blankFiles.SelectSingleNode("/bass:fragment/bass:fish",getNSManager());
						break;
					case dataPath.kindOfFile.chemicalExposure:
						newFile = (XmlElement)blankFiles.SelectSingleNode("/bass:fragment/bass:chemicalExposure",getNSManager());
						break;
					case dataPath.kindOfFile.chemicalProperty:
						newFile = (XmlElement)blankFiles.SelectSingleNode("/bass:fragment/bass:chemicalProperty",getNSManager());
						break;
					case dataPath.kindOfFile.datFile:
						newFile = (XmlElement)blankFiles.SelectSingleNode("/bass:fragment/bass:datFile",getNSManager());
						break;
					case dataPath.kindOfFile.simulation:
						newFile = (XmlElement)blankFiles.SelectSingleNode("/bass:fragment/bass:simulation",getNSManager());
						break;
					default:
						newFile = null;
						break;
				}
				bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
				// The template is added under the parent of the source path and then renamed.
				XmlElement returnFile=navvy.addElementAt(tempPath,newFile);
				if (returnFile!=null) {
					navvy.setFileOrDirectoryName(returnFile,name);
                    // The new file is written to disk through the same saveFile path as any other
                    // commit.
                    commit(newDataPath);
				}
				else {
					bassErrorMessage err=new bassErrorMessage(msg);
					err.setProcedureParameter("Failed to insert new file.");
					err.setDataSafe(false);
                    controller.accept(err);
					return;
				}
			}catch (XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(false);
                controller.accept(err);	
			}catch (IOException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(false);
                controller.accept(err);
			}
		}
		/// Paste a cloned file into a directory in BASS project.
		protected void handlePasteFile(bassMessage msg) {
			// The pasted node's name comes from the procedure parameter.
			string name = msg.getProcedureParameter();
			dataPath clonedData = msg.getSourceDataPath();
			string tempPath = clonedData.getXPathToFile();
			tempPath = tempPath.Substring(0,tempPath.LastIndexOf("/"));
			bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
			try {
				// pasteFile inserts under the parent of the source path; a null result sends an
				// error instead of a commit.
				XmlElement theNewFile = navvy.pasteFile(tempPath);
				if (theNewFile!=null) {	
					navvy.setFileOrDirectoryName(theNewFile,name);
					// The pasted file's xpath is rebuilt for the commit from parent, local name
					// and name; e.g. parent '/x/y', local name 'fish' and name 'F2' give
					// '/x/y/fish[@name='F2']'. The local name has no prefix.
					string tempNewData = tempPath;
					if (!tempNewData.EndsWith("/")) tempNewData+="/";
					tempNewData+=theNewFile.LocalName;
					tempNewData+="[@name='"+name+"']";
					dataPath newData= new dataPath(tempNewData);
                    // Committing sends saveFile, which writes the pasted file to disk from
                    // mainDOM.
                    commit(newData);
				}
				else {
					bassErrorMessage err=new bassErrorMessage(msg);
					err.setProcedureParameter("Paste file did not succeed.");
					err.setDataSafe(true);
                    controller.accept(err);
				}
			}catch (XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(false);
                controller.accept(err);	
			}catch (IOException ex) {
				bassErrorMessage err=new bassErrorMessage(msg,ex);
				err.setDataSafe(false);
                controller.accept(err);
			}
		}
		/// Rename a file or directory in the DOM and on disk
		protected void handleRenameFile(bassMessage msg) {
			dataPath fileData=msg.getSourceDataPath();
			string oldName = fileData.getXPathToFile();
			string newName=msg.getProcedureParameter();
			// A directory's path names no file (its kind is unknown), so the directory element is
			// renamed, and the open-file check does not apply to it.
			if (fileData.fileKind==dataPath.kindOfFile.unknown) {
				oldName = oldName.Substring(0,oldName.LastIndexOf("/"));
			}
			else if (scratchFileNodes.Contains(fileData.GetFileHashCode())) {
				bassErrorMessage err=new bassErrorMessage(msg);
				err.setDataSafe(true);
				err.setProcedureParameter("Attempt to rename an open file. Close file first.");
                controller.accept(err);
				return;
			}
			// As with delete, the disk path is read before the name changes in mainDOM.
			string path = xPath2FilePath(oldName);
			bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
			if (navvy.nodeExists(oldName)) {
				try {
					navvy.setFileOrDirectoryName(oldName,newName);
					// The name in the DOM changes first, then the file or folder on disk.
					BASS_IO.FileWriter.Rename(path,newName);
				}catch (XmlException ex) {
						bassErrorMessage err=new bassErrorMessage(msg,ex);
						err.setDataSafe(false);
                        controller.accept(err);
				}catch (IOException ex) {
					bassErrorMessage err=new bassErrorMessage(msg,ex);
					err.setDataSafe(false);
                    controller.accept(err);
				}
			}
        }
        /// Rename Project and dir
        protected void handleRenameProjDir(bassMessage msg) {
            // Same steps as handleRenameFile, whose unknown-kind branch is the one that applies to
            // directories.
            handleRenameFile(msg);
        }

        /// Copy a file node in the DOM
        protected void handleCopyFile(bassMessage msg) {
			dataPath fileData=msg.getSourceDataPath();
			bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
			if (navvy.nodeExists(fileData.getXPathToFile())) {
				// Copies in the DOM only, with no disk step and no reply.
				navvy.copyFile(fileData.getXPathToFile());
			}
        }

		/// Tell the UI about known include files
		protected void handleGetIncludesFound(bassMessage msg) {
			// Starts null, so with no includes the reply carries a null parameter; appending to
			// null acts like appending to an empty string, so ['a.inc','b.inc'] gives each name
			// followed by a newline.
			string includedFound=null;
			ArrayList allIncludes=new ArrayList();
			dataPath fileData=msg.getSourceDataPath();
			bassDOMnavigator navvy=new bassDOMnavigator(mainDOM);
			if (navvy.nodeExists(fileData.getXPathToFile())) {
				// Includes are only gathered for project files; other kinds get a reply with no
				// list.
				if (fileData.fileKind.Equals(dataPath.kindOfFile.project)) 
					allIncludes=navvy.getIncludesFound(fileData.getXPathToFile());
			}

			bassMessage commandMsg = msg.Clone();
			// The reply reuses DOMdataRequestResult, with the list in the procedure parameter.
			commandMsg.setProcedure(bassMessage.procedure.DOMdataRequestResult);

			foreach (string s in allIncludes)  includedFound+=s+"\n";

			commandMsg.setProcedureParameter(includedFound); 
			controller.accept(commandMsg);
		}

        ///  Accept a foreign file from another DOM handler with a pointer to a document
		protected void handleAcceptForeignFile(bassMessage msg) {
			dataPath fileData=msg.getSourceDataPath();
			// A document already held under this hash is kept and the new one ignored.
			if (scratchFileNodes.Contains(fileData.GetFileHashCode())) return;
			else scratchFileNodes.Add(fileData.GetFileHashCode(),msg.getMessageData());
		}
        ///  Return a stored foreign file to another DOM handler
		protected void handleReturnForeignFile(bassMessage msg) {
			dataPath fileData=msg.getSourceDataPath();
			// Nothing is sent when no document is held for the path.
			if (scratchFileNodes.Contains(fileData.GetFileHashCode())) {
				XmlDocument fileContent=(XmlDocument)scratchFileNodes[fileData.GetFileHashCode()];
                bassMessage fileMsg=msg.Clone();
				fileMsg.setProcedure(bassMessage.procedure.foreignOpenFileReturned);
                fileMsg.setMessageData(fileContent);
				controller.accept(fileMsg);
			}
		}
		///  Remove a stored foreign file continue from the processing of message.
		protected void handleRemoveForeignFile(bassMessage msg) {
			dataPath fileData=msg.getSourceDataPath();
			if (scratchFileNodes.Contains(fileData.GetFileHashCode()))
				scratchFileNodes.Remove(fileData.GetFileHashCode());
		}

		/// Utility function to load in the default values of blank files (just one document)
		protected void loadBlankFiles() {
			// A new document is made before loading, so after a failed load blankFiles is empty
			// rather than null and is not loaded again.
			blankFiles =new XmlDocument();
			try {
				blankFiles.Load(Application.StartupPath+"\\xml\\bassFileDefaults.xml");
			}
			catch(XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(ex);
				err.setDataSafe(false);
                controller.accept(err);
			}
			catch(FileNotFoundException ex) {
				bassErrorMessage err=new bassErrorMessage(ex);
				err.setDataSafe(false);
                controller.accept(err);
			}
			catch(IOException ex) {
				bassErrorMessage err=new bassErrorMessage(ex);
				err.setDataSafe(false);
                controller.accept(err);
			}
		}


		/// Utility function to load in the default values of commands.
		protected void loadBlanks() {
			// Same pattern as loadBlankFiles: after a failure blanksDOM stays empty and
			// handleSetBASSroot does not reload it.
			blanksDOM =new XmlDocument();
			try {
				blanksDOM.Load(Application.StartupPath+"\\xml\\bassCommandDefaults.xml");
			}
			catch(XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(ex);
				err.setDataSafe(false);
                controller.accept(err);
			}
			catch(FileNotFoundException ex) {
				bassErrorMessage err=new bassErrorMessage(ex);
				err.setDataSafe(false);
                controller.accept(err);
			}
			catch(IOException ex) {
				bassErrorMessage err=new bassErrorMessage(ex);
				err.setDataSafe(false);
                controller.accept(err);
			}
		}
		/// Load the schema for the BASS system. Called upon loading DOM.
		protected void loadSchema() {
			// The schema file under StartupPath\xml is bound to bassNS; failures are reported and
			// leave the collection empty.
			schemas=new XmlSchemaCollection();
			try {
				schemas.Add(bassNS,Application.StartupPath+"\\xml\\bass-22.xsd");
			}
			catch(XmlException ex) {
				bassErrorMessage err=new bassErrorMessage(ex);
				err.setDataSafe(false);
                controller.accept(err);
			}
			catch(FileNotFoundException ex) {
				bassErrorMessage err=new bassErrorMessage(ex);
				err.setDataSafe(false);
                controller.accept(err);
			}
			catch(IOException ex) {
				bassErrorMessage err=new bassErrorMessage(ex);
				err.setDataSafe(false);
                controller.accept(err);
			}
		}
		/// Get a path to a particular node, traveling up the DOM. Called recursively.
		protected string getPathTo(XPathNavigator thisNode){
			// Builds a backslash path from the name attribute of each element from the top down;
			// e.g. a node named 'p' under one named 'd' gives '\d\p'.
			string branchPart="";
			if (thisNode.HasAttributes) {
				thisNode.MoveToFirstAttribute();
				do {
				} while ((thisNode.LocalName!="name") && thisNode.MoveToNextAttribute());
					branchPart="\\"+thisNode.Value;
				// From an attribute MoveToParent returns to its element, so the next MoveToParent
				// climbs one level.
				thisNode.MoveToParent();
			}
			// Recursion ends at the top, where MoveToParent fails; elements without attributes add
			// nothing to the path.
			if (thisNode.MoveToParent()) return getPathTo(thisNode)+branchPart;
			else return branchPart;
		}
		/// Translate xpath to logical pathstring (as used in LibBASS) from file in DOM.
		protected string xPath2FilePath(string xpath) {
			XPathNavigator navvy=mainDOM.CreateNavigator();
			// Compiled with the BASS namespace manager so bass: prefixes in the xpath resolve.
			XPathExpression path=navvy.Compile(xpath);
			path.SetContext(getNSManager());
			XPathNodeIterator node=navvy.Select(path);
			// Only the first match is used.
			node.MoveNext();
			string  ret=getPathTo(node.Current);
			// The leading backslash from getPathTo is dropped, e.g. '\d\p' becomes 'd\p'.
			if (ret.StartsWith("\\")) ret=ret.Substring(1);
			return ret;
		}

        /// Interface definitions needed to be implemented. 

		//! get a namespacemanager for this module
        public static XmlNamespaceManager getNSManager() { return dataPath.getNamespaceManager(); }
        public void CancelClicked() {}
		/// <summary>
		/// Every message goes through the filter, which was built with this manager and the
		/// procedures from initialize.
		/// </summary>
		public void accept(bassMessage msg) { messageFilter.accept(msg); }
		public bool isMDI() {return false; }
		public int getFileCode() { return (int)fileCodes.invalidCode; }
		//! Handle a bass message request
		public void handleMessage(bassMessage msg) {
			// Cleared for each message so error texts carry only the validation reports made while
			// handling it.
			errorsGenerated="";
			incomingProc=msg.getProcedure();
			switch (incomingProc) {
				case bassMessage.procedure.openFile:
					handleOpenFile(msg);
					break;
				case bassMessage.procedure.loadCommand:
					handleLoadCommand(msg);
					break;
				case bassMessage.procedure.saveCommand:
					handleSaveCommand(msg);
					break;
				case bassMessage.procedure.saveFile:
					handleSaveFile(msg);
					break;
				case bassMessage.procedure.DOMdataRequest:
					handleDOMdataRequest(msg);
					break;
				case bassMessage.procedure.commandAssociationRequest:
					handleNearestIncludeFile(msg);
					break;
				case bassMessage.procedure.loadFileElements:
					handleLoadFileElements(msg);
					break;
				case bassMessage.procedure.loadTransformedFile:
					handleLoadTransformedFile(msg);
					break;
				case bassMessage.procedure.reorderElements:
					handleReorder(msg);
					break;
				case bassMessage.procedure.deleteElementFromFile:
					handleRemoveFileElement(msg);
					break;
				case bassMessage.procedure.closeFile:
					handleCloseFile(msg);
					break;
				case bassMessage.procedure.setBASSRoot:
					handleSetBASSroot(msg);
					break;
				case bassMessage.procedure.deleteFile:
					handleDeleteFile(msg);
					break;
				case bassMessage.procedure.deleteProjectDir:
					handleDeleteProjectDir(msg);
					break;
				case bassMessage.procedure.copyFile:
					handleCopyFile(msg);
					break;
				case bassMessage.procedure.cloneProject:
					handleClone(msg);
					break;
				case bassMessage.procedure.createDir:
					handleCreateDir(msg);
					break;
				case bassMessage.procedure.createFile:
					handleCreateFile(msg);
					break;
				case bassMessage.procedure.pasteFile:
					handlePasteFile(msg);
					break;
				case bassMessage.procedure.renameFile:
					handleRenameFile(msg);
					break;
                case bassMessage.procedure.renameProjDir:
                    handleRenameProjDir(msg);
                    break;
                case bassMessage.procedure.reportFoundsIncludes:
					handleGetIncludesFound(msg);
					break;
				case bassMessage.procedure.acceptForeignOpenFile:
					handleAcceptForeignFile(msg);
					break;
				case bassMessage.procedure.returnForeignOpenFile:
					handleReturnForeignFile(msg);
					break;
				case bassMessage.procedure.removeForeignOpenFile:
					handleRemoveForeignFile(msg);
					break;
				default:
					// A procedure that passed the filter but has no case here is only written to
					// the console.
					System.Console.WriteLine("DOMManager: "+incomingProc+" through filter but not handled.");
					break;
				}
		}
		/// Needed to be and Obsever implementation.
		public dataPath getObserverDataPath() { return null; }
	} // end class bassDOMmanager
} // end namespace DOM MANAGER
