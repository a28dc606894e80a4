// Stand-in for Windows' notepad.exe, which the program starts to show a project's message and
// summary files (stubs/, see README): it shows the named text file, read-only, in a window.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Notepad
{
	/// <summary>
	/// notepad.exe "file": a window with the file's text.
	/// </summary>
	public class NotepadStandIn : Form
	{
		public NotepadStandIn(string path)
		{
			TextBox text = new TextBox();
			text.Multiline = true;
			text.ReadOnly = true;
			text.ScrollBars = ScrollBars.Both;
			text.WordWrap = false;
			text.Dock = DockStyle.Fill;
			text.Font = new Font(FontFamily.GenericMonospace, 9);
			path = path.Replace('\\', '/');
			Text = Path.GetFileName(path) + " - Notepad";
			try
			{
				text.Text = File.ReadAllText(path).Replace("\r\n", "\n").Replace("\n", "\r\n");
			}
			catch (IOException e)
			{
				text.Text = e.Message;
			}
			Controls.Add(text);
			ClientSize = new Size(640, 400);
		}

		[STAThread]
		public static void Main(string[] args)
		{
			Application.Run(new NotepadStandIn(args.Length > 0 ? args[0] : ""));
		}
	}
}
