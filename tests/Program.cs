using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using BASS_22_App;
using BASS_22_GUI_code;
using BASS_FORM_LIBRARY;
using BASS_Interfaces;

/// <summary>
/// The program started by its own start code on a fresh copy of the example folder, with its
/// main window shown, and the user's ways into it: the directory view's tree and menus.
/// </summary>
public class Program : IDisposable
{
	public readonly ModelFolder folder = new ModelFolder();
	public readonly Recorder recorder = new Recorder();
	public readonly Form mdi;

	public Program()
	{
		bassEntryPoint.start();
		bassEntryPoint.controller.addObserver(recorder);
		mdi = bassEntryPoint.controller.getMDI();
		mdi.Show();
		Application.DoEvents();
	}

	public void Dispose()
	{
		foreach (Form form in new ArrayList(Application.OpenForms))
			if (form != mdi && !form.IsDisposed)
				form.Close();
		mdi.Close();
		folder.Dispose();
	}

	public T window<T>() where T : Form
	{
		foreach (Form form in Application.OpenForms)
			if (form is T && !form.IsDisposed && form.Visible)
				return (T)form;
		return null;
	}

	public DirectoryView view
	{
		get { return window<DirectoryView>(); }
	}

	public TreeNode node(string name)
	{
		TreeNode root = view.getTree().Nodes[0];
		return root.Text == name ? root : find(root, name);
	}

	private static TreeNode find(TreeNode parent, string name)
	{
		foreach (TreeNode child in parent.Nodes)
		{
			if (child.Text == name)
				return child;
			TreeNode found = find(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// Selects the node of that name and clicks the directory view's menu item of that key.
	/// </summary>
	public void click(string name, string key)
	{
		view.getTree().SelectedNode = node(name);
		((MenuItem)view.getMenuItems()[key]).PerformClick();
	}

	/// <summary>
	/// Types the name into the node being edited in place, and ends the edit.
	/// </summary>
	public void type(string text)
	{
		TreeView tree = view.getTree();
		foreach (Control c in tree.Controls)
			if (c is TextBox)
				c.Text = text;
		tree.SelectedNode.EndEdit(false);
	}

	/// <summary>
	/// Opens the file of that name in a file editor, as Edit in the directory view does.
	/// </summary>
	public InputFileEditor open(string name)
	{
		click(name, "edit");
		return editorOf(name);
	}

	public static InputFileEditor editorOf(string name)
	{
		foreach (Form form in Application.OpenForms)
			if (form is InputFileEditor && form.Text.EndsWith(name) && form.Visible)
				return (InputFileEditor)form;
		return null;
	}

	/// <summary>
	/// Clicks the button of that name, or of that text, on the form.
	/// </summary>
	public static void press(Form form, string button)
	{
		foreach (Control c in form.Controls.Find(button, true))
		{
			((Button)c).PerformClick();
			return;
		}
		foreach (Control c in all(form))
			if (c is Button && c.Text == button)
			{
				((Button)c).PerformClick();
				return;
			}
	}

	public static ArrayList all(Control parent)
	{
		ArrayList controls = new ArrayList();
		foreach (Control c in parent.Controls)
		{
			controls.Add(c);
			controls.AddRange(all(c));
		}
		return controls;
	}

	/// <summary>
	/// Answers the next dialog shown modally (a message box or one of the program's dialogs).
	/// </summary>
	public static void answer(Action<Form> act)
	{
		Timer timer = new Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			foreach (Form form in Application.OpenForms)
				if (form.Modal && form.Visible)
				{
					timer.Stop();
					act(form);
					return;
				}
		};
		timer.Start();
	}

	public string[] names(string name)
	{
		TreeNode parent = node(name);
		string[] result = new string[parent.Nodes.Count];
		for (int i = 0; i < result.Length; i++)
			result[i] = parent.Nodes[i].Text;
		return result;
	}

	public void send(bassMessage.procedure p, string parameter, dataPath source)
	{
		Recorder.send(bassEntryPoint.controller, p, parameter, source);
	}

	/// <summary>
	/// The command line of each program started from the program's folder, such as notepad.exe.
	/// </summary>
	public static string[] started(string program)
	{
		ArrayList lines = new ArrayList();
		foreach (string dir in Directory.GetDirectories("/proc"))
		{
			try
			{
				string line = File.ReadAllText(dir + "/cmdline").Replace('\0', ' ');
				if (line.IndexOf(program) >= 0 && line.IndexOf("xunit") < 0)
					lines.Add(Path.GetFileName(dir) + " " + line);
			}
			catch (IOException) {}
			catch (UnauthorizedAccessException) {}
		}
		return (string[])lines.ToArray(typeof(string));
	}

	public static void stop(string[] processes)
	{
		foreach (string line in processes)
			try { System.Diagnostics.Process.GetProcessById(Int32.Parse(line.Split(' ')[0])).Kill(); } catch (Exception) {}
	}
}
