using System;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using Microsoft.Win32;

namespace BASS_Interfaces
{
	/// <summary>
	/// Common "things" for the MVC.  Happily stores some things we will always want access to.
	/// </summary>
	public class bassStaticCommon
	{

		private static XmlDocument configDoc;
		public static iBASSFeedback commonfeedBack;
		public static IbassClipboard clipboard;
		public static Form publicMDI;
		public static bool splashScreenVisible;
		public static string commandLineOptions;
		public static string bassRoot;

		/// <summary>
		/// registry key for the last model run
		/// </summary>
		public static readonly String const_mr = "CVIWHATIF_MODELRUN";

		/// <summary>
		/// registry data for last model run
		/// </summary>
		public static readonly String const_mrd = "CVIWHATIF_MODELRUNDESC";

		public static XmlDocument getBASSConfigDoc()
		{
			// Loaded once and cached; later edits to the file are not seen until restart.
			if(configDoc == null)
			{
				if( !File.Exists(BASS_Interfaces.bassMessage.BASSConfigPath))
					throw new FileNotFoundException("Cound not find BASS model config file, " + BASS_Interfaces.bassMessage.BASSConfigPath);
				configDoc = new XmlDocument();
				configDoc.Load(BASS_Interfaces.bassMessage.BASSConfigPath);
			}
			return configDoc;
		}

		public static string getBASSConfigDocPath()
		{
			// Each user gets a writable copy under local application data, seeded from the copy
			// shipped beside the executable.
			string target = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\BASS";
			string targetLocal = target +"\\bassconfig.xml";
			string returnMe = Application.StartupPath + "\\xml\\bassconfig.xml";
			if (File.Exists(targetLocal))
			{
				return targetLocal;
			}
			else
			{
				try
				{
					if( !Directory.Exists(target) )
						Directory.CreateDirectory(target);
					
					// Overwrite is true, but this branch only runs when no local copy exists yet.
					File.Copy(returnMe, targetLocal, true);
					return targetLocal;
				}
				catch (Exception)
				{
					MessageBox.Show("Could not copy bassconfig.xml to your local application data folder under Documents and Settings.  Ensure that you have both permissions to write to that folder and that bassconfig.xml exists.  Could not copy from " + returnMe + " to " + target + ".");
					// On failure an empty path is returned, and getBASSConfigDoc then throws
					// FileNotFoundException on it.
					return "";
				}
			}
		}
		/// <summary>
		/// return the debugging level.  Set in the config xml using /bassconfig/debugLevel, first check for the config xml....
		/// </summary>
		/// <returns></returns>
		public static int getDebugLevel()
		{
			int debugLevel = 0;
			XmlDocument configDoc = getBASSConfigDoc();
			XmlNode debug = configDoc.SelectSingleNode("/bassconfig/debugLevel");
				
			if(debug != null)
			{
				try
				{
					// Empty text gives FormatException and the level stays 0; overflow is not
					// caught.
					debugLevel = Convert.ToInt32(debug.InnerText);
				}
				catch(ArgumentNullException)
				{}
				catch(FormatException)
				{
					Console.WriteLine("Could not understand debug level " + debug.InnerText);
				}
			}
			return debugLevel;
		}

		public static string[] getModelFiles()
		{
			XmlDocument configDoc = getBASSConfigDoc();
			// "//" matches modelFile elements at any depth, in document order.
			XmlNodeList theNodes = configDoc.SelectNodes("//modelFile");
			string[] returnStr = new string[theNodes.Count];
			int i = 0;
			foreach(XmlNode theNode in theNodes)
			{
				returnStr[i] = theNode.InnerText;
				i++;
			}
			return returnStr;
		}

		public static string getModelExeName()
		{
			string[] names = getModelFiles();
			foreach(string name in names)
				if(name.IndexOf(".exe") > -1)
					return name;
			return "";
		}

		
		/// <summary>
		/// static method to parse an xpath string such that it is found in the current directory.
		/// This is important for the way the BASSPathsToLocalExecutable utility works
		/// </summary>
		/// <param name="xpath"></param>
		/// <returns></returns>
		public static string CleanRef(string xpath)
		{
			int first;
			// Turns each quoted name into a "\name" segment. Example:
			// "bass[@name='a']/directory[@name='b']" gives "\a\b\" followed by what is left.
			if( (first = xpath.IndexOf("'")) != -1)
			{
				string dirName = string.Empty;
				int second = xpath.IndexOf("'", first + 1);
				if(second > first)
					dirName = @"\" + xpath.Substring(first + 1, second - first - 1);
				try
				{
					// Skips the quote, "]" and "/" after a name; when too little text remains,
					// Substring throws and two characters are skipped.
					return dirName + CleanRef(xpath.Substring(second + 3));
				}
				//This means there were two consecutive dir names in the path
				catch(ArgumentOutOfRangeException)
				{	
					return dirName + CleanRef(xpath.Substring(second + 2));
				}
			}
			else
				return @"\" + xpath;

		}

		/// <summary>
		/// add a single button to a form, placed to the left of the "butOK" button
		/// </summary>
		/// <param name="buttonText"></param>
		/// <param name="myForm"></param>
		/// <returns></returns>
		public static Button addSingleButtonToForm(string buttonText, Form myForm)
		{
			Button newButton = new Button();
			newButton.Text = buttonText;
			newButton.Name = "butAddAProperty";
			Graphics g = myForm.CreateGraphics();
			Font f = myForm.Font;
			SizeF fsize = g.MeasureString(newButton.Text,f);
			g.Dispose();
			newButton.Width = ((int)fsize.Width + 10);
			newButton.TextAlign = ContentAlignment.MiddleCenter;
			newButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Control okButton = null;
			foreach(Control c in myForm.Controls)
			{
				if(c.Name.Equals("butOK"))
				{
					okButton = c;
					break;
				}
			}
			// Throws if the form has no control named "butOK". The button is only placed, not
			// added to myForm.Controls; the caller must add it.
			newButton.Location = okButton.Location;
			// Places the new button 25 pixels to the left of butOK.
			newButton.Left = newButton.Location.X -(newButton.Width + 25);
			newButton.Visible = true;
			return newButton;
		}

		public static XmlNode removeCommentAttribute(XmlNode xn)
		{
			// The prefixed attribute comes first and the plain "comment" one is the fallback.
			XmlAttribute xa = xn.Attributes["bass:comment"];
			if(xa == null)
				xa = xn.Attributes["comment"];
			xn.Attributes.Remove(xa);
			return xn;
		}
		
		public static string getCommentStringFromNode(XmlNode xn)
		{
			XmlAttribute xa = xn.Attributes["bass:comment"];
			if(xa == null)
				xa = xn.Attributes["comment"];
			if(xa != null)
				return xa.InnerText;
			else
				return string.Empty;
		}

		/// <summary>
		/// get the last model run based on a registry setting.
		/// </summary>
		/// <returns></returns>
		public static string getLastModelRunDesc()
		{
			RegistryKey theKey = Registry.CurrentUser.OpenSubKey(const_mr);
			if (theKey != null)
			{
				// Throws if the key exists but has no description value.
				string retSt = theKey.GetValue(const_mrd).ToString();
				theKey.Close();
				return retSt;
			}
			else
				return string.Empty;
		}

		/// <summary>
		/// Set the last model run description to the system registry for future reference
		/// </summary>
		/// <param name="newDesc"></param>
		public static void setLastModelRunDesc(string newDesc)
		{
			string modelRunDescriptor = "Model run based on";
			int mLength = modelRunDescriptor.Length;
			int found = newDesc.IndexOf(modelRunDescriptor, 0);
			if( found == 0)
				newDesc = (newDesc.Substring(mLength)).Trim();

			
			RegistryKey theKey = Registry.CurrentUser.OpenSubKey(const_mr, true);
			if (theKey != null)
			{
				theKey.SetValue(const_mrd, newDesc);
				theKey.Close();
			}
			else
			{
				// The key made by CreateSubKey is writable and is used for the value.
				theKey = Registry.CurrentUser.CreateSubKey(const_mr);
				theKey.SetValue(const_mrd, newDesc);
				theKey.Close();
			}
		}
	}
}
