/*
 * Parses a '/' command and its continuation lines into a name, a list of ';'-separated parameters
 * and one comment per parameter. addLine lowercases each line and turns '&' into spaces before
 * storing it, so parsing sees neither case nor continuation marks. parse reads the name and any
 * inline parameters from the first line, then handles the remaining lines.
 */
using System;
using System.Collections;

namespace BASS_IO
{

  /// <summary>
  /// Summary description for BassFileCommand.
  /// </summary>
  public class BassFileCommand : BassFileComponent
  {
    public BassFileCommand()
    {
      this.type = BassFileComponent.compType.command;
    }

    public override void addLine(string nextLine)
    {
      base.addLine(nextLine.Replace('&',' ').ToLower());
    }

    public override void parse()
    {
      parameters        = new ArrayList();
      parameterComments = new ArrayList();
        parseFirst((string)lines[0]);

      lines.RemoveAt(0);
      String retrieveDAFile = String.Empty;
      foreach(String l in lines)
        retrieveDAFile+=l;
      String[] oneLine = retrieveDAFile.Split(';');

      // If the joined continuation lines split into fewer ';' pieces than there are lines, some
      // parameter spans a line break. In that case only a console message is written, and those
      // lines add no parameters.
      if(oneLine.Length < lines.Count)
      {
        System.Console.WriteLine("single parameter on multiple lines");
      }
      else
      {
        foreach(string nextLine in lines)
	  parseContinuation(nextLine);
      }
      parsed = true;
    }//parse


    /// <summary>
    /// Each non-empty trimmed piece before the '!' becomes a parameter, and all pieces from the
    /// same line share that line's trailing comment.
    /// </summary>
    protected virtual void parseContinuation(string line)
    {
      string[] chunks  = line.Split(EOLComment,2);
      string[] paramAndComment;
      string p, c;
      //split on ';' causes single params to span multiple lines!!
      paramAndComment = chunks[0].Split(';');
      c = String.Empty;
      if(chunks.Length > 1 && chunks[1].Length > 0)
	c = chunks[1];
      foreach(string param in paramAndComment)
      {
	p = param.Trim();
	if(p.Length > 0)
        {
          parameters.Add(p);
          parameterComments.Add(c);//correspond 1-1
	}
      }
    }//end parseContinuation

    protected virtual void parseFirst(string cmdLine)
    {
      string firstLine = cmdLine.Substring(cmdLine.IndexOf("/")+1);
      string[] chunks  = firstLine.Split(EOLComment,2);
      // Split(null,2) splits once on whitespace, so 'run a; b' gives the name 'run' and the
      // parameters 'a' and 'b'.
      string[] parts   = chunks[0].Trim().Split(null,2);//whitespace
      commandName      = parts[0];
      if(parts.Length > 1)
	if(parts[1].IndexOf(";") != -1)//across multiple lines
	{
	  string[] paramAndComment = parts[1].Split(';');
	  string p;
	  foreach(string param in paramAndComment)
	  {
	    p = param.Trim();
	    if(p.Length > 0)
            {
              parameters.Add(p);
              parameterComments.Add(String.Empty);//correspond 1-1
	    }
          }
        }//end across lines
        else
	{
	  parameters.Add(parts[1].Trim());
          parameterComments.Add(String.Empty);
	}
      if(chunks.Length > 1 && chunks[1].Length > 0)
	commandComment = chunks[1];
    }//end parseFirst
  }//end BassFileCommand
}
