using System;
using System.Xml;
using System.Xml.XPath;

namespace BASS_Interfaces
{
	/// <summary>
	/// Creates a message to be sent from one module to the next.  Payload of message is in XML
	/// bassMessage manages the translation between the Object Model and the BASS Object Model
	/// </summary>
	public class bassMessage
	{
		/// <summary>
		/// This is the public object that will be used as the message passing stream between observers and mvc_controller.
		/// </summary>
		/// <remarks>
		/// This message should be cloned before being passed along from one observer to another observer (from another module object to that module's view).  This is important because the "path" of a message is tracked via this XML Document and we don't want to lose those paths, no matter how we use the message from observer #1 before we send it to observer #2.  The reason we need to clone it, as opposed to cloning and having the cloned message just accompany the original message there through the MVC is that we can't be certain that both the original message and the cloned message will be handled by the observers in the correct order.
		/// </remarks>
		private XmlDocument messageData;
		/// <summary>
		/// Source and destination paths are held apart from the XML payload, so warning and error
		/// messages can carry them without any document.
		/// </summary>
		private dataPath sourceDataPath;
		private dataPath destinationDataPath;
		/// <summary>
		/// Defaults to procedure._all (zero) until setProcedure is called; a filter that added _all
		/// will pass such a message.
		/// </summary>
		private bassMessage.procedure proc;
		private string procedureParameter;
		private string editorType;
		private bool autocommit;
		private bool shouldTransform;
		private XmlDocument stylesheet;
		/// <summary>
		/// Shared by every message; bassStaticCommon.getBASSConfigDoc loads the config file from
		/// this path on first use.
		/// </summary>
		public static string BASSConfigPath;

		/// <summary>
		/// procedures we can send to system.  They will be translated into the Object Model.
		/// </summary>
		public enum procedure
		{
			/// <summary>
			/// Passing _all to bassMessageFilter.addProcedure subscribes to every value here, _all
			/// included.
			/// </summary>
			_all, // note that the enumeration begins with __all, which is == 0 and no procedure should get this value
			openDirView,
			closeDirView,
			openEditor,
			openMDI,
			openFile,
			closeFile,
			modifiedFile,
			saveFile,
			renameFile,
			moveFile,
			copyFile,
			deleteFile,
			pasteFile,
			createFile,
			createDir,
			cloneProject,
			renameProjDir,
			loadFile,
			fileInserted,
			loadFileElements,
			fileElementsInserted,
			addElementToFile,
			reorderElements,
			deleteElementFromFile,
			loadCommand,
			commandInserted,
			saveCommand,
			startModel,
			startOutputAnalyzer,
			validateProject,
			projectValidated,
			projectNotValidated,
			projectValidationError,
			projectValidationWarning,
			startAnalyzer,
			modelHasStopped,
			setBASSRoot,
			warningReport,
			errorReport,
			DOMdataRequest,
			DOMdataRequestResult,
			commandAssociationRequest,
			loadTransformedFile,
			transformedFileInserted,
			quitting,
			showEventViewer,
			startEventViewer,
			viewProjectMessageFile,
			bringWindowToFront,
			deleteProjectDir,
			viewBSSFile,
			removeCommand,
			reportFoundsIncludes,
			acceptForeignOpenFile, 
			returnForeignOpenFile,
			removeForeignOpenFile,
			launchVB6OutputAnalyzer,
			commandAssociationResult,
			foreignOpenFileReturned,
			updateLabel,
			saveCommandFailed,
			fire_event,
			added,
			deleted,
			propertySavedEvent,
			statusReportEvent,
			closeCommandEvent,
			bmicomplete,
			bmiStatusUpdate,
			dataImportError,
			feedOptionStatusChange,
			backAnalysisOption,
			logMessage,
			cancelOperation
		}

		public bassMessage() {}

		/// <summary>
		/// Both of these constructors ignore their argument, so the message starts with no payload,
		/// as with the empty constructor.
		/// </summary>
		public bassMessage(string xmlString)
		{
		}

		public bassMessage(System.Xml.XmlDocument xmlDoc)
		{
		}

		/// <summary>
		/// Set procedure - we should always bother setting a procedure
		/// </summary>
		/// <param name="proc">procedure to be taken by this message</param>
		/// <remarks>
		/// Set procedure - we should always bother setting a procedure
		/// </remarks>
		public void setProcedure(procedure proc) 
		{
			this.proc = proc;
		}

		/// <summary>
		/// return the procedure to be taken by this message
		/// </summary>
		/// <returns>procedure to be taken by this message</returns>
		/// <remarks>
		/// return the procedure to be taken by this message
		/// </remarks>
		public procedure getProcedure() 
		{
			return proc;
		}
		
		public XmlDocument getXMLDoc()
		{
			// Always null whatever was set; the payload is read through getMessageData.
			return null;
		}

		/// <summary>
		/// Certain messages (warning and error) do not have a source or destination path embedded in the xml document.  Therefore, the source and destination paths can and must be accessed directly.
		/// </summary>
		/// <returns>The location from the XML Document that points to the "origin" of the message (or in the case of error and warning messages, the data that caused the error/message).</returns>
		/// <remarks>
		/// Certain messages (warning and error) do not have a source or destination path embedded in the xml document.  Therefore, the source and destination paths can and must be accessed directly.
		/// </remarks>
		public dataPath getSourceDataPath() { return sourceDataPath; }

		/// <summary>
		/// Certain messages do not have a source or destination path embedded in the xml document.  Therefore, the source and destination paths can and must be set directly.
		/// </summary>
		/// <param name="newXpath">the XPath to be assigned to the message's source Xpath.</param>
		/// <remarks>
		/// Certain messages do not have a source or destination path embedded in the xml document.  Therefore, the source and destination paths can and must be set directly.
		/// </remarks>
		public void setSourceDataPath(dataPath newXpath) { sourceDataPath = newXpath; }

		/// <summary>
		/// Certain messages do not have a source or destination path embedded in the xml document.  Therefore, the source and destination paths can and must be accessed directly.
		/// </summary>
		/// <returns>The location from the XML Document that points to the "destination" of the message (or in the case of error and warning messages, the data that caused the error/message).</returns>
		/// <remarks>
		/// Certain messages do not have a source or destination path embedded in the xml document.  Therefore, the source and destination paths can and must be accessed directly.
		/// </remarks>
		public dataPath getDestinationDataPath() { return destinationDataPath; }

		/// <summary>
		/// Certain messages do not have a source or destination path embedded in the xml document.  Therefore, the source and destination paths can and must be set directly.
		/// </summary>
		/// <param name="newXpath">the XPath to be assigned to the message's destination Xpath.</param>
		/// <remarks>
		/// Certain messages do not have a source or destination path embedded in the xml document.  Therefore, the source and destination paths can and must be set directly.
		/// </remarks>
		public void setDestinationDataPath(dataPath newXpath) { destinationDataPath = newXpath; }

		/// <summary>
		/// Get procedure parameter value
		/// </summary>
		/// <returns>procedure parameter value</returns>
		public string getProcedureParameter() { return procedureParameter; }

		/// <summary>
		/// Set procedure parameter - we do not need to set a procedure parameter
		/// </summary>
		/// <param name="newProcParameter"></param>
		/// <remarks>Set procedure parameter - we do not need to set a procedure parameter  </remarks>
		public void setProcedureParameter(string newProcParameter) 
		{
			procedureParameter = newProcParameter;
		}

		public void setEditorType(string newEditorType) 
		{
			editorType = newEditorType;
		}

		public string getEditorType() 
		{
			return editorType;
		}

		/// <summary>
		/// Set xml document "Payload" of message.  This is the meat of the message.
		/// </summary>
		/// <param name="xdoc">XmlDocument containing message's contents</param>
		/// <remarks>
		/// <para>The messageData <see cref="System.Xml.XmlDocument">XmlDocument</see> document is structured as follows:</para>
		/// <para>First node: messageData</para>
		/// <para>	Subnodes of messageData:</para>
		/// <para>		sourceDataPath - this path points to the source of the message:  where did this message come from within the XmlDocument?</para>
		/// <para>		destinationDataPath- this path points to the destination of the message:  where should this message go within the XmlDocument?</para>
		/// <para>		data - this node is the StartPoint of the creator of the message - what was the data at the beginning of the message creation?
		///	<para>		payload - this node contains the "meat" of the message: the data being passed.</para>
		///	<para>		<example>&lt;messageData&gt;
		///		 &lt;sourceDataPath /&gt;
		///		&lt;destinationDataPath /&gt;
		///		&lt;Project&gt; <comment>// this is the data that point to</comment>
		///		&lt;Payload /&gt;
		///		&lt;/Project&gt; <comment>//in sourceDataPath is written "/bass[@name='projects']/project[@name='uf']/Project"</comment>
		///		&lt;/messageData&gt;</example>
		///	</para>
		/// </para>
		/// </remarks>
		public void setMessageData(System.Xml.XmlDocument xdoc) 
		{
			messageData = xdoc;
		}

		public System.Xml.XmlDocument getMessageData() 
		{
			return messageData;
		}

		public void setShouldTransform(bool b) 
		{
			shouldTransform = b;
		}

		public bool getShouldTransform() 
		{
			return shouldTransform;
		}

		public void setStyleSheet(System.Xml.XmlDocument s) 
		{
			stylesheet = s;
		}

		/// <summary>
		/// return the stylesheet for this messsage.
		/// </summary>
		/// <returns>XmlDocument containing a stylesheet for this data (for serialization purposes only).</returns>
		/// <remarks>
		/// return the stylesheet for this messsage.  This is useful for the mdiController
		/// and any other type of object that may one-day be designed to serialize a message
		/// </remarks>
		public System.Xml.XmlDocument getStyleSheet() 
		{
			return stylesheet;
		}

		/// <summary>
		/// Sets the autocommit value, whether the data in the sourceXPath should be (automatically) committed
		/// after any editing is finished (i.e. editing to a DataRow should be committed to the database
		/// automatically)
		/// </summary>
		/// <param name="auto">Whether or not the data should be auto committed</param>
		public void setAutocommit( bool auto )
		{
			autocommit = auto;
		}

		/// <summary>
		/// gets the autocommit value, indicating whether the data in the sourceXPath should be (automatically) committed
		/// after any editing is finished (i.e. editing to a DataRow should be committed to the database
		/// automatically)
		/// </summary>
		/// <returns>Whether or not the data should be auto committed</returns>
		public bool getAutocommit()
		{
			return autocommit;
		}

		/// <summary>
		/// clone this message.
		/// </summary>
		/// <returns>a Cloned copy of this message.</returns>
		/// <remarks>
		/// This is written as a "deep copy", in that the exact same (and not identical) datapaths and 
		/// xml document are cloned.
		/// </remarks>
		public bassMessage Clone()
		{
			// MemberwiseClone copies the procedure, parameter, editor type and flags; the
			// reference fields below are then replaced with copies so the clone never shares paths
			// or documents with the original.
			bassMessage newMessage = (bassMessage)this.MemberwiseClone();
			if(this.getDestinationDataPath() != null)
				newMessage.setDestinationDataPath(this.getDestinationDataPath().Clone());
			if(this.getSourceDataPath() != null)
				newMessage.setSourceDataPath(this.getSourceDataPath().Clone());
			if(this.getMessageData() != null)
				newMessage.setMessageData((XmlDocument)this.getMessageData().Clone());
			if(this.getStyleSheet() != null)
				newMessage.setStyleSheet((XmlDocument)this.getStyleSheet().Clone());
			return newMessage;
		}
	}
}
