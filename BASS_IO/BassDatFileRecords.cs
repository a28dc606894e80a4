/*
 * Collects the rows of a data block. parse drops the start_data line, then stores each row's
 * values together with a comment, kept at matching positions.
 */
using System;
using System.Collections;

namespace BASS_IO
{
  /// <summary>
  /// Summary description for BassDatFileRecords.
  /// </summary>
  public class BassDatFileRecords : BassFileComponent
  {
    public BassDatFileRecords()
    {
      this.type        = BassFileComponent.compType.data;
      this.commandName = "start_data";
    }

    public override void parse()
    {
      parameters = new ArrayList();
      parameterComments = new ArrayList();
      lines.RemoveAt(0);
      foreach(string nextChunk in lines)
      {
        string[] chunks     = nextChunk.Split(EOLComment,2);
        string values = chunks[0];
        if(values.IndexOf("&") != -1)
	{ //last column must be expanded
	  // A row containing '&' is not a row of its own: its values, without the '&', are joined onto
	  // the previous row, and its own comment is dropped.
	  parameters[parameters.Count-1] = ((string)parameters[parameters.Count-1])+" "+values.Replace("&","");
	}
        else
	{
	  parameters.Add(values);
  	  if(chunks.Length > 1 && chunks[1].Length > 0)
	    parameterComments.Add(chunks[1]);
          else parameterComments.Add("");
	}
      }
      parsed = true;
    }//end parse
  }//end BassDatFileRecords
}
