/*
 * Holds one data column definition line: the text after the first '/' up to any '!' becomes the
 * single parameter, and any text after the '!' becomes the command comment.
 */
using System;
using System.Collections;

namespace BASS_IO
{
  /// <summary>
  /// Summary description for BassDatFileColumn.
  /// </summary>
  public class BassDatFileColumn : BassFileComponent
  {
    public BassDatFileColumn()
    {
      this.type        = BassFileComponent.compType.columnDef;
      this.commandName = "columnDef";
    }

    public override void parse()
    {
      parameters = new ArrayList();
      string columnDef = ((string)lines[0]).Substring(((string)lines[0]).IndexOf("/")+1);
      string[] chunks = columnDef.Split(EOLComment,2);
      parameters.Add(chunks[0]);
      if(chunks.Length > 1 && chunks[1].Length > 0)
	commandComment = chunks[1];
      parsed = true;
    }
  }
}
