/*
 * Exercises the input file editor in a Program built anew for each test. Files are opened by name,
 * the command list is read from the Element column of the list's DataView, rows are picked with
 * select, and buttons are pressed by control name. Results are checked in the list, on disk as raw
 * lines or as FileParser output, in other editor windows counted among the open forms, and in
 * errors the recorder kept.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using BASS_FORM_LIBRARY;
using BASS_Interfaces;
using BASS_IO;
using Xunit;

/// <summary>
/// The file editor's jobs, through its own buttons, in the program as Main joins it.
/// </summary>
public class FileEditorTests : IDisposable
{
	private Program program = new Program();

	public void Dispose()
	{
		program.Dispose();
	}

	private InputFileEditor open(string name)
	{
		return program.open(name);
	}

	private static InputFileEditor editorOf(string name)
	{
		return Program.editorOf(name);
	}

	private static string[] commands(InputFileEditor editor)
	{
		// Rows are read in the view's order, which is the order shown.
		DataView view = (DataView)editor.getList().DataSource;
		string[] result = new string[view.Count];
		for (int i = 0; i < result.Length; i++)
			result[i] = (string)view[i]["Element"];
		return result;
	}

	private static void press(Form editor, string button)
	{
		Program.press(editor, button);
	}

	private string parsed(string relative)
	{
		XmlBuilder builder = new XmlBuilder();
		Assert.True(FileParser.parse(builder, program.folder.file(relative)));
		return builder.getXml();
	}

	[Fact]
	public void OpeningAFileListsItsCommandsOffersItsKindsCommandsAndShowsItsText()
	{
		InputFileEditor editor = open("trout.fsh");
		// Only the file's commands: the status and references elements that the data side lists
		// come before them and are left out here.
		Assert.Equal(new string[] {"commentBlock", "common_name", "compositional_parameters", "physiological_parameters"}, commands(editor));
		Assert.True(editor.getCommandCombo().Items.Contains("lethality"));
		Assert.Contains("/common_name rainbow_trout ! name used in output", editor.getTextView().Text);
		// panel1 is hidden for a fish file, while the project test expects it shown.
		Assert.False(editor.panel1.Visible);
	}

	/// <summary>
	/// Clears any earlier selection first, so only this row ends up selected.
	/// </summary>
	private static void select(InputFileEditor editor, int index)
	{
		editor.getList().ClearSelected();
		editor.getList().SelectedIndex = index;
	}

	[Fact]
	public void CommandsAreMovedInsertedAndRemovedAndApplyWritesTheFile()
	{
		InputFileEditor editor = open("trout.fsh");
		// Start: commentBlock, common_name, compositional, physiological; Up on row 3 swaps the
		// last two; lethality is inserted after row 0; row 2, common_name, stays in the list
		// marked -REMOVED.
		select(editor, 3);
		press(editor, "butUp");
		select(editor, 0);
		editor.getCommandCombo().SelectedItem = "lethality";
		press(editor, "butInsert");
		select(editor, 2);
		press(editor, "butRemove");
		Assert.Equal(new string[] {"commentBlock", "lethality", "common_name-REMOVED", "physiological_parameters", "compositional_parameters"}, commands(editor));

		press(editor, "butApply");
		string[] lines = File.ReadAllLines(program.folder.file("fish/trout.fsh"));
		Assert.Equal("/lethality", lines[3].Split(' ')[0]);
		Assert.Equal("/physiological_parameters", lines[4].Split(' ')[0]);
		Assert.Equal("/compositional_parameters", lines[5].Split(' ')[0]);
		Assert.DoesNotContain(lines, line => line.StartsWith("/common_name"));
		// The parse after Apply is the reference for the Cancel below.
		string applied = parsed("fish/trout.fsh");

		select(editor, 3);
		press(editor, "butUp");
		// Cancel hides the editor without writing the move made after Apply, and reopening lists
		// the applied order without the removed command.
		press(editor, "butCancel");
		Assert.False(editor.Visible);
		Assert.Equal(applied, parsed("fish/trout.fsh"));
		Assert.Equal(new string[] {"commentBlock", "lethality", "physiological_parameters", "compositional_parameters"}, commands(open("trout.fsh")));
	}

	[Fact]
	public void OKAppliesAndClosingTheEditorInAnyWayReleasesTheFile()
	{
		InputFileEditor editor = open("perch.fsh");
		select(editor, 2);
		press(editor, "butUp");
		// OK both writes the move and hides the editor.
		press(editor, "butOK");
		Assert.False(editor.Visible);
		Assert.StartsWith("/compositional_parameters", File.ReadAllLines(program.folder.file("fish/perch.fsh"))[2]);

		// trout is closed by its close box and lake.cmm by Cancel; all three renames then pass
		// without error, and renaming an open file is refused, so each way of closing released its
		// file.
		open("trout.fsh").Close();
		press(open("lake.cmm"), "butCancel");
		program.click("perch.fsh", "rename");
		program.type("walleye.fsh");
		program.click("trout.fsh", "rename");
		program.type("salmon.fsh");
		program.click("lake.cmm", "rename");
		program.type("pond.cmm");
		Assert.Empty(program.recorder.errors());
		Assert.Contains("salmon.fsh", program.names("fish"));
		Assert.Contains("walleye.fsh", program.names("fish"));
	}

	[Fact]
	public void AProjectListsItsReferencesAndOpensThem()
	{
		InputFileEditor editor = open("demo.prj");
		Assert.True(editor.panel1.Visible);
		DataTable references = (DataTable)editor.getReferences().DataSource;
		// The File column prefixes each path with dashes and marks a file not found with
		// (missing).
		Assert.Equal("-community/lake.cmm", references.Rows[0]["File"]);
		Assert.Equal("--benthos.dat (missing)", references.Rows[1]["File"]);

		editor.getReferences().SelectedIndex = 1;
		press(editor, "butOpenReference");
		// Opening the missing reference opens no editor, so only the project's own remains.
		Assert.Equal(1, count<InputFileEditor>());
		editor.getReferences().SelectedIndex = 0;
		press(editor, "butOpenReference");
		Assert.Equal(new string[] {"commentBlock", "zooplankton", "benthos"}, commands(editorOf("lake.cmm")));

		TextBox text = editor.getTextView();
		// Puts the caret at the start of the #include 'perch.fsh' line and has the editor read the
		// value there, which butNewReference then opens.
		text.SelectionStart = text.GetFirstCharIndexFromLine(Array.IndexOf(text.Lines, "#include 'perch.fsh'"));
		editor.showValueInLabel();
		press(editor, "butNewReference");
		Assert.Equal(new string[] {"commentBlock", "common_name", "compositional_parameters"}, commands(editorOf("perch.fsh")));
	}

	[Fact]
	public void OpeningAnOpenFileAgainIsRefused()
	{
		open("trout.fsh");
		open("trout.fsh");
		// The second open is refused and leaves one editor.
		Assert.Contains("Editor is already open.", program.recorder.errors());
		Assert.Equal(1, count<InputFileEditor>());
	}

	/// <summary>
	/// Counts the open forms of type T that are not yet disposed.
	/// </summary>
	private static int count<T>() where T : Form
	{
		int windows = 0;
		foreach (Form form in Application.OpenForms)
			if (form is T && !form.IsDisposed)
				windows++;
		return windows;
	}

	[Fact]
	public void EditOnACommandWhoseEditorIsOpenRaisesThatEditor()
	{
		InputFileEditor editor = open("trout.fsh");
		select(editor, 1);
		press(editor, "butEdit");
		SingleValue name = program.window<SingleValue>();
		// Edit on row 1 opens a SingleValue editor; hidden and asked for again, the same window is
		// shown rather than a second one made.
		name.Hide();
		press(editor, "butEdit");
		Assert.True(name.Visible);
		Assert.Equal(1, count<SingleValue>());
	}

	[Fact]
	public void ACommandIsNotRemovedWhileAnotherEditorHoldsTheFile()
	{
		InputFileEditor editor = open("trout.fsh");
		select(editor, 1);
		press(editor, "butEdit");
		select(editor, 2);
		press(editor, "butRemove");
		// While a SingleValue editor for row 1 is open, removing row 2 is refused and the row
		// keeps its name.
		Assert.Contains("Cannot remove command because other editors are open.", program.recorder.errors());
		Assert.Equal("compositional_parameters", commands(editor)[2]);

		// Once Cancel closes that editor, the same remove marks the row -REMOVED.
		press(program.window<SingleValue>(), "butCancel");
		select(editor, 2);
		press(editor, "butRemove");
		Assert.Equal("compositional_parameters-REMOVED", commands(editor)[2]);
	}
}
