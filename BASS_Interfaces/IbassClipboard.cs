/*
 * Declares clipboard state: a settable XmlNode content, a read-only file flag and a file-name
 * getter.
 */
using System.Xml;
using System.Windows.Forms;

namespace BASS_Interfaces
{
	public interface IbassClipboard
	{
		XmlNode Contents
		{
			set;
			get;
		}
		bool isFile
		{
			get;
		}
		string getFileName();
	}
}
