using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections;

namespace BASS_Interfaces
{
	/// <summary>
	/// Defines a path based on an XMLDocument in BASS
	/// </summary>
	public class dataPath
	{
		public enum kindOfFile{simulation, project, community, fish, chemicalExposure, chemicalProperty, datFile, root, unknown};
		//These are the namespace elements...
		public static readonly String XMLPREFIX = "bass";
		public static readonly String XMLNAMESPACE = "http://www.models.example/research/modeling/bass.html";
		/// <summary>
		/// Shared by every dataPath and built on first call with only the bass prefix mapped.
		/// </summary>
		private static XmlNamespaceManager nsManager;
  
		private string _prefix;
		private string _fileName;
		private string _bassCommand;
		private kindOfFile _fileKind;
		private int _fileOrder;
		private string _bassDir;
		public string prefix
		{
			get{ return _prefix; }
			set
			{
				// Stores the prefix with its trailing colon, e.g. "bass" becomes "bass:", so it
				// can be joined straight to element names.
				if(value == string.Empty)
					_prefix = "";
				else if(!value.EndsWith(":"))
					_prefix = value + ":";
				else
					_prefix = value;
			}
		}

		public string fileName 
		{ 
			get{ return _fileName; }
			set{ _fileName = value; }
		}

		public string bassCommand
		{
			get{ return _bassCommand; }
			set{ _bassCommand = value; }
		}

		public kindOfFile fileKind
		{
			get{ return _fileKind; }
			set{ _fileKind = value; }
		}

		public int fileOrder
		{
			get{ return _fileOrder; }
			set{ _fileOrder = value; }
		}

		public string bassDir
		{
			get{ return _bassDir; }
			set{ _bassDir = value; }
		}

		private ArrayList directories;
		public dataPath()
		{
			init();
		}

		public dataPath(string xpathString)
		{
			init();
			setXPath(xpathString);
		}

		/// <summary>
		/// Initialize the default values of a dataPath object
		/// </summary>
		protected void init()
		{
			directories = new ArrayList();
			fileOrder = 0;
			prefix = XMLPREFIX;
			_bassDir = string.Empty;
			_bassCommand = string.Empty;
			fileKind = kindOfFile.unknown; //set this to "unknown" to make sure we don't improperly assign a fileKind
		}

		/// <summary>
		/// returns a namespace manager holding the BASS namespace - for use in the df.SelectNodes() method where df is a XmlNodeDocument.
		/// </summary>
		public static XmlNamespaceManager getNamespaceManager()
		{
			if(nsManager == null)
			{
				nsManager = new XmlNamespaceManager(new NameTable());
				nsManager.AddNamespace(XMLPREFIX, XMLNAMESPACE);
			}
			return nsManager;
		}

		/// <summary>
		/// Defines the path to an xml element based reference (an XML element in a BASS XML document
		/// </summary>
		/// <param name="xpathString">The XPath reference string pointing to a specific XML element (which may have numerous children)</param>
		public void setXPath(string xpathString)
		{
			if(xpathString == string.Empty)
				return;
			
			// Cleared so extractPrefix runs on the first non-empty segment and reads the prefix
			// from it.
			_prefix = string.Empty;
			string[] xpathSplit = xpathString.Split('/');
			string subStr;
			foreach(string s in xpathSplit)
			{
				if(s != "")
				{
					subStr = s;
					if(_prefix == string.Empty)
						extractPrefix(subStr);
					//First section we get is bass name="uf" dir name
					if(subStr.IndexOf(prefix + "bass") != -1)
						bassDir = extractAttribute("name", subStr);
					else if(subStr.IndexOf(prefix + "directory") != -1)
						extractDir(subStr);
					else if(subStr.IndexOf("@name=") != -1)
						extractFile(subStr);
					else
						extractCommand(subStr);
				}
			}

		}

		protected string extractAttribute(string att, string part)
		{
			// Skips "@", the name, "='" (3 + the name's length). Example: "name" in
			// "x[@name='uf']" gives "uf". Throws if the attribute is missing.
			int start = part.IndexOf("@" + att + "='") + 3 + att.Length;
			int stop = part.IndexOf("'", start);
			return part.Substring(start, stop - start);
		}

		protected void extractDir(string subStr)
		{
			addDirectory(extractAttribute("name", subStr));
		}

		protected void extractFile(string subStr)
		{
			//get rid of everything after the open brace
			string part = subStr.Substring(0, subStr.IndexOf("["));
			if(part.IndexOf(prefix) != -1)
				part = part.Substring(prefix.Length);
			
			if(part == "community")
				fileKind = kindOfFile.community;
			else if(part == "chemicalExposure")
				fileKind = kindOfFile.chemicalExposure;
			else if(part == "project")
				fileKind = kindOfFile.project;
			else if(part == "fish")
				fileKind = kindOfFile.fish;
			else if(part == "chemicalProperty")
				fileKind = kindOfFile.chemicalProperty;
			else if(part == "simulation")
				fileKind = kindOfFile.simulation;
			else if(part == "datFile")
				fileKind = kindOfFile.datFile;
			else
				fileKind = kindOfFile.unknown;
			
			fileName = extractAttribute("name", subStr);

		}

		protected void extractCommand(string subStr)
		{
			string part;
			if(subStr.IndexOf("[") != -1)
				part = subStr.Substring(0, subStr.IndexOf("["));
			else
				part = subStr;
			if(part.IndexOf(prefix) != -1)
				part = part.Substring(prefix.Length);
			bassCommand = part;
			if(subStr.IndexOf("order") != -1)
			{
				// The prefix is part of the attribute name, so "[@bass:order='2']" gives fileOrder
				// 2.
				string order = extractAttribute(prefix + "order", subStr);
				fileOrder = Convert.ToInt32(order);
			}
		}
		/// <summary>
		/// set a prefix based on the first string section
		/// </summary>
		/// <param name="subStr"></param>
		/// <remarks>
		/// WARNING: This assumes that prefix is not set to "".  If the prefix
		/// is entirely lost, we will run into trouble.
		/// </remarks>
		protected void extractPrefix(string subStr)
		{
			// Takes letters and underscores up to the first colon, e.g. "bass:" from
			// "bass:project[...]"; if none is found, the default prefix is used.
			System.Text.RegularExpressions.Regex theExpress = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z_]*:");
			System.Text.RegularExpressions.Match theMatch = theExpress.Match(subStr);
			if(theMatch.Success)
				prefix = subStr.Substring(theMatch.Index, theMatch.Length);
			else
				prefix = XMLPREFIX;
		}

		protected string getCommandPart()
		{
			string command = "";
			if(bassCommand != string.Empty)
			{
				// Matches by local-name() so the command is found whatever prefix the document
				// uses; order 0 leaves out the order test.
				command = "/*[local-name() = '" + bassCommand;
				if(fileOrder > 0)
					command += "' and @" + prefix + "order='" + fileOrder;
				
				command += "']";
			}
			return command;
		}
		/// <summary>
		/// Return an XPath to the command - this is the heart of this object
		/// REPLACES:  getXPathTo() and getXPathUntil() and getXPathFrom()
		/// </summary>
		/// <returns></returns>
		public string getXPath()
		{
			return getXPathToFile() + getCommandPart();

		}

		/// <summary>
		/// Return an XPath down to the node that is to be manipulated - useful for the XMLLoader transformations....
		/// we have to go this far down the tree to find the XML element that will be populated by the SQL sent by 
		/// the Model "Bridge".  Added to replace getXPathTo().
		/// </summary>
		/// <returns>XPath to the command</returns>
		public string getXPathToFile()
		{
			string dirXPath;
			// With no bass root, "//" lets the file element match at any depth.
			if(bassDir == string.Empty)		// Then just return an XPath that points to bass_Project
				dirXPath = "//";
			else
				dirXPath = "/" + prefix + "bass[@name='" + bassDir + "']/";

			for(int i = 0; i < directories.Count; i++)
				dirXPath += "" + prefix + "directory[@name='" + directories[i] + "']/";

			// The enum name is the element name, so with unknown the path asks for an "unknown"
			// element.
			dirXPath += prefix + fileKind + "[@name='" + fileName + "']";

			return dirXPath;
		}

		/// <summary>
		/// Return an XPath down to the node that is to be manipulated - useful for the XMLLoader transformations....
		/// we have to go this far down the tree to find the XML element that will be populated by the SQL sent by 
		/// the Model "Bridge".  Added to replace getXPathFrom().
		/// </summary>
		/// <returns>XPath from the command</returns>
		public string getXPathFromFile()
		{
			return "/" + getCommandPart();
		}

		/// <summary>
		/// get an enumerator of the directories
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator getDirectories()
		{
			return directories.GetEnumerator();
		}

		/// <summary>
		/// add a directory to this path.
		/// </summary>
		/// <param name="dirName">dirName is a directory name, e.g. "flow"</param>
		public void addDirectory(string dirName)
		{
			directories.Add(dirName);
		}

		/// <summary>
		/// Get the hash code to a file - useful for BASS clipboard - to determine
		/// if a file is the same or not (PASTE or PASTE REPLACE in contextual menu)
		/// </summary>
		/// <returns></returns>
		public int GetFileHashCode()
		{	
			// Leaves out the command, so two paths to one file match even when they point to
			// different commands.
			return this.getXPathToFile().GetHashCode();
		}

		public override int GetHashCode()
		{
			return this.getXPath().GetHashCode();
		}
		public override bool Equals(object obj)
		{
			// Equality compares the XPath strings.
			if(obj == null || obj.GetType() != this.GetType())
				return false;
			else
				return (((dataPath)obj).getXPath() == this.getXPath());
		}

		/// <summary>
		/// clone this datapath.
		/// </summary>
		/// <returns>an identical copy of this datapath object</returns>
		/// <remarks>
		/// The return datapath has a seperate defintion, but the XPath strings
		/// are the same.
		/// This is used as a "deep copy" since it makes specifically new variables
		/// for all attributes of the dataPath, but only clones thoses 
		/// 6-7 base class variables that makes an XPath (not file orders for examples)
		/// e.g. prefix and bassDir.  THIS must be changed if those 6-7 base 
		/// variables are altered.
		/// </remarks>
		public dataPath Clone()
		{
			// The new path starts from init() defaults; each field below then overwrites them, so
			// the copy shares no directory list with this path.
			dataPath retDP = new dataPath();
			for(int i = 0; i < this.directories.Count; i++)
				retDP.addDirectory((string)this.directories[i]);
			retDP._bassCommand = this._bassCommand;
			retDP._bassDir = this._bassDir;
			retDP._fileKind = this._fileKind;
			retDP._fileName = this._fileName;
			retDP._fileOrder = this._fileOrder;
			retDP._prefix = this._prefix;
			return retDP;
		}

	}
}
