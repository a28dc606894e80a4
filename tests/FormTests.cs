/*
 * Tests the form library apart from the program. A Helper records each callback as OK, Cancel,
 * Close or a button value. The dialogs are given hand-made tables: a class table keyed on
 * MinDashMax, and a diet table keyed on class, month range and prey and linked to it by a foreign
 * key that cascades updates.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using BASS_FORM_LIBRARY;
using BASS_Interfaces;
using Xunit;

/// <summary>
/// The form library's own rules: its forms hand the user's clicks to the helper, and its dialogs
/// change the editors' tables.
/// </summary>
public class FormTests
{
	private class Helper : ICommandEditorHelper
	{
		public ArrayList calls = new ArrayList();
		public void OKClicked() { calls.Add("OK"); }
		public void CancelClicked() { calls.Add("Cancel"); }
		public void CloseForm() { calls.Add("Close"); }
		/// <summary>
		/// The int is cast back to InputFileEditor.BUTTONS, so the recorded calls compare equal to
		/// enum values.
		/// </summary>
		public void ButtonClick(int which) { calls.Add((InputFileEditor.BUTTONS)which); }
	}

	[Fact]
	public void OKCancelAndTheCloseBoxReachTheHelper()
	{
		Helper helper = new Helper();
		GridForm form = new GridForm();
		form.setObjectCallbackHandle(helper);
		form.Show();
		form.butOK.PerformClick();
		form.butCancel.PerformClick();
		form.Close();
		// The close box reports Close after OK and Cancel, in click order.
		Assert.Equal(new object[] {"OK", "Cancel", "Close"}, helper.calls.ToArray());
	}

	[Fact]
	public void TheFileEditorsButtonsReachTheHelperAndTextViewSwapsTheViews()
	{
		Helper helper = new Helper();
		InputFileEditor editor = new InputFileEditor(helper);
		editor.Show();
		((Button)editor.Controls["butTextView"]).PerformClick();
		((Button)editor.Controls["butApply"]).PerformClick();
		// butApply reports Recalc; the text view click shows the text and hides the list.
		Assert.Equal(new object[] {InputFileEditor.BUTTONS.TextView, InputFileEditor.BUTTONS.Recalc}, helper.calls.ToArray());
		Assert.True(editor.getTextView().Visible);
		Assert.False(editor.getList().Visible);
		editor.Close();
	}

	private static DataTable dietTable(DataTable classes)
	{
		DataTable diet = new DataTable();
		diet.Columns.Add("fkMinDashMax", typeof(string));
		diet.Columns.Add("BegMonth", typeof(int));
		diet.Columns.Add("EndMonth", typeof(int));
		diet.Columns.Add("MonthRange", typeof(string));
		diet.Columns.Add("PreyItem", typeof(string));
		diet.Columns.Add("Value", typeof(string));
		// The key gives one row per class, month range and prey; Cascade makes a change to a
		// class's MinDashMax rewrite fkMinDashMax in its diet rows.
		diet.PrimaryKey = new DataColumn[] {diet.Columns["fkMinDashMax"], diet.Columns["MonthRange"], diet.Columns["PreyItem"]};
		ForeignKeyConstraint fk = new ForeignKeyConstraint(classes.Columns["MinDashMax"], diet.Columns["fkMinDashMax"]);
		fk.UpdateRule = Rule.Cascade;
		diet.Constraints.Add(fk);
		return diet;
	}

	private static DataTable classTable()
	{
		DataTable classes = new DataTable();
		classes.Columns.Add("MinDashMax", typeof(string));
		classes.Columns.Add("Min", typeof(int));
		classes.Columns.Add("Max", typeof(int));
		classes.PrimaryKey = new DataColumn[] {classes.Columns["MinDashMax"]};
		// One class whose key is its min and max joined by a dash.
		classes.Rows.Add(new object[] {"0-5", 0, 5});
		return classes;
	}

	[Fact]
	public void SplittingAMonthRangeCopiesItsRowsIntoTheSecondPart()
	{
		DataTable diet = dietTable(classTable());
		// Split at june, the january-december row becomes january-june, ending at month 6, and a
		// copy july-december begins at 7 with the same prey and value.
		diet.Rows.Add(new object[] {"0-5", 1, 12, "january-december", "zooplankton", "0.4"});
		DateRangeEditor split = new DateRangeEditor(new string[] {"january", "december"}, diet.Select(), diet, "0-5");
		split.Show();
		((ComboBox)split.Controls["cboSplit"]).SelectedItem = "june";
		((Button)split.Controls["butOK"]).PerformClick();

		Assert.Equal(2, diet.Rows.Count);
		DataRow first = diet.Select("MonthRange = 'january-june'")[0];
		DataRow second = diet.Select("MonthRange = 'july-december'")[0];
		Assert.Equal(6, first["EndMonth"]);
		Assert.Equal(7, second["BegMonth"]);
		Assert.Equal(12, second["EndMonth"]);
		Assert.Equal("zooplankton", second["PreyItem"]);
		Assert.Equal("0.4", second["Value"]);
	}

	[Fact]
	public void AddingAClassGivesItAYearOfDietAndChangingItTakesItsDietAlong()
	{
		DataTable classes = classTable();
		DataTable diet = dietTable(classes);
		diet.Rows.Add(new object[] {"0-5", 1, 12, "january-december", "benthos", "0.2"});
		DataTable listed = classes.Copy();

		AddRange add = new AddRange(listed, diet, "add", "0", "0");
		add.Show();
		add.Controls["txtMin"].Text = "5";
		add.Controls["txtMax"].Text = "10";
		((Button)add.Controls["butOK"]).PerformClick();
		// Adding class 5-10 gives it a row for benthos, the prey already in the diet, with value
		// -1.
		Assert.Equal(1, listed.Select("MinDashMax = '5-10'").Length);
		Assert.Equal("-1", diet.Select("fkMinDashMax = '5-10' and PreyItem = 'benthos'")[0]["Value"]);

		// The edit works on listed, a copy that the foreign key does not link to diet, yet the
		// diet row still moves from 0-5 to 0-4 with its value.
		AddRange edit = new AddRange(listed, diet, "edit", "0", "5");
		edit.Show();
		edit.Controls["txtMax"].Text = "4";
		((Button)edit.Controls["butOK"]).PerformClick();
		Assert.Equal("0.2", diet.Select("fkMinDashMax = '0-4'")[0]["Value"]);
		Assert.Equal(0, listed.Select("MinDashMax = '0-5'").Length);

		// Two rows: the first, now under 0-4, and the one added for 5-10.
		Assert.Equal(2, diet.Rows.Count);
	}

	[Fact]
	public void TheComboColumnPutsTheChoiceIntoTheRow()
	{
		// The table is named months to match the style whose MappingName is set below.
		DataTable table = new DataTable("months");
		table.Columns.Add("begin month");
		table.Rows.Add(new object[] {"january"});
		GridForm form = new GridForm();
		form.setSpawningPeriodStyle();
		form.dataGrid1.TableStyles[0].MappingName = "months";
		form.setDataViewGridBinding(table.DefaultView);
		form.Show();
		// DoEvents runs the pending window messages after Show, before the current cell is set.
		Application.DoEvents();
		form.dataGrid1.CurrentCell = new DataGridCell(0, 0);
		DataGridComboBoxColumn column = (DataGridComboBoxColumn)form.dataGrid1.TableStyles[0].GridColumnStyles[0];
		Assert.True(column.ColumnComboBox.Visible);
		column.ColumnComboBox.SelectedItem = "march";
		// Choosing in the combo writes the month straight into the bound row.
		Assert.Equal("march", table.Rows[0]["begin month"]);
		form.Close();
	}

	[Fact]
	public void ProjectOptionsAreKeptForTheModelRuns()
	{
		// Starts from null text; OK stores the typed options in the static field, which stays set
		// for later tests in the same process.
		CommandLineOpts options = new CommandLineOpts(null);
		options.Show();
		options.Controls["txtOptions"].Text = "-d 2";
		((Button)options.Controls["butOK"]).PerformClick();
		Assert.Equal("-d 2", bassStaticCommon.commandLineOptions);
	}
}
