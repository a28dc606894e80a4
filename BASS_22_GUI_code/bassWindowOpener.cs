/*
 * Opens windows in response to controller messages. The constructor filters for openEditor,
 * openFile, openMDI and openDirView, starts an error reporter when debugging, and sets up the
 * event viewer. handleMessage maps an editor type string to an editor helper, attaches it to the
 * controller, gives it the message's dataPath and the BASS config document, and initializes it.
 * File editors, the MDI container and the directory view are created in the same way for their own
 * messages.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using BASS_Interfaces;
using BASS_FORM_LIBRARY;

namespace BASS_22_GUI_code
{
	/// <summary>
	/// Summary description for bassWindowOpener.
	/// </summary>
	public class bassWindowOpener : ControllerObserver
	{
		/// <summary>
		/// Kept apart from the base class's controller field; every helper created here is attached
		/// to this handle.
		/// </summary>
		private IControllerObservable controllerHandle;
		private XmlDocument configDoc;
		private EventViewerHelper eventVwrHlper;

		public bassWindowOpener(IControllerObservable bassController) : base()
		{
			this.getFilter().addProcedure(bassMessage.procedure.openEditor);	// open
			this.getFilter().addProcedure(bassMessage.procedure.openFile);		// open
			this.getFilter().addProcedure(bassMessage.procedure.openMDI);		// open
			this.getFilter().addProcedure(bassMessage.procedure.openDirView);		// open

			this.controllerHandle = bassController;

			this.configDoc = bassStaticCommon.getBASSConfigDoc();

			// The error reporter is created only when the debug level is above 0; it is not kept
			// in a field and is reached through its registration with the controller.
			if (bassStaticCommon.getDebugLevel() > 0)
			{
				EditorWindowHelper hlpr = new ErrorReporterHelper();
				hlpr.setController(this.controllerHandle);
			}

			// The event viewer keeps the events from the start; it opens its window itself, on
			// showEventViewer or on an event the user needs to see.
			this.eventVwrHlper = new EventViewerHelper();
			this.eventVwrHlper.setConfigData(this.configDoc);
			// The config document is set before the event limit is taken from config and before
			// the viewer registers with the controller.
			this.eventVwrHlper.setMaxSavedEventsFromConfig();
			this.eventVwrHlper.setController(this.controllerHandle);
		}

		public override void handleMessage(bassMessage msg)
		{
			EditorWindowHelper editor = null;

			if (msg.getProcedure() == bassMessage.procedure.openEditor)
			{
				/*
				 * switch
				 * 	single param edit
				 * 	variant edit
				 * 	timetable -many fields- edit
				 */
				String editorStr = msg.getEditorType();
				// An unknown type string leaves editor null, so nothing opens, though DoEvents
				// still runs.
				switch (editorStr)
				{
					case "CommentBlock":
						editor = new CommentBlock();
						break;
					case "SingleStringNumeric":
						editor = new SingleStringNumeric();
						break;
					case "Plots":	// plots
						editor = new Plots();
						break;
					case "SimpleFixedString":	//simple fixed string field
						editor = new SimpleFixedString();
						break;
					case "Lethality":
						editor = new Lethality();
						break;
					case "Nonfish_bcf":
						editor = new Nonfish_bcf();
						break;
					case "Metabolism":
						editor = new Metabolism();
						break;
					case "length_of_simulation":
						editor = new LengthOfSimulation();
						break;
					case "feeding_options":
						editor = new FeedingOptions();
						break;
					case "initial_conditions":
						editor = new InitialConditions();
						break;
					case "fishery_parameters":
						editor = new FisheryParameters();
						break;
					case "spawning_period":
						editor = new SpawningPeriod();
						break;
					case "exposure":
					case "temperature":
					case "compositional_parameters":
					case "morphometric_parameters":
					case "terrestrial_insects":
					case "physiological_parameters":
					case "water_level":
					case "biota":
						// Several type strings share one helper class, which is given the type
						// string itself.
						editor = new VariantCommand(msg.getEditorType());	// variant editor
						break;
					case "zooplankton":
					case "benthos":
					case "phytoplankton":
					case "periphyton":
						editor = new NonfishVariantCommand(msg.getEditorType());
						break;
					case "ecological_parameters":
						editor = new EcoParam(msg.getEditorType());
						break;
					case "timetabledata":
						editor = new TimeTableData();
						break;
					case "habitat_parameters":
						editor = new HabitatParam(msg.getEditorType());
						break;
					default:
						break;
				}
				if (editor != null)
				{
					// The editor is registered first and given its path before initializeEditor,
					// which asks the controller for the MDI parent and, in CommandEditorHelper,
					// builds the caption from that path.
					editor.setController(this.controllerHandle);
					editor.setDataXPath(msg.getSourceDataPath());
					editor.setConfigData(this.configDoc);
					editor.initializeEditor();
				}
				Application.DoEvents();	// for new editor
			}
			else if (msg.getProcedure() == bassMessage.procedure.openFile)
			{
				editor = new FileEditorHelper();
				editor.setController(this.controllerHandle);
				editor.setDataXPath(msg.getSourceDataPath());
				// The file editor also keeps the message, so getFileCode can fall back on its
				// source path.
				editor.setCurrentMsg(msg);
				editor.initializeEditor();
			}
			else if (msg.getProcedure() == bassMessage.procedure.openMDI)
			{
				// The container is given the controller in its constructor; no reference to it is
				// kept here.
				new MDIContainer(this.controllerHandle);
			}
			else if (msg.getProcedure() == bassMessage.procedure.openDirView)
			{
				DirectoryViewHelper dir = new DirectoryViewHelper();
				dir.setController(this.controllerHandle);
				// The directory view is started through initialize rather than initializeEditor.
				dir.initialize();
			}
		}

	}
}
