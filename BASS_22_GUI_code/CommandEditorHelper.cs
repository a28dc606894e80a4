using System;
using System.Xml;
using BASS_FORM_LIBRARY;
using BASS_Interfaces;

namespace BASS_22_GUI_code
{
	/// <summary>
	/// Summary description for commandEditorHelper.
	/// </summary>
	public abstract class CommandEditorHelper : EditorWindowHelper, ICommandEditorHelper
	{
		private string commandComment;
		private bool saveFailed;
		public bool performAssociation;

		public CommandEditorHelper() : base()
		{
			// Starts empty so getCommandComment-free code never sees null.
			this.commandComment = String.Empty;
			// handle initial data
			this.getFilter().addProcedure (bassMessage.procedure.commandInserted);

			// handle save failed msgs
			this.getFilter().addProcedure(bassMessage.procedure.saveCommandFailed);

			// handle save completed msgs
			this.getFilter().addProcedure(bassMessage.procedure.bringWindowToFront);

			// handle the reply to an association request
			this.getFilter().addProcedure(bassMessage.procedure.commandAssociationResult);
		}

		public override void initializeEditor()
		{
			base.initializeEditor();
			// set window's caption
			dataPath xpath = this.getDataXPath();
			// Casts the window to _Command, so every command editor's form must implement it.
			if (xpath != null)
			{
				this.getWindow().Text = xpath.bassCommand;
				((_Command)this.getWindow()).setSourceText ("Source: " + xpath.bassCommand + " of " + xpath.fileName);
			}
		}

		protected virtual void saveCommand()
		{
			// Cleared before each save; a saveCommandFailed message arriving during the
			// send sets it again.
			this.saveFailed = false;
		}
		protected bassMessage getSaveMessage()
		{
			bassMessage msg = new bassMessage();
			msg.setProcedure (bassMessage.procedure.saveCommand);
			msg.setSourceDataPath (this.getDataXPath());
			msg.setMessageData (this.saveData());
			return msg;
		}
		protected void setCommandComment (string comment)
		{
			// Throws on a null comment because Trim is called on it.
			this.commandComment = comment.Trim();
			((_Command)this.getWindow()).setCommandComment (comment.Trim());
		}
		protected string getCommandComment()
		{
			this.commandComment = ((_Command)this.getWindow()).getCommandComment();
			return this.commandComment;
		}
		protected string getChildsValue (XmlNode parentNode)
		{
			// Reads the text of the first child's first child, returning an empty string when any
			// level is missing or holds no value.
			if (parentNode != null && parentNode.HasChildNodes 
				&& parentNode.FirstChild.HasChildNodes
				&& parentNode.FirstChild.FirstChild.Value != null)
				return parentNode.FirstChild.FirstChild.Value;
			return String.Empty;
		}
		protected void setChildsValue (XmlNode parentNode, string newValue)
		{
			// parentNode is assumed to contain a single non-attribute node that is a text	e.g. sim_init_date
			if (parentNode != null && parentNode.HasChildNodes)
				parentNode.FirstChild.InnerText = newValue;	// InnerText only works for #text nodes, might prefer InnerXML or Value in some cases
		}
		protected void setAttributeOfElement (XmlNode node, string attName, string attVal, string defaultVal, bool usePrefix)
		{
			// default case for most numerical arbitrary parameter values (except those of format "latdeg lat_percent"
			// should be defaultVal = "none" to have empty elements yield "attribute:none" results,
			// instead of 'attribute:'
			if (node.NodeType == XmlNodeType.Element)
			{
				XmlElement elt = (XmlElement) node;
				// absence of a value should be handled by BASS interpreter

				if (attVal != null && !attVal.Equals(String.Empty))
				{
					// both forms internally work out to address "bass:attname" of any element node, most likely results 
					// wil be diff in exported xmlp case file by presence or absence of bass: was prefix in schema file
					if (usePrefix)
						elt.SetAttribute(attName, dataPath.XMLNAMESPACE, attVal);
					else
						elt.SetAttribute(attName, attVal);
				}
				else
				{
					// Empty or null values write defaultVal instead, e.g. "none" gives
					// attribute="none" rather than an empty attribute.
					if (usePrefix)
						elt.SetAttribute (attName, dataPath.XMLNAMESPACE, defaultVal);
					else
						elt.SetAttribute (attName, defaultVal);
				}
			}
		}
		public string getAttributeOfElement(XmlNode node, string attName, bool usePrefix)
		{
			if (node != null && node.NodeType == XmlNodeType.Element)
			{
				XmlElement elt = (XmlElement) node;
				if (usePrefix)
					return elt.GetAttribute(attName, dataPath.XMLNAMESPACE);
				else
					return elt.GetAttribute(attName);
			}
			return string.Empty;
		}
		protected virtual void dataArrived()
		{
		}
		protected virtual XmlDocument saveData() { return null; }

		public override void handleMessage(bassMessage msg)
		{
			// Only messages whose procedures were added to the filter arrive here.
			base.handleMessage(msg);

			switch (msg.getProcedure())
			{
				case bassMessage.procedure.commandInserted:
					// Data for other editors' paths is ignored, since all observers receive the
					// same broadcast.
					if (this.isXPathMatch (msg.getSourceDataPath()))
					{
						this.setDataXML (msg.getMessageData());
						this.dataArrived();
					}
					break;
				case bassMessage.procedure.saveCommandFailed:
					this.saveFailed = true;
					break;
				case bassMessage.procedure.commandAssociationResult:
					if (this.performAssociation)
					{
						((_Command)this.getWindow()).appendSourceText (" associated with " + msg.getProcedureParameter());
						this.performAssociation = false;
					}
					break;
				case bassMessage.procedure.bringWindowToFront:
					// Shows the window only once binding completes for the same file and same
					// command.
					if (this.getDataXPath() != null && msg.getSourceDataPath() != null 
						&& this.getDataXPath().getXPathToFile() == msg.getSourceDataPath().getXPathToFile()
						&& this.getDataXPath().bassCommand.Equals(msg.getSourceDataPath().bassCommand))
					{
						this.getWindow().Show();
						this.getWindow().BringToFront();
					}
					break;
				default:
					break;
			}

		}
		public virtual void ButtonClick(int which)	// should be overridden
		{}
		public void OKClicked()
		{
			this.saveCommand();
			// Relies on a failure message being handled synchronously inside saveCommand;
			// otherwise the window closes before the flag is set.
			if (!this.saveFailed)
				this.closeWindow();	// close window & send dispose messages
			else
				this.badParameter();
		}
		protected virtual void badParameter(){}
		public override void CancelClicked()
		{
			this.closeWindow();
		}
		public void CloseForm()
		{
			this.windowClosing();
		}
	}
}
