/*
 * Base for helpers that own one editor form and the command it edits, keeping the form, the
 * command's dataPath, its XML data and the message that opened it. closeWindow closes the form and
 * then windowClosing unregisters this helper from the controller. initializeEditor puts the form
 * under the controller's MDI parent when there is one, so setController and setWindow must come
 * first.
 */
using System.Windows.Forms;
using System.Xml;
using BASS_FORM_LIBRARY;
using BASS_Interfaces;


namespace BASS_22_GUI_code
{
	/// <summary>
	/// Summary description for editorWindowHelper.
	/// </summary>
	public abstract class EditorWindowHelper : ControllerObserver
	{
		private _SuperEditorForm window;
		private dataPath dataXPath;
		private XmlDocument dataXML;
		private bassMessage currentMessage;

		public EditorWindowHelper() : base()
		{}
		public override dataPath getObserverDataPath()
		{
			return this.dataXPath;
		}
		public override void CancelClicked()
		{
		}
		public virtual void closeWindow()
		{ 
			// The form is closed before the helper unregisters, so messages can still reach it
			// while the form closes.
			this.window.Close();
			this.windowClosing();
		}
		protected _SuperEditorForm getWindow()
		{
			return this.window;
		}
		protected void setWindow(_SuperEditorForm editorForm)
		{
			this.window = editorForm;
		}

		public dataPath getDataXPath()
		{
			return this.dataXPath;
		}
		public void setDataXPath (dataPath xpath)
		{
			this.dataXPath = xpath;
		}
		protected XmlDocument getDataXML()
		{
			return this.dataXML;
		}

		protected void setDataXML (XmlDocument data)
		{
			this.dataXML = data;
		}

		protected bassMessage getCurrentMsg()
		{
			return this.currentMessage;
		}

		public void setCurrentMsg (bassMessage msg)
		{
			this.currentMessage = msg;
		}

		protected virtual void windowClosing()		// do no call directly, call from closeWindow, could be overridden
		{
			this.removeObserver();
		}

		protected bool isXPathMatch(dataPath xpath)
		{
			if (xpath == null)
				return false;
			// Matching compares the hash codes of the two paths, so what counts as the same
			// command is set by dataPath.GetHashCode; this helper's own path must already be set,
			// as it is dereferenced.
			return (xpath.GetHashCode() == this.getDataXPath().GetHashCode());
		}
		protected bool isFileXPathMatch (dataPath xpath)
		{
			if (xpath == null)
				return false;
			return (xpath.GetFileHashCode() == this.getDataXPath().GetFileHashCode());
		}

		public override int getFileCode()
		{
			// Falls back from this helper's own path to the source path of the message that opened
			// it, as openFile sets, and finally to invalidCode from the base class.
			if (getDataXPath() != null)
				return getDataXPath().GetFileHashCode();
			else if (getCurrentMsg() != null && getCurrentMsg().getSourceDataPath() != null)
				return getCurrentMsg().getSourceDataPath().GetFileHashCode();
			else
				return base.getFileCode();
		}

		public virtual void initializeEditor()
		{
			Form parent = getController().getMDI();
			if (parent != null)
				window.MdiParent = parent;
		}

		protected XmlDocument getNewXmlFragmentDoc()
		{
			XmlDocument doc = new XmlDocument();

			// Gives a document whose only node is an empty fragment root in the BASS prefix and
			// namespace.
			XmlElement elt = doc.CreateElement(dataPath.XMLPREFIX, "fragment", dataPath.XMLNAMESPACE);
			doc.AppendChild(elt);

			return doc;
		}
	}
}
