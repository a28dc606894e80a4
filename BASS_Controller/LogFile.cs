using System;
using System.IO;

namespace BASS_Controller
{
	//**************************************************************************
	// LogFile
	//**************************************************************************
	/// <summary>
	/// This is a helper class for logging events and messages to the error log file.
	/// </summary>
	//**************************************************************************
	public class LogFile
	{
		/// <summary>
		/// The path of the log file.
		/// </summary>
		private static string filePath;
		
		//******************************************************************
		// LogFile static constructor
		//******************************************************************
		/// <summary>
		/// Sets the log file path.
		/// </summary>
		//******************************************************************
		static LogFile ()
		{
			// Get the local Application Data directory.
			string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

			// Get the log file path and name.
			filePath = folderPath + "\\BASS_GUI_LOG.txt";
		}

		//******************************************************************
		// LogFile constructor
		//******************************************************************
		/// <summary>
		/// default constructor.
		/// </summary>
		//******************************************************************
		public LogFile ()
		{
		}

		//******************************************************************
		// Append()
		//******************************************************************
		/// <summary>
		/// Appends a message to the log file.  Creates the log file if it 
		/// doesn't exist.
		/// </summary>
		/// <param name="logMessage">Message to place in the log.</param>
		//******************************************************************
		public static void Append (string logMessage)
		{
			// Get the date of now.
			DateTime now = DateTime.Now;

			// Create the log file the first time we need it.
			if (!File.Exists(filePath)) 
			{
				// A failure to create the file is only written to the console; the append below is
				// still attempted.
				try 
				{
					// create the file 
					FileStream file = File.Create(filePath);
					file.Close();

					
				}
				catch (IOException e)
				{
					Console.WriteLine("Error creating log file. " + e.Message.ToString() );
				}
			}

			// Append the message to the log file.
			try
			{
				// AppendText also creates a missing file, so the append can still succeed when the
				// creation step failed.
				StreamWriter sw = File.AppendText(filePath);
				
				// A blank line separates entries. The "G" format gives the general date and long
				// time in the current culture.
				sw.WriteLine("");
				sw.WriteLine(now.ToString("G") + ": " + logMessage);
				sw.Flush();
				sw.Close();

			}
			catch (IOException e)
			{
				// Only IOException is caught here; other exceptions, such as access denied, reach
				// the caller.
				Console.WriteLine("Error writing to log file. " + e.Message.ToString());
			}
		}
	}
}
