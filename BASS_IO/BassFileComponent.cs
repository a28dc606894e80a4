/*
 * Base for every kind of parsed block. Lines are gathered with addLine, and each getter calls the
 * subclass parse once on first use, so all lines must be added before any getter runs. order
 * records the block's position in its file.
 */
using System;
using System.Collections;

namespace BASS_IO
{
  /// <summary>
  /// Summary description for BassFileComponent.
  /// </summary>
  public abstract class BassFileComponent
  {
    public enum compType {comments,include,command,columnDef,data}
    /// <summary>
    /// Lines are split on this with a limit of 2, so only the first '!' separates text from
    /// comment; any later '!' stays in the comment.
    /// </summary>
    protected readonly char[] EOLComment = {'!'};
    private int order;

    protected compType type;
    protected string commandName;
    protected string commandComment;
    protected ArrayList lines;
    protected ArrayList parameters;
    protected ArrayList parameterComments;
    /// <summary>
    /// Set to true by each parse; lines added after that are never parsed.
    /// </summary>
    protected bool parsed;

    public BassFileComponent()
    {
      this.lines = new ArrayList();
      this.commandName = this.commandComment = String.Empty;
      this.parsed = false;
    }

    public void setOrder(int ord) {this.order = ord;}

    public int getOrder() {return this.order;}

    public compType getComponentType() {return this.type;}

    public virtual string getCommand()
    {
      if(this.parsed == false)
	this.parse();
      return commandName;
    }

    public virtual string getCommandComment()
    {
      if(this.parsed == false)
	this.parse();
      return commandComment;
    }

    public virtual void addLine(string nextLine) {lines.Add(nextLine);}

    public virtual ArrayList getParameters()
    {
      if(this.parsed == false)
	this.parse();
      return parameters;
    }

    public virtual ArrayList getParameterComments()
    {
      if(this.parsed == false)
	this.parse();
      return parameterComments;
    }

    public abstract void parse();
  }//end BassFileComponent
}
