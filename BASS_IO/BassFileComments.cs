/*
 * Keeps a block of '!' comment lines. parse stores the text after each line's first '!' in
 * parameterComments and leaves parameters null.
 */
using System;
using System.Collections;

namespace BASS_IO
{
  /// <summary>
  /// Summary description for BassFileComments.
  /// </summary>
  public class BassFileComments : BassFileComponent
  {
    public BassFileComments()
    {
      this.type = BassFileComponent.compType.comments;
    }

    public override void parse()
    {
      parameterComments = new ArrayList();
      foreach(string nextLine in lines)
      {
        string comm = nextLine.Substring(nextLine.IndexOf("!")+1);
        parameterComments.Add(comm);
      }
      parsed = true;
    }
  }
}
