/*
 * Reads one model file and writes it as a file element into the given builder. parse first groups
 * lines into components in a single pass, using flags for comment runs, '&' continuations and open
 * data blocks. It then walks the components in file order and emits one element per kind, passing
 * command parameters through isComplex and parseComplexParam. Those helpers split a parameter into
 * a label, units, a bracketed qualifier and a right side that is classed as numeric, file include,
 * array or formula. Most malformed input is written as parseErr elements rather than ending the
 * file.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using BASS_Interfaces;

namespace BASS_IO
{
  /// <summary>
  /// Summary description for FileParser.
  ///
  /// </summary>
  public class FileParser
  {
    public FileParser()
    {
    }

    /// <summary>
    /// Returns false only when reading throws IOException, and in that case nothing has been
    /// written to the builder yet.
    /// </summary>
    public static bool parse(XmlBuilder xmlbuild, string filePath)
    {
      ArrayList rawFileContents    = new ArrayList();
      ArrayList fileComponents     = new ArrayList();

      string lineContinue = string.Empty;
      //read in file
      string curLine;
      try
      {
        using(StreamReader file = new StreamReader(filePath))
        {
          while((curLine = file.ReadLine()) != null)
            rawFileContents.Add(curLine);
        }
      }
      catch(IOException)
      {return false;}

      xmlbuild.beginTag("file");
      string fileType = System.IO.Path.GetExtension(filePath).ToLower();
      // hsi and wat files are labelled dat; every other type uses the lowercased extension without
      // its dot, so model.FSH gives fsh.
      if(fileType.EndsWith("hsi") || fileType.EndsWith("wat"))
        xmlbuild.addAttribute("type","dat");
      else
	xmlbuild.addAttribute("type",fileType.TrimStart('.'));
      string baseFileName = System.IO.Path.GetFileName(filePath).ToLower();
      xmlbuild.addAttribute("name",baseFileName);

      // Counts every component created, starting at 1, so the order attribute gives each block's
      // position in the file.
      int order = 1;
      bool readingComments = false;
      bool expectingContinuation = false;
      bool doingData = false;
      BassFileComponent fileComponent = null;
      foreach(string line in rawFileContents)
      {
	// A blank line ends any comment run, pending continuation or data block. A data row that
	// follows a blank line is therefore reported as parseErr.
	if(line.TrimEnd(null).Equals(string.Empty))
	{//skip blank lines
          readingComments = false;
          expectingContinuation = false;
          doingData = false;
	  continue;
	}
	else if(line.TrimStart(null).StartsWith("!"))
	{//we are looking at a comment
	  // Comment lines inside a '&' continuation are collected in lineContinue and later attached
	  // to the next continued line, rather than forming a comment block.
	  if(expectingContinuation)
	  { //some commands can have comments in the middle and still continue
	    lineContinue += line;
	  }
	  else if(readingComments)
	  {
            fileComponent.addLine(line);
	  }
	  else
	  {//add to the file components
	    if(fileComponent != null)
	      fileComponents.Add(fileComponent);
	    fileComponent  = BassFileComponentFactory.createBassFileComponent(line,order++);
	    readingComments = true;
	  }
	  continue;//go to nextLine
	}

	//not a comment, check for include or executable command
        if(line.TrimStart(null).StartsWith("/")
	   || line.TrimStart(null).StartsWith("#"))
	{
	  if(fileComponent != null)
	    fileComponents.Add(fileComponent);
          fileComponent = BassFileComponentFactory.createBassFileComponent(line,order++);
	  readingComments = false;
	  // doingData stays true for the plain rows that follow, until a blank line or another '/' or
	  // '#' line.
	  doingData       = (fileComponent.getComponentType() == BassFileComponent.compType.data);
	}
	//not a comment or new exec or include, check for multi-line commands
	else if(expectingContinuation || doingData)
	{
	  // A row after a comment inside the data goes on to the data block, which the comment put in
	  // the list; the comment follows the block.
	  BassFileComponent target = (doingData && readingComments) ? (BassFileComponent)fileComponents[fileComponents.Count-1] : fileComponent;
	  // Comment lines collected during a continuation are appended after this line's text, so the
	  // component's parse splits them off at the first '!' as this line's comment.
	  if(!lineContinue.Equals(string.Empty))
	  {
	    target.addLine(line+lineContinue);
	    lineContinue = string.Empty;
	  }
	  else
	    target.addLine(line);
	}
	else //unparsed?
	{
	  //add it as an error component
	  xmlbuild.beginTag("parseErr");
	  xmlbuild.setValue(line);
	  xmlbuild.endTag();
	}

	//see if we are continuing to the next line
	expectingContinuation = (line.IndexOf("&") != -1);
      }//done with each line from the file

      //do not forget the last file component
      if(fileComponent != null)
        fileComponents.Add(fileComponent);

      // Each case opens exactly one element. The shared code after the switch adds the comment and
      // order attributes and closes that element.
      foreach(BassFileComponent comp in fileComponents)
      {
	switch(comp.getComponentType())
	{
	  case BassFileComponent.compType.comments:
            xmlbuild.beginTag("commentBlock");
	    int lineNum = 1;
	    foreach(string line in comp.getParameterComments())
	    {
              xmlbuild.beginTag("commentline");
	      xmlbuild.addAttribute("num",lineNum++.ToString());
	      xmlbuild.setValue(line);
	      xmlbuild.endTag();
	    }
	    break;
          case BassFileComponent.compType.include:
            xmlbuild.beginTag("include");
            // Only the first parameter is used, since BassFileInclude stores at most one.
            xmlbuild.setValue((string)comp.getParameters()[0]);
	    break;
	  case BassFileComponent.compType.command:
	    xmlbuild.beginTag(comp.getCommand());
            int pcIndx = 0;
	    try
	    {
	      foreach(string param in comp.getParameters())
	      {
		// pcIndx assumes exactly one comment per parameter; if the counts differ, the
		// ArgumentOutOfRangeException is written as a parseErr before the param is opened.
		string comment = (string)comp.getParameterComments()[pcIndx++];
                xmlbuild.beginTag("param");
		// Parameters of header and chemical are written verbatim even when they contain '=', '<',
		// '[' or '('.
		if(isComplex(comp.getCommand(),param))
		{
		  // On failure, parseComplexParam may already have written attributes or children, and the
		  // parseErr is added inside the same param element.
		  if(!parseComplexParam(comp,xmlbuild,param))
		  {
                    xmlbuild.beginTag("parseErr");
		    xmlbuild.setValue(param);
		    xmlbuild.endTag();
		  }
		}
		else
		  xmlbuild.setValue(param);
		if(!comment.Equals(string.Empty))
                  xmlbuild.addAttribute("comment",comment);
		xmlbuild.endTag();
	      }
	    }
	    catch(NullReferenceException nre)
	    {
	      xmlbuild.beginTag("parseErr");
	      xmlbuild.setValue("Parse error parsing command in file "+baseFileName);
	      xmlbuild.endTag();
	    }
	    catch(ArgumentOutOfRangeException aore)
	    {
	      xmlbuild.beginTag("parseErr");
	      xmlbuild.setValue("Parse error parsing command in file "+baseFileName);
	      xmlbuild.endTag();
	    }
	    break;
	  case BassFileComponent.compType.columnDef:
	    xmlbuild.beginTag("dataColumnDef");
	    try
	    {
              // '3 temp [c] (trout)' gives num 3, name 'temp ' (text before '[' with its trailing
              // space), units c, and species trout. Species is read only when '(' comes after ']'.
              // With no whitespace after the number, parts[1] does not exist and the
              // IndexOutOfRange handler runs.
              string[] parts = ((string)comp.getParameters()[0]).Split(null,2);
	      xmlbuild.addAttribute("num",parts[0].Trim());
	      string name = parts[1];
	      xmlbuild.addAttribute("name",name.Substring(0,name.IndexOf("[")));
	      xmlbuild.addAttribute("units",name.Substring(name.IndexOf("[")+1,name.IndexOf("]")-name.IndexOf("[")-1));
  	      if(name.IndexOf("(") > name.IndexOf("]"))
  	        xmlbuild.addAttribute("species",name.Substring(name.IndexOf("(")+1,name.IndexOf(")")-name.IndexOf("(")-1));
	    }
	    catch(NullReferenceException nre)
	    {
	      xmlbuild.beginTag("parseErr");
	      xmlbuild.setValue("Parse error parsing column definition in file "+baseFileName);
	      xmlbuild.endTag();
	    }
	    catch(ArgumentOutOfRangeException aore)
	    {
	      xmlbuild.beginTag("parseErr");
	      xmlbuild.setValue("Parse error parsing column definition in file "+baseFileName);
	      xmlbuild.endTag();
	    }
	    catch(IndexOutOfRangeException ioore)
	    {
	      xmlbuild.beginTag("parseErr");
	      xmlbuild.setValue("Parse error parsing column definition in file "+baseFileName);
	      xmlbuild.endTag();
	    }
	    break;
	  case BassFileComponent.compType.data:
	    xmlbuild.beginTag("dataBlock");
            int dcIndx = 0;
	    try
	    {
	      foreach(string param in comp.getParameters())
	      {
		string comment = (string)comp.getParameterComments()[dcIndx++];
                xmlbuild.beginTag("dataRow");
		// dcIndx is incremented before this line runs, so rows are numbered from 1.
		xmlbuild.addAttribute("num",dcIndx.ToString());
                // Split(null) splits on every whitespace character, so runs of spaces yield empty
                // strings. These are skipped to keep cell numbers consecutive: 'a  b' gives cells
                // 1 and 2.
                string[] vals = param.Split(null);
                int cellNum = 1;
		foreach (string val in vals)
		{
		  if (val.Equals(string.Empty))
		    continue;
                  xmlbuild.beginTag("rowCell");
		  xmlbuild.addAttribute("num",(cellNum++).ToString());
		  xmlbuild.setValue(val.Trim());
		  xmlbuild.endTag();
		}
		if(!comment.Equals(string.Empty))
                  xmlbuild.addAttribute("comment",comment);
		xmlbuild.endTag();
	      }
	    }
	    catch(NullReferenceException nre)
	    {
	      xmlbuild.beginTag("parseErr");
	      xmlbuild.setValue("Parse error parsing data in file "+baseFileName);
	      xmlbuild.endTag();
	    }
	    catch(ArgumentOutOfRangeException aore)
	    {
	      xmlbuild.beginTag("parseErr");
	      xmlbuild.setValue("Parse error parsing data in file "+baseFileName);
	      xmlbuild.endTag();
	    }
	    break;
	  // Reached only for a compType value outside the five handled above; the shared endTag below
	  // closes this parseErr.
	  default:
	    xmlbuild.beginTag("parseErr");
	    xmlbuild.setValue("unknown command");
	    break;
	}//end switch
	// Comment-block and data components never set commandComment, so only commands, includes and
	// column definitions can carry this attribute.
	string cmdComment = comp.getCommandComment();
	if(!cmdComment.Equals(string.Empty))
          xmlbuild.addAttribute("comment",cmdComment);
        xmlbuild.addAttribute("order",comp.getOrder().ToString());
	xmlbuild.endTag();
      }
      xmlbuild.endTag();
      return true;
    }//end public parse method



    /******************************************
     * static helper methods for file parsing *
     ******************************************/

  /// <summary>
  /// Returns true if test command is not a standard
  /// a known command with generally not complex parameters
  /// and test param has complex parameter def characters
  /// </summary>
  /// <param name="compCmd">The command</param>
  /// <param name="testP">The parameter to test</param>
  /// <returns></returns>
    protected static bool isComplex(string compCmd, string testP)
    {
      // A parameter is complex when it contains any of '=', '<', '[' or '(' and the command is
      // neither header nor chemical. So 'k = 2' under any other command is complex, and a plain
      // '2' is not.
      return((!compCmd.Equals("header")) && (!compCmd.Equals("chemical")) &&
             ((testP.IndexOfAny(complexDef) != -1)));
    }


    /// <summary>
    /// Returns the index of the first '=' not nested in [], {} or (), or -1 if every '=' is nested.
    /// Nested '=' are masked with '?' in a copy, so positions match the input: 'a(x=1)=2' gives 6.
    /// All three bracket kinds share one depth counter.
    /// </summary>
    private static int replaceEnclosedEquals(string inStr)
    {
      string matchOpen = new String(new char[] {'[','{','('});
      string matchClose = "]})";
      int count = 0;
      int i = 0;
      StringBuilder sb = new StringBuilder(inStr);
      for(;i<inStr.Length;i++)
      {
	if (matchOpen.IndexOf(inStr[i]) != -1)
	  count++;
        else if (matchClose.IndexOf(inStr[i]) != -1)
	  count--;
	else if(inStr[i].Equals('=') && count > 0)
	  sb[i] = '?';
      }
      return sb.ToString().IndexOf("=");
    }


  /// <summary>
  /// parseComplexParameter
  /// <comment>It might be a simple scalar as well</comment>
  /// </summary>
  /// <param name="comp">the current BassFileComponent</param>
  /// <param name="builder">for writing the xml</param>
  /// <param name="complexP">the parameter to parse</param>
  /// <returns></returns>
    protected static bool parseComplexParam(BassFileComponent comp, XmlBuilder builder, string complexP)
    {
      // Splits at the top-level '=' into leftside and rightside. It then peels off, in turn, a log
      // or ln wrapper, a parenthesised qualifier and the [units], writing each as an attribute or
      // child; what remains becomes paramLabel. Returns false, keeping whatever was already
      // written, when a Substring fails or the qualifier is rejected.
      string rightside = "";
      string leftside = "";
      try
      {
      //first split by equals '=' sign
      if(complexP.IndexOf("=") != -1)
      {
	// A parameter whose only '=' signs are nested in brackets gives -1 and is rejected as a whole.
	int equalsIndx = replaceEnclosedEquals(complexP);
        if(equalsIndx != -1)
	{
          rightside = complexP.Substring(equalsIndx+1);
          leftside  = complexP.Substring(0,equalsIndx);
	}
	else
	  return false;
      }
      else
        leftside = complexP;

      // For 'log(k[1/d])' this adds log='log' and keeps 'k[1/d]', the text between the first '('
      // and the last ')'.
      if(leftside.StartsWith("log") || leftside.StartsWith("ln"))
      {
	int tempPos = leftside.IndexOf("(");
        builder.addAttribute("log",leftside.Substring(0,tempPos));
	leftside = leftside.Substring(tempPos+1);
	tempPos  = leftside.LastIndexOf(")");
	leftside = leftside.Substring(0,tempPos);
      }

      //strip out the parens that are not enclosing units in a paramLabel
      //these go in an awl tag
      if(leftside.IndexOf("(") != -1)
      {
	int openParen  = leftside.IndexOf("(");
	int closeParen = leftside.IndexOf(")");
        int openUnit   = leftside.IndexOf("[");
        // Parens lying inside the first [...] belong to the units and are left for the units step.
        // In 'w [g(dry)]' they stay; in 'w (trout) [g]' they go to parseLeftParens and are cut out
        // of the label.
        bool parenIsUnit = (openUnit != -1 && openUnit < openParen && leftside.IndexOf("]") > closeParen);
        if(!parenIsUnit)
	{
	  string betweenParens = leftside.Substring(openParen+1,closeParen-openParen-1);
	  if(!parseLeftParens(comp,builder,betweenParens))
	    return false;
	  leftside = leftside.Substring(0,openParen)+leftside.Substring(closeParen+1);
	}
      }

      //strip out units
      if(leftside.IndexOf("[") != -1)
      {
        int leftB  = leftside.IndexOf("[");//pull out the units
        int rightB = leftside.IndexOf("]");
        string selectUnits = leftside.Substring(leftB+1,rightB-leftB-1);
	// An inner '[' before the first ']' means nested units, so the span is widened to the last
	// ']': 'x [a[b]]' gives units 'a[b]'.
	if(selectUnits.IndexOf("[") != -1)
	{
          rightB = leftside.LastIndexOf("]");
          selectUnits = leftside.Substring(leftB+1,rightB-leftB-1);
        }
	builder.addAttribute("units",selectUnits);
        leftside = leftside.Substring(0,leftB)+leftside.Substring(rightB+1);
      }
      }
      catch(ArgumentOutOfRangeException aore)
      {return false;}
      catch(NullReferenceException nre)
      {return false;}

      builder.beginTag("paramLabel");
      builder.setValue(leftside.Trim());
      builder.endTag();
      // rightside is classed in order: numeric if Double.Parse succeeds, else a file include if it
      // contains 'file', else an array if it has '{', else a formula kept as written.
      if(rightside.Length > 0)
      {
	builder.beginTag("rightside");
	bool isNumber = false;
        try
        {
          // The parsed value is written back with ToString, so under a culture using '.' decimals
          // ' 1.50' becomes 1.5.
          double testVal = Double.Parse(rightside.Trim());
          isNumber = true;
          builder.beginTag("numeric");
	  builder.setValue(testVal.ToString());
	  builder.endTag();
        }
        catch(FormatException fe)
        {
	  isNumber = false;
	}

	if(!isNumber)
	  if(rightside.IndexOf("file") != -1)
	  {
	    builder.beginTag("include");
            try
            {
  	      // Takes the text between the first '(' and the first ')': 'file(a.dat)' gives a.dat.
  	      int startP = rightside.IndexOf("(")+1;
  	      builder.setValue(rightside.Substring(startP,rightside.IndexOf(")")-startP));
            }
	    catch(ArgumentOutOfRangeException aore)
	    {
              // Both include and rightside are closed before returning false, so the caller's
              // parseErr lands inside param.
              builder.endTag();
              builder.endTag();
	      return false;
	    }
	    builder.endTag();
	  }
	  else if(rightside.IndexOf("{") != -1)
	  {
	    try
            {
              string arrayStr=rightside.Substring(rightside.IndexOf("{")+1,
                                           rightside.IndexOf("}")-rightside.IndexOf("{")-1);
	      // '{1, 2,3}' yields the items 1, 2 and 3 with spaces removed, and '{}' yields one empty
	      // item.
	      string[] items = arrayStr.Split(',');
              foreach(string nextItem in items)
	      {
                builder.beginTag("arrayItem");
	        builder.setValue(nextItem.Replace(" ",""));
	        builder.endTag();
              }
            }
	    catch(ArgumentOutOfRangeException aore)
	    {
	      builder.endTag();//arrayItem
	      return false;
	    }
	  }
	  else
	  {
            builder.beginTag("formula");
	    builder.setValue(rightside);
	    builder.endTag();
	  }
	builder.endTag();
      }
      return true;
    }//parseComplexParam


  /// <summary>
  /// Handles any stuff inside of parens, specific for each
  /// command declared type
  /// </summary>
  /// <param name="comp">the current BassFileComponenet</param>
  /// <param name="builder">for writing the xml</param>
  /// <param name="insideParens">the stuff inside the parens</param>
    protected static bool parseLeftParens(BassFileComponent comp, XmlBuilder builder, string insideParens)
    {
      char[] comma={','};
      // The table is built on the first call and maps lowercased command names to case numbers.
      // Any other command, including null, falls to the default case, which expects a numeric q10.
      if(commandTable==null){
      Hashtable hashcommand = new Hashtable(22,0.5f);
      hashcommand.Add("lethality",0);
      hashcommand.Add("nonfish_bcf",1);
      hashcommand.Add("nonfish_qsar",2);
      hashcommand.Add("summary_plots",3);
      hashcommand.Add("annual_plots",4);
      hashcommand.Add("metabolism",5);
      hashcommand.Add("habitat_parameters",6);
      hashcommand.Add("feeding_options",7);
      hashcommand.Add("ecological_parameters",8);
      hashcommand.Add("fishery_parameters",9);
      commandTable=hashcommand;}
      try
      {
      string command = comp.getCommand();
      object cmdIndex = (command == null) ? null : commandTable[command];
      switch(cmdIndex == null ? -1 : (int)cmdIndex)
      {
	case 0:case 1:case 2://plants, and 2 kinds of fish
	  builder.beginTag("species");
	  builder.setValue(insideParens);
	  builder.endTag();
          break;
	case 3:case 4://weather
          builder.beginTag("awl");
	  builder.setValue(insideParens);
	  builder.endTag();
	  break;
	case 5://chemical
	  // 'x,y' gives species x and daughter y; any text after a second comma is ignored.
	  string[] chemVal=insideParens.Split(comma);
	  builder.beginTag("species");
	  builder.setValue(chemVal[0]);
	  builder.endTag();
	  if(chemVal.Length>1 && chemVal[1]!=string.Empty)
	  {
	    builder.beginTag("daughter");
	    builder.setValue(chemVal[1]);
	    builder.endTag();
	  }
	  break;
	case 6://Habitat_parameters
	case 7://Feeding_Options
          if(!parseClass(builder,insideParens))
	    return false;
	  break;
	case 8://Ecological Parameters
	  // '1<w[g]<10,spring' gives a class range through parseClass plus a time element holding
	  // spring.
	  string[] ecoVal=insideParens.Split(comma);
	  if(!parseClass(builder,ecoVal[0]))
	    return false;
	  if(ecoVal.Length>1 && ecoVal[1]!=string.Empty)
	  {
	    builder.beginTag("time");
	    builder.setValue(ecoVal[1]);
	    builder.endTag();
	  }
	  break;
	case 9://Fishery Parameters
	  // Text with '<' is a class range, as for ecological parameters, and text with '=' is a
	  // stocking list. Anything else is written as parseErr and rejected.
	  if(insideParens.IndexOf("<") != -1)
	  {
	    string [] stockInChem=insideParens.Split(comma);
	    if(!parseClass(builder,stockInChem[0]))
	      return false;
	    if(stockInChem.Length>1 && stockInChem[1]!=string.Empty)
	    {
	      builder.beginTag("time");
	      builder.setValue(stockInChem[1]);
	      builder.endTag();
	    }
	  }
	  else if(insideParens.IndexOf("=") != -1)
	  {
	    string [] stockInFishery=insideParens.Split(comma);
	    if(!parseStocking(builder,stockInFishery))
	      return false;
	  }
	  else
	  {
	    builder.beginTag("parseErr");
	    builder.setValue(insideParens);
	    builder.endTag();
	    return false;
	  }
	  break;

	//all the sub-models
	default:
	  double q10;
	  try
	  {
	    // For sub-model commands the parenthesised text must be a number, stored as the q10
	    // attribute, so (2.0) gives q10 2.
	    q10 = Double.Parse(insideParens);
	    builder.addAttribute("q10",q10.ToString());
	  }
	  catch(FormatException fe)
	  {
	    builder.beginTag("parseErr");
	    builder.setValue(insideParens);
	    builder.endTag();
	    return false;
	  }
	  break;
        }//end switch
      }//end try
      catch(NullReferenceException nre)
      {
	return false;
      }
      return true;
    }//end parseLeftparens(general)

    /// <summary>
    /// Handles parens that have a range in them.
    /// </summary>
    /// <param name="builder"></param>
    /// <param name="insideParens"></param>
    /// <returns></returns>
    protected static bool parseClass(XmlBuilder builder, string insideParens)
    {
      // Spaces are removed and the text must split into exactly three parts on '<'. So '0 < l[cm]
      // < 20' gives classMin 0, classType l (the first character of the middle part), classUnits
      // cm and classMax 20.
      string[] bits = insideParens.Replace(" ","").Split('<');
      if(bits.Length != 3)
      {
	System.Console.WriteLine("problem parsing "+insideParens);
	return false;
      }

      try
      {
        builder.beginTag("classMin");
        builder.setValue(bits[0]);
        builder.endTag();
        builder.beginTag("classType");
        builder.setValue(bits[1].Substring(0,1));
        builder.endTag();
        builder.beginTag("classUnits");
        builder.setValue(bits[1].Substring(bits[1].IndexOf("[")+1,
                                     bits[1].IndexOf("]")-bits[1].IndexOf("[")-1));
        builder.endTag();
        builder.beginTag("classMax");
        builder.setValue(bits[2]);
        builder.endTag();
      }
      catch(ArgumentOutOfRangeException aore)
      {
	// The only throwing calls are the Substrings on the middle part, made while classType or
	// classUnits is open, so one endTag closes that element.
	builder.endTag();
	return false;
      }
      catch(NullReferenceException nre)
      {
	builder.endTag();
	return false;
      }
      return true;
    }


    /// <summary>
    /// parse a string for stocking and fris
    /// </summary>
    /// <param name="parts"></param>
    /// <returns></returns>
    protected static bool parseStocking(XmlBuilder builder, string[] parts)
    {
      // Each comma-separated phrase must be 'head=value', with a head starting age, size, season
      // or frequency; an unknown head returns false at once. 'age[yr]=2, size[g]=5' gives
      // stockingAge with units yr and value 2, then stockingWt with units g and value 5.
      foreach (string phrase in parts)
      {
        try {
	string [] stocking=phrase.Split('=');
	string head=stocking[0].Trim();
	if(head.StartsWith("age"))
	{
	  builder.beginTag("stockingAge");
          builder.addAttribute("units",head.Substring(head.IndexOf("[")+1,head.IndexOf("]")-head.IndexOf("[")-1));
          builder.setValue(stocking[1]);
	  builder.endTag();
	}
	else if(head.StartsWith("size"))
	{
	  builder.beginTag("stockingWt");
          builder.addAttribute("units",head.Substring(head.IndexOf("[")+1,head.IndexOf("]")-head.IndexOf("[")-1));
          builder.setValue(stocking[1]);
	  builder.endTag();
	}
	else if(head.StartsWith("season"))
	{
	  builder.beginTag("stockingSeason");
          builder.setValue(stocking[1]);
	  builder.endTag();
	}
	else if(head.StartsWith("frequency"))
	{
	  builder.beginTag("fisherySchedule");
	  builder.setValue(stocking[1]);
	  builder.endTag();
	}
	else
	  return false;
      }
      catch(ArgumentOutOfRangeException aore)
      {
	// Every throwing step here follows the beginTag for the current phrase, so one endTag closes
	// it.
	builder.endTag();
	return false;
      }
      catch(NullReferenceException nre)
      {
	builder.endTag();
	return false;
      }
      catch(IndexOutOfRangeException ioore)
      {
	builder.endTag();
	return false;
      }
      }
      return true;
    }

    public static string encodeLn(string ln)
    {
      // '&' is escaped first so the entities added for '<', '>' and '"' are not escaped again:
      // 'a<b&c' becomes 'a&lt;b&amp;c'.
      return ln.Replace("&","&amp;").Replace("<","&lt;").Replace(">","&gt;").Replace("\"","&quot;");
    }

    /// <summary>
    /// The presence of any of these characters makes isComplex send a parameter through
    /// parseComplexParam.
    /// </summary>
    private static char[] complexDef={'=','<','[','('};
    private static Hashtable commandTable;
  }//end FileParser
}
