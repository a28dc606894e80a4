using System;
using System.IO;
using System.Text;

using DOM_Manager;
using BASS_IO;
using BASS_Interfaces;

namespace BASS_Controller
{
	/// <summary>
	/// This Test parses the BASS directory and prints it to file as XML.
	/// </summary>
	public class DM_test_controller : bassController
	{
		public DM_test_controller()
		{
			String dirpath = "C:\\Program Files\\BASS22";
			
			// Nothing is written when setDirectory returns false.
			if(BASS_IO.BASSDirectory.setDirectory(dirpath))
			{
				// Output the entire directory to file as XML.
				String xmlout = BASS_IO.BASSDirectory.parseDirectory();
				
				// Passing true makes the encoding emit a byte order mark, but GetBytes never
				// includes it, so the file is written without one.
				UTF8Encoding encoding = new UTF8Encoding(true);
				byte[] result = encoding.GetBytes(xmlout); 
				// FileMode.Create truncates any earlier output; the relative path resolves against
				// the working directory.
				using (FileStream SourceStream = File.Open("..\\..\\wholeDir.xml", FileMode.Create)) 
				{ 
					SourceStream.Write(result, 0, result.Length); 
				} 
				
			}
			
		}
		
		public static void Main(string[] args)
		{
			new DM_test_controller();
		}
	}
}
