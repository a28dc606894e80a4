using System;

namespace BASS_IO
{
  /// <summary>
  /// A factory class for constructing BassFileComponents
  /// </summary>
  public class BassFileComponentFactory
  {
    private BassFileComponentFactory()
    {
    }

    /// <summary>
    /// Returns null for a line that starts with none of '!', '#' or '/'; the caller uses the result
    /// straight away.
    /// </summary>
    public static BassFileComponent createBassFileComponent(string firstLine, int fileOrder)
    {
      BassFileComponent newComp=null;
      string cleanLine = firstLine.TrimStart(null).ToLower();
      if(cleanLine.StartsWith("!"))
	newComp = new BassFileComments();
      else if(cleanLine.StartsWith("#"))
	newComp = new BassFileInclude();
      else if(cleanLine.StartsWith("/"))
        if(cleanLine.IndexOf("start_data") != -1)
	  newComp = new BassDatFileRecords();
	// A bare '/' is read as a column definition, which it fails as, so it becomes a parse error.
	else if(cleanLine.Replace("/","").Trim().Length == 0 || Char.IsDigit(cleanLine.Replace("/","").TrimStart(null),0))
	  newComp = new BassDatFileColumn();
	else
	  newComp = new BassFileCommand();
      else
        return null;//syntax error

      newComp.addLine(firstLine);
      newComp.setOrder(fileOrder);
      return newComp;
    }//end createBassFileComponent (factory)
  }//end BassFileComponentFactory
}
