using BASS_Interfaces;
using System;
using System.Windows.Forms;
using System.Xml;

namespace DOM_Manager
{
  /// <summary>
  /// Holds at most one copied node as the only child of a fixed "fragment" root element, and
  /// records whether that node is one of the file-level kinds.
  /// </summary>
  public class bassClipboard : XmlDocument, IbassClipboard
  {
    private bool isfile;

    protected internal static void makeTheClipboard()
    {
      // The shared clipboard is created only once; later calls keep the existing instance and its
      // contents.
      if (bassStaticCommon.clipboard == null)
        bassStaticCommon.clipboard = new bassClipboard();
    }

    protected bassClipboard()
    {
      this.isfile = false;
      // The root is created only here; the setter empties it but keeps it, so DocumentElement
      // stays non-null.
      this.AppendChild(this.CreateElement(dataPath.XMLPREFIX, "fragment", dataPath.XMLNAMESPACE));
    }

    public XmlNode Contents
    {
      get
      {
        // A deep clone is returned, so a caller editing the result leaves the stored node
        // unchanged.
        if (this.DocumentElement.HasChildNodes)
          return this.DocumentElement.FirstChild.CloneNode(true);
        else
          return null;
      }
      set
      {
        // Clearing first keeps exactly one stored node.
        this.DocumentElement.RemoveAll();
        XmlNode node = this.ImportNode(value, true);
        this.DocumentElement.AppendChild(node);
        string localName = node.LocalName;
        // Only the case-sensitive local name is compared, so the node's namespace prefix does not
        // matter.
        this.isfile = localName.Equals("community") || localName.Equals("fish") || localName.Equals("project") || localName.Equals("datFile") || localName.Equals("chemicalExposure") || localName.Equals("chemicalProperty") || localName.Equals("simulation");
      }
    }

    public bool isFile
    {
      get
      {
        return this.isfile;
      }
    }

    public string getFileName()
    {
      // GetAttribute yields an empty string when "name" is absent.
      if (this.DocumentElement.HasChildNodes && this.isfile)
        return ((XmlElement) this.DocumentElement.FirstChild).GetAttribute("name");
      else
        return string.Empty;
    }
  }
}
