/*
 * Checks that a directory has the expected model layout and turns it into one XML document.
 * setDirectory must succeed first. It builds the shared extension and folder-name tables, requires
 * every model file name and every required folder to be present, and only then stores the
 * directory that parseDirectory reads. parseDirectory walks the required top-level folders, and
 * parseSubDirectoryAndFiles recurses depth-first: each file with a listed extension goes through
 * FileParser and the stage transform, and the result is appended into the shared builder.
 * parseSingleFile runs the same per-file pipeline for one file and does not touch the stored
 * directory.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using BASS_Interfaces;

namespace BASS_IO
{
  /// <summary>
  /// Represents a BASS_2 directory and its files
  /// </summary>
  public class BASSDirectory
  {
    public BASSDirectory()
    {}


    /// <summary>
    /// Rebuilds both lookup tables; only the keys matter, and every value is empty. Add throws
    /// ArgumentException on a repeated key, and swallowing it means a duplicate entry in either
    /// list is simply ignored.
    /// </summary>
    protected static void makeDictionaries()
    {
      //file types that we care about
      extensions = new StringDictionary();
      // These are matched against FileInfo.Extension, which includes the dot. StringDictionary
      // keys are case-insensitive, so a file ending in .PRJ also matches.
      string[] types = new String[]{".prj",".prp",".chm",".fsh",".dat",".cmm",".sim",
			               ".wat",".hsi"};
      foreach(string seekExt in types)
        try{extensions.Add(seekExt,String.Empty);}catch(ArgumentException ae){}
      //directories that hold the files above
      bassDirNames = new StringDictionary();
      string[] dirs = new String[]{"fish","projects","community","property"};
      foreach(string seekDir in dirs)
        try{bassDirNames.Add(seekDir,String.Empty);}catch(ArgumentException ae){}
    }


    /// <summary>
    /// Returns false and keeps the earlier stored directory in three cases: the path cannot form a
    /// DirectoryInfo (an empty path throws), the directory does not exist, or isBASSLike rejects
    /// it.
    /// </summary>
    public static bool setDirectory(string bassDirPath)
    {
      DirectoryInfo testDir;
      string[] modelFiles = BASS_Interfaces.bassStaticCommon.getModelFiles();
      if (extensions==null)
	BASSDirectory.makeDictionaries();
      try
      {
        testDir = new DirectoryInfo(bassDirPath);
      }
      catch(Exception e)
      {
	return false;
      }
      if(testDir.Exists && isBASSLike(testDir,modelFiles))
      {
	directoryInfo = testDir;
        return true;
      }
      else
	return false;
    }


    /// <summary>
    /// Both checks must pass. Each name in files must equal, case-sensitively, the Name of a file
    /// directly in dir, and dir's subfolders must cover every key in bassDirNames. A folder with no
    /// subfolders fails outright, while an empty files array passes the first check.
    /// </summary>
    public static bool isBASSLike(DirectoryInfo dir, string[] files)
    {
      StringDictionary fileDict = new StringDictionary();
      FileInfo[] fileList = dir.GetFiles();
      //check for files
      bool found = false;
      foreach(string file in files)
      {
	found = false;
	foreach(FileInfo fi in fileList)
	  if(fi.Name.Equals(file))
	  {
	    found = true;
	    break;
	  }
        if(!found)
	  return false;
      }
      //check for subdirectories
      DirectoryInfo[] subDirList = dir.GetDirectories();
      if(subDirList.Length > 0)
      {
	foreach(DirectoryInfo subDirInfo in subDirList)
	  fileDict.Add(subDirInfo.Name,null);
	// isBASSLike is public, so it can run before setDirectory has built the tables.
	if(bassDirNames == null)
	  makeDictionaries();
	foreach(string dirName in bassDirNames.Keys)
	  if(!fileDict.ContainsKey(dirName))
	    return false;
      }
      else
	return false;
      return true;
    }


    public static string parseDirectory()
    {
      XmlBuilder bassXml = new XmlBuilder();
      bassXml.beginTag("bass:bass");
      bassXml.addAttribute("xmlns",dataPath.XMLNAMESPACE);
      bassXml.addAttribute("xmlns:bass",dataPath.XMLNAMESPACE);
      bassXml.addAttribute("name",directoryInfo.FullName);

      DirectoryInfo[] subDirs = directoryInfo.GetDirectories();
      foreach(DirectoryInfo subDirInfo in subDirs)
      {
	if(bassDirNames.ContainsKey(subDirInfo.Name))
        {
	bassXml.beginTag("bass:directory");
	bassXml.addAttribute("name",subDirInfo.Name);
	parseSubDirectoryAndFiles(bassXml,subDirInfo);
	bassXml.endTag();
	}
      }

      if(BASS_Interfaces.bassStaticCommon.commonfeedBack != null)
	BASS_Interfaces.bassStaticCommon.commonfeedBack.feedbackFinished();
      bassXml.endTag();//bass:bass
      return bassXml.getXml();
    }

    protected static void parseSubDirectoryAndFiles(XmlBuilder xmlbuild,DirectoryInfo thisDir)
    {
      //recurse into sub directories first
      DirectoryInfo[] subDirs = thisDir.GetDirectories();
      foreach(DirectoryInfo subDirInfo in subDirs)
      {
        xmlbuild.beginTag("bass:directory");
        xmlbuild.addAttribute("name",subDirInfo.Name);
        parseSubDirectoryAndFiles(xmlbuild,subDirInfo);
        xmlbuild.endTag();
      }

      //parse each file
      FileInfo[] fileInfos = thisDir.GetFiles();
      string tempName;
      foreach(FileInfo fInfo in fileInfos)
      {
	//display something
        if(!String.IsNullOrEmpty(BASS_Interfaces.bassStaticCommon.bassRoot))
	{
          // Strips the root path and one separator for display: with bassRoot /data and file
          // /data/fish/a.fsh, the message reads Parsing: fish/a.fsh.
          tempName = fInfo.FullName.Substring(BASS_Interfaces.bassStaticCommon.bassRoot.Length+1);
          if(BASS_Interfaces.bassStaticCommon.commonfeedBack != null)
	    BASS_Interfaces.bassStaticCommon.commonfeedBack.sendParsingFeedback("Parsing: "+tempName);
	}

        if(extensions.ContainsKey(fInfo.Extension))
	{
          XmlBuilder fileXml  = new XmlBuilder();
          if(FileParser.parse(fileXml,fInfo.FullName))
          {
	    String xmlStr        = fileXml.getXml();
            String transformStr = Stage1ToStage2Transform.doTransform(xmlStr);

            // Drops the text up to and including the first "?>", which ends an XML declaration, so
            // that declaration is not embedded inside the enclosing document.
            int startPos = transformStr.IndexOf("?>")+2;
	    String finalStr = transformStr.Substring(startPos);
	    xmlbuild.appendToValue(finalStr);
	  }
	}
      }
      if(BASS_Interfaces.bassStaticCommon.commonfeedBack != null)
        BASS_Interfaces.bassStaticCommon.commonfeedBack.sendParsingFeedback(String.Empty);
    }//private function end

    /// <summary>
    /// Returns String.Empty when the extension is not listed or the file cannot be read. Otherwise
    /// it returns the same transformed fragment that parseSubDirectoryAndFiles appends.
    /// </summary>
    public static string parseSingleFile(FileInfo fileInfo)
    {
      string xmlFinalStr = String.Empty;
      XmlBuilder xmlbuild  = new XmlBuilder();
      if (extensions==null)
	BASSDirectory.makeDictionaries();
      if(extensions.ContainsKey(fileInfo.Extension))
	if(FileParser.parse(xmlbuild,fileInfo.FullName))
        {
	  String xmlStr        = xmlbuild.getXml();
	  String transformStr = Stage1ToStage2Transform.doTransform(xmlStr);
	  int startPos = transformStr.IndexOf("?>")+2;
	  xmlFinalStr = transformStr.Substring(startPos);
	}
      return xmlFinalStr;
    }//end parseSingleFile


    //state variables used by the static methods
    static DirectoryInfo directoryInfo = null;
    static StringDictionary extensions = null;
    static StringDictionary bassDirNames = null;
  }
}
