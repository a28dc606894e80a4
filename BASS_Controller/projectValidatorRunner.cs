using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using BASS_Interfaces;
using System.Diagnostics;
using System.Windows.Forms;

using BASSPlotFish;


namespace BASS_Controller
{
	//**************************************************************************
	// projectValidatorRunner
	//**************************************************************************
	/// <summary>
	/// This class is used to pyshically run the BASS Project Validator in a
	/// sub process.  It responds to BASS messages regarding project validation.
	/// </summary>
	//**************************************************************************
	public class projectValidatorRunner : IbassMessageReceiver
	{
		/// <summary>
		/// A filter for filtering bassMessages for this program type.
		/// </summary>
		private bassMessageFilter filter;
        /// <summary>
        /// A bassController to which to send bassMessages
        /// </summary>
        private IControllerObservable controller;

		//******************************************************************
		// projectValidatorRunner constructor
		//******************************************************************
		/// <summary>
		/// Default constructor, watches for: validateProject, startModel, 
		/// viewProjectMessageFile, startOutputAnalyzer, viewBSSFile and
		/// launchVB6OutputAnalyzer.
		/// </summary>
		//******************************************************************
		public projectValidatorRunner(IControllerObservable contrl)
		{
			// Registers the procedures this runner responds to.
			filter = new bassMessageFilter (this);

			filter.addProcedure(bassMessage.procedure.validateProject);
			filter.addProcedure(bassMessage.procedure.startModel);
			filter.addProcedure(bassMessage.procedure.viewProjectMessageFile);
			filter.addProcedure(bassMessage.procedure.startOutputAnalyzer);
			filter.addProcedure(bassMessage.procedure.viewBSSFile);
			filter.addProcedure(bassMessage.procedure.launchVB6OutputAnalyzer);
			controller = contrl;
		}
        //******************************************************************
		// CancelClicked()
		//******************************************************************
		/// <summary>
		/// Cancel requests are ignored.
		/// </summary>
        //******************************************************************
        public void CancelClicked() { }
		//******************************************************************
		// isMDI()
		//******************************************************************
		/// <summary>
		/// The fileCode is for a msg file - return false, this is not an MDI
		/// form.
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
			return (int)fileCodes.invalidCode;
		}
		

		//******************************************************************
		// accept()
		//******************************************************************
		/// <summary>
		/// Accepts an incoming bassMessage for handling.
		/// </summary>
		/// <param name="msg">bassMessage received</param>
		//******************************************************************
		public void accept(bassMessage msg)
		{
			// The message is handled directly; the second switch in handleMessage ignores any
			// procedure it has no case for.
			handleMessage(msg);
		}

		//******************************************************************
		// handleMessage()
		//******************************************************************
		/// <summary>
		/// Handles a bassMessage by sending it to the appropriate sub procedure.
		/// </summary>
		/// <param name="msg">bassMessage to handle.</param>
		//******************************************************************
		public void handleMessage(bassMessage msg)
		{
			// Both paths start as the procedure parameter. The first switch rewrites only the one
			// that the second switch will use for this procedure, as a path in the model folder
			// (the directory view sends paths relative to it).
			string filePath = msg.getProcedureParameter();
			string projectPath = msg.getProcedureParameter();

			switch(msg.getProcedure())
			{
				case(bassMessage.procedure.startModel):
				case(bassMessage.procedure.validateProject):
				case(bassMessage.procedure.viewProjectMessageFile):
					// Replace the file extenstion with .msg
					filePath = Path.Combine(bassStaticCommon.bassRoot, filePath.Remove(filePath.Length-4, 4));
					filePath += ".msg";
					break;
				case(bassMessage.procedure.viewBSSFile):
					// Replace the file extenstion with .bss
					filePath = Path.Combine(bassStaticCommon.bassRoot, filePath.Remove(filePath.Length-4,4));
					filePath += ".bss";
					break;
				case(bassMessage.procedure.startOutputAnalyzer):
				case(bassMessage.procedure.launchVB6OutputAnalyzer):
					// Replace the file extenstion with .xml
					projectPath = Path.Combine(bassStaticCommon.bassRoot, filePath.Remove(filePath.Length-4,4));
					projectPath += ".xml";
					break;
			}

			switch(msg.getProcedure())
			{
				case(bassMessage.procedure.viewProjectMessageFile):
				case(bassMessage.procedure.viewBSSFile):
					try
					{
						// Call Windows notepad.exe to open the message file.
						ProcessStartInfo startInfo = new ProcessStartInfo();
						
						startInfo.FileName = "notepad.exe";
						startInfo.Arguments = "\"" + filePath + "\"";
						startInfo.WindowStyle = ProcessWindowStyle.Normal;
						startInfo.UseShellExecute = true;

						// The editor is started without waiting; the handler returns at once.
						Process processRunner = Process.Start(startInfo);
						if (processRunner != null) processRunner.Close();
					}
					// A missing program throws Win32Exception, a missing file FileNotFoundException.
					catch (SystemException)
					{
						sendMessage(bassMessage.procedure.errorReport,
							"Could not find the message file: " + filePath + " or notepad.exe was not found.",
							msg.getSourceDataPath().getXPathToFile());
					}
					break;
				case(bassMessage.procedure.validateProject):

					ArrayList errorList = new ArrayList();
					ArrayList warnList = new ArrayList();
					bool doneFlag = false;

					// Run the project to produce the message file
					runModel("-w",msg.getProcedureParameter(), filePath);

					// Read the message file for errors, warnings and the end of file marker.
					try
					{
						using (StreamReader reader = new StreamReader(filePath))
						{
							string line;
							// The match finds the text anywhere in a line. A line containing
							// "ERROR:" counts only as an error, even if it also contains
							// "WARNING:".
							Regex errorRegex = new Regex("ERROR:");
							Regex eofRegex = new Regex("EOF");

							while ((line = reader.ReadLine()) != null)
							{
								Match match = errorRegex.Match(line);
								if (match.Success)
								{
									errorList.Add(line);
								}
								else
								{
									Regex warnRegex = new Regex("WARNING:");
									match = warnRegex.Match(line);
									if (match.Success)
										warnList.Add(line);
								}

								// The end marker is checked on every line, including error and
								// warning lines.
								match = eofRegex.Match(line);
								if (match.Success)
									doneFlag = true;
							}
						}

						for (int i = 0; i < errorList.Count; i++)
						{
							sendErrorOrWarning(bassMessage.procedure.projectValidationError, System.Convert.ToString(errorList[i]));
						}

						for (int i = 0; i < warnList.Count; i++)
						{
							sendErrorOrWarning(bassMessage.procedure.warningReport, System.Convert.ToString(warnList[i]));
						}

						// A project counts as valid only when there are no errors and the end
						// marker was seen. Otherwise the "did not finish" text is sent even when
						// the file did finish but contained errors.
						if (errorList.Count == 0 && doneFlag)
						{
							// Send project valid message
							sendMessage(bassMessage.procedure.projectValidated, "PROJECT VALIDATED",
								msg.getSourceDataPath().getXPath());
							sendMessage(bassMessage.procedure.startModel,
								msg.getProcedureParameter(),
								msg.getSourceDataPath().getXPath());
						}
						else
						{
							sendErrorOrWarning(bassMessage.procedure.projectValidationError, "The BASS program did not finish producing the message file," + filePath + ".  Open the message file for further details.");
							// Send project validation failed message
							sendErrorOrWarning(bassMessage.procedure.projectNotValidated, "PROJECT VALIDATION FAILED");
						}
					}
					catch (Exception)
					{
						bassErrorMessage err = new bassErrorMessage();

						dataPath path = new dataPath("");
						err.setSourceDataPath(path);
						err.setProcedure(bassMessage.procedure.errorReport);
						err.setProcedureParameter("BASS message file, " + filePath + ", could not be read");
						controller.accept(err);
					}
					break;
				case(bassMessage.procedure.startModel):
                    // A message-file export runs the model with the configured options and does
                    // not read the result.
                    runModel(bassStaticCommon.commandLineOptions,
						msg.getProcedureParameter(), filePath);
						break;
				case(bassMessage.procedure.startOutputAnalyzer):
                    runAnalyzer(projectPath);
						break;
				case(bassMessage.procedure.launchVB6OutputAnalyzer):
                    launchVB6OutputAnalyzer(projectPath);
						break;
			}
        }

        private void launchVB6OutputAnalyzer(String xmlFilePath)
        {
            // Create a new process to run the output analyzer
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // The analyzer runs from the BASS root and is expected next to the application
            // executable. The window is hidden and nothing waits for it.
            startInfo.WorkingDirectory = bassStaticCommon.bassRoot;
            startInfo.FileName = Application.StartupPath + "\\OutputClient.exe";
            startInfo.Arguments = "\"" + xmlFilePath + "\"";
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            Process processRunner = new Process();
            processRunner.StartInfo = startInfo;
            processRunner.Start();
            processRunner.Close();
        }


        /// <summary>
        /// runModel runs the BASS model program on a project and waits for it to finish.
        /// </summary>
        /// <param name="option">Command line option passed to the model</param>
        /// <param name="projectFilePath">Project file to run</param>
        /// <param name="messageFileName">Message file deleted before the run</param>
		private void runModel(String option, String projectFilePath, String messageFileName)
		{
			// Create a new process to run the BASS model
            ProcessStartInfo startInfo = new ProcessStartInfo();
			startInfo.WorkingDirectory = bassStaticCommon.bassRoot;
            // The model lies in the model folder; Mono does not look for it in WorkingDirectory.
            startInfo.FileName = Path.Combine(bassStaticCommon.bassRoot, bassStaticCommon.getModelExeName());
            // The project path is quoted so paths with spaces survive, for example -i "C:\p\x.prj"
            // -w.
            startInfo.Arguments = "-i \"" + projectFilePath + "\" " + option;
            startInfo.WindowStyle = ProcessWindowStyle.Normal;

			// Delete the message file if it exists.
			FileInfo messageFile = new FileInfo(messageFileName);

			if (messageFile.Exists)
			{
				// The old message file is deleted first so a stale file from an earlier run cannot
				// be read as this run's output.
				messageFile.Delete();
			}
			
            Process processRunner = new Process();
            processRunner.StartInfo = startInfo;
            processRunner.Start();

            // This blocks the calling thread, and so the GUI, until the model exits.
            processRunner.WaitForExit();
            processRunner.Close();

		}

        private void runAnalyzer(String projectFilePath)
        {
            try
            {
                // Create and show the graph form for the project
                PlotForm plot = new PlotForm(projectFilePath);
                // The plotting result is ignored; the form is shown either way. An exception is
                // reported and no window appears.
                plot.doPlotting(true);
                plot.Show();
            }
            catch(Exception ex)
            {
                sendErrorOrWarning(bassMessage.procedure.errorReport, ex.Message);
            }
        }


		private void sendMessage ( bassMessage.procedure p, string proc_param, string strDataPath)
		{
			bassMessage msg = new bassMessage();

			dataPath srcDataPath = new dataPath(strDataPath);
			msg.setSourceDataPath(srcDataPath);
			msg.setProcedure(p);
			msg.setProcedureParameter(proc_param);
			
			controller.accept(msg);
		}

		private void sendErrorOrWarning( bassMessage.procedure p, string proc_param)
		{
			bassErrorMessage msg = new bassErrorMessage();

			// Errors and warnings carry an empty data path, so they are tied to no document.
			dataPath srcDataPath = new dataPath("");
			msg.setSourceDataPath(srcDataPath);
			msg.setProcedure(p);
			msg.setProcedureParameter(proc_param);
			controller.accept(msg);
		}
		//******************************************************************
		// getObserverDataPath()
		//******************************************************************
		/// <summary>
		/// Returns the dataPath of the document being edited.  The extenstion
		/// does not record that data path.
		/// </summary>
		/// <returns>Null</returns>
		//******************************************************************
		public dataPath getObserverDataPath()
		{
			return null;
		}
	}
}
