/*
 * Edits a comment block command as free text. The constructor builds and shows the form,
 * dataArrived joins the text of each child of the fragment's first element into one
 * newline-separated string, and saveData splits the edited text back into numbered commentLine
 * elements. Saving goes through CommandEditorHelper's getSaveMessage, which calls saveData, so the
 * document held by getDataXML is rewritten in place.
 */
using System;
using System.Xml;
using BASS_Interfaces;
using BASS_FORM_LIBRARY;

namespace BASS_22_GUI_code
{
	/// <summary>
	/// Summary description for commentBlockHlpr.
	/// </summary>
	public class CommentBlock: CommandEditorHelper
	{
		private string paramValue;

		public CommentBlock()
		{
			// makeForm is virtual so a subclass can supply another form, but the result is later
			// cast to both _Command and BlockEditor, so it must be both.
			_SuperEditorForm commentWindow = makeForm();
			((_Command)commentWindow).setObjectCallbackHandle(this);
			setWindow(commentWindow);
			commentWindow.Show();
		}
		protected virtual _SuperEditorForm makeForm()
		{
			return new BlockEditor();
		}

		protected override void dataArrived()
		{
			base.dataArrived ();

			XmlDocument doc = this.getDataXML();
			// process into text field
			string comLine;
			string comb = "";
			foreach (XmlNode node in doc.DocumentElement.FirstChild.ChildNodes)
			{
				comLine = node.InnerText;
				// Every line, including the last, gets a trailing "\n": lines "a" and "b" give
				// "a\nb\n".
				comb = comb + comLine + "\n";
			}
			this.setValue (comb);
		}
		protected override void saveCommand()
		{
			base.saveCommand();
			bassMessage msg = this.getSaveMessage();
			this.sendMessage(msg);
		}
		protected override XmlDocument saveData()
		{
			XmlDocument doc = this.getDataXML();
			XmlNode commentRoot = doc.DocumentElement.FirstChild;
			// commentRoot is the same node as doc.DocumentElement.FirstChild, so this loop removes
			// every old line before the new ones are added.
			while(doc.DocumentElement.FirstChild.HasChildNodes)
			{
				commentRoot.RemoveChild(commentRoot.FirstChild);
			}
			// extract comment, replacing \n by multiple <commentLine> elements
			String newComment = this.getValue().TrimEnd(null);
			int nodeNum = 1;
			foreach (string str in Convert.ToString(newComment).Split('\n'))
			{
				XmlNode commentLine = createCommentLine (Convert.ToString(str), nodeNum);
				// createCommentLine creates the node in a different document, so import it
				doc.DocumentElement.FirstChild.AppendChild(doc.ImportNode(commentLine, true));
				nodeNum ++;
			}

			return doc;
		}
		protected string getValue()
		{
			this.paramValue = ((BlockEditor)this.getWindow()).getValue();
			return paramValue;
		}
		protected void setValue(string newValue)
		{
			((BlockEditor)getWindow()).setValue(newValue);
			this.paramValue = newValue;
		}
		protected XmlNode createCommentLine(string c, int n)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(@"<fragment xmlns=""" + dataPath.XMLNAMESPACE + @""" xmlns:bass=""" + dataPath.XMLNAMESPACE + @"""  />");
			XmlElement root = doc.DocumentElement;
			// Escape turns XML special characters into entities so the comment text cannot break
			// the markup; the fragment's default namespace puts commentLine in the BASS namespace.
			root.InnerXml = @"<commentLine num=""" + n + @""">" + System.Security.SecurityElement.Escape(c) + "</commentLine>";

			return root.FirstChild;
		}
	}
}
