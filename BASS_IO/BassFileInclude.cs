/*
 * Holds a '#' include line, optionally with the file name on a second line. addLine lowercases
 * each line and replaces '&' with spaces. parse takes the name between the first pair of single
 * quotes, either from a lone line or from the second line, with the first line then giving only
 * the comment.
 */
using System;

namespace BASS_IO
{
  /// <summary>
  /// Summary description for BassFileInclude.
  /// </summary>
  public class BassFileInclude : BassFileComponent
  {
    public BassFileInclude()
    {
      this.commandName = "include";
      this.type = BassFileComponent.compType.include;
    }

    public override void addLine(string nextLine)
    {
      base.addLine(nextLine.Replace('&',' ').ToLower());
    }

    public override void parse()
    {
      parameters = new System.Collections.ArrayList();
      char[] EOLC = {'!'};

      if(lines.Count == 1)
      {
        string[] chunks = ((string)lines[0]).Split(EOLC,2);
        parameters.Add(extractIncFile(chunks[0]));
	if(chunks.Length > 1 && chunks[1].Length>0)
	  commandComment = chunks[1];
      }
      else if(lines.Count == 2)
      {
	string[] testChunks = ((string)lines[0]).Split(EOLC,2);
	if(testChunks.Length > 1 && testChunks[1].Length>0)
	  commandComment = testChunks[1];
        parameters.Add(extractIncFile((string)lines[1]));
      }
      parsed = true;
    }

    public static string extractIncFile(string line)
    {
      int firstQuote = line.IndexOf("'");
      int secondQuote= line.IndexOf("'",firstQuote+1);
      // For "#include 'a.dat'" the quotes sit at 9 and 15, so this is Substring(10,5), giving
      // a.dat.
      return line.Substring(firstQuote+1,secondQuote-firstQuote-1);
    }
  }//end BassFileInclude
}
