/*
 * Drives each command editor down one path: edit opens a file through program.open, selects the
 * command's row in the file editor's list, presses Edit and fetches the command editor. The test
 * then changes values through the editor's grid or controls. save presses OK, checks that the
 * editor has closed, presses Apply in the file editor and reads the file back from disk. The file
 * field links the two helpers, so save needs an earlier edit in the same test. A dialog that a
 * click opens is handled by a delegate passed to Program.answer before that click.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using BASS_FORM_LIBRARY;
using BASS_Interfaces;
using Xunit;

/// <summary>
/// Each command editor opened from its command in a file editor (Edit), edited, saved with OK
/// and written with the file editor's Apply, in the program as Main joins it.
/// </summary>
public class CommandEditorTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance of the class for each Fact, so every test gets a fresh Program,
	/// and Dispose releases it.
	/// </summary>
	private Program program = new Program();
	/// <summary>
	/// edit sets this field and save presses Apply on it.
	/// </summary>
	private InputFileEditor file;

	public void Dispose()
	{
		program.Dispose();
	}

	/// <summary>
	/// Opens the file's editor and the editor of its first command of that name.
	/// </summary>
	private _Command edit(string name, string command)
	{
		file = program.open(name);
		// The list is bound to a DataView of the file's commands, and its Element column holds
		// each command's name; the loop breaks at the first match.
		DataView commands = (DataView)file.getList().DataSource;
		for (int i = 0; i < commands.Count; i++)
			if ((string)commands[i]["Element"] == command)
			{
				// ClearSelected comes first so that only the wanted command is selected; if no row
				// matches, the selection is left untouched.
				file.getList().ClearSelected();
				file.getList().SelectedIndex = i;
				break;
			}
		Program.press(file, "butEdit");
		return program.window<_Command>();
	}

	/// <summary>
	/// OK in the command editor, Apply in the file editor; the file's lines on disk.
	/// </summary>
	private string[] save(_Command editor, string relative)
	{
		Program.press(editor, "butOK");
		// OK keeps the editor visible when a value fails validation, so this assertion fails on
		// any refused edit.
		Assert.False(editor.Visible);
		Program.press(file, "butApply");
		// Only Apply writes the file, so the lines read back show the effect of both presses;
		// relative is a path under the test folder, such as fish/trout.fsh.
		return File.ReadAllLines(program.folder.file(relative));
	}

	private static DataView grid(_Command editor)
	{
		// The cast assumes the editor is a GridForm whose grid is bound to a DataView.
		return (DataView)((GridForm)editor).dataGrid1.DataSource;
	}

	private static DataRowView row(DataView view, string column, string value)
	{
		// Cells are compared through ToString, so bool and numeric cells match their text; the
		// first match is returned, or null, which tests use to assert that a row is absent.
		foreach (DataRowView r in view)
			if (r[column].ToString() == value)
				return r;
		return null;
	}

	[Fact]
	public void CommentBlockEditsTheCommentLines()
	{
		BlockEditor editor = (BlockEditor)edit("trout.fsh", "commentBlock");
		// getValue gives the block's lines without their '!' markers, each ending in \n; setting
		// two lines, the second without \n, writes "! Steelhead." and "! Edited." followed by an
		// empty line.
		Assert.Equal(" Rainbow trout.\n Values are made up for the example.\n", editor.getValue());
		editor.setValue(" Steelhead.\n Edited.");
		string[] lines = save(editor, "fish/trout.fsh");
		Assert.Equal(new string[] {"! Steelhead.", "! Edited.", ""}, new string[] {lines[0], lines[1], lines[2]});
	}

	[Fact]
	public void SingleValueEditsTheValueAndItsComment()
	{
		SingleValue editor = (SingleValue)edit("perch.fsh", "common_name");
		Assert.Equal("yellow_perch", editor.getValue());
		editor.setValue("walleye");
		editor.setCommandComment("renamed");
		// The command comment is written after the value, separated by " ! ".
		Assert.Contains("/common_name walleye ! renamed", save(editor, "fish/perch.fsh"));
	}

	[Fact]
	public void FixedStringOffersTheConfiguredChoices()
	{
		FixedStringEditor editor = (FixedStringEditor)edit("demo.prj", "output_frequency");
		// cboValue is searched for among all nested controls; its items must be the three
		// frequencies, in this order.
		ComboBox choices = (ComboBox)editor.Controls.Find("cboValue", true)[0];
		object[] items = new object[choices.Items.Count];
		choices.Items.CopyTo(items, 0);
		Assert.Equal(new object[] {"daily", "monthly", "yearly"}, items);
		Assert.Equal("monthly", editor.getValue());
		editor.setValue("yearly");
		Assert.Contains("/output_frequency yearly", save(editor, "projects/demo/demo.prj"));
	}

	[Fact]
	public void LengthOfSimulationTakesANumberAndRefusesText()
	{
		_Command editor = edit("demo.prj", "length_of_simulation");
		DataRowView length = row(grid(editor), "Parameter", "length");
		Assert.Equal("120", length["Value"]);
		Assert.Equal("four months", editor.getCommandComment());

		// A length that is not a number must make OK refuse: the editor stays open,
		// saveCommandFailed is recorded, and the last event's second column says "did not
		// validate".
		length["Value"] = "many";
		Program.press(editor, "butOK");
		Assert.True(editor.Visible);
		Assert.NotNull(program.recorder.last(bassMessage.procedure.saveCommandFailed));
		ListView events = (ListView)program.window<BASS_22_GUI_code.EventViewer>().Controls["events"];
		Assert.Contains("did not validate", events.Items[events.Items.Count - 1].SubItems[1].Text);

		// With the units set to y and the value to 2, the line becomes length[y]=2 and keeps the
		// comment "four months".
		length["Units"] = "y";
		length["Value"] = "2";
		Assert.Contains("/length_of_simulation length[y]=2 ! four months", save(editor, "projects/demo/demo.prj"));
	}

	[Fact]
	public void PlotsAreCheckedByAgeWeightOrLength()
	{
		_Command editor = edit("demo.prj", "summary_plots");
		DataView plots = grid(editor);
		// Each plot row has one bool column per axis; after checking population by age and
		// clearing concentration by weight, the written line holds only weight(w) and
		// population(a).
		Assert.Equal(true, row(plots, "Plot", "weight")["weight"]);
		Assert.Equal(false, row(plots, "Plot", "weight")["age"]);
		row(plots, "Plot", "population")["age"] = true;
		row(plots, "Plot", "concentration")["weight"] = false;
		Assert.Contains("/summary_plots weight(w); population(a)", save(editor, "projects/demo/demo.prj"));
	}

	/// <summary>
	/// Types the month into the month's combo box, after a click on its cell.
	/// </summary>
	private static void typeMonth(DataGrid months, int column, string month)
	{
		// Selecting the cell is what shows the column's combo box, which is asserted before the
		// month is typed.
		months.CurrentCell = new DataGridCell(0, column);
		ComboBox combo = ((DataGridComboBoxColumn)months.TableStyles[0].GridColumnStyles[column]).ColumnComboBox;
		Assert.True(combo.Visible);
		combo.Text = month;
	}

	[Fact]
	public void SpawningPeriodIsAPairOfMonths()
	{
		_Command editor = edit("pike.fsh", "spawning_period");
		DataGrid months = ((GridForm)editor).dataGrid1;
		Assert.Equal("march", ((DataView)months.DataSource)[0]["begin month"]);
		typeMonth(months, 0, "february");
		typeMonth(months, 1, "may");
		// The months are written as begin-end with the existing comment; reopening the editor and
		// clearing the comment drops " ! after ice-out".
		Assert.Contains("/spawning_period february-may ! after ice-out", save(editor, "fish/pike.fsh"));
		editor = edit("pike.fsh", "spawning_period");
		editor.setCommandComment("");
		Assert.Contains("/spawning_period february-may", save(editor, "fish/pike.fsh"));
	}

	[Fact]
	public void VariantCommandEditsLabelledValuesFormulasLogsAndTemperatures()
	{
		_Command editor = edit("trout.fsh", "physiological_parameters");
		DataView values = grid(editor);
		// In these rows a selector sits in the temperature column, a log marker in the log column,
		// and a formula stays as text in Value.
		Assert.Equal("2", row(values, "Parameter", "cmax")["temperature"]);
		Assert.Equal("log", row(values, "Parameter", "k")["log"]);
		Assert.Equal("0.01*w", row(values, "Parameter", "respiration")["Value"]);
		row(values, "Parameter", "cmax")["Value"] = "0.4";
		row(values, "Parameter", "k")["Comments"] = "from kow";
		row(values, "Parameter", "respiration")["Value"] = "0.01*w<1";
		// This command is written one value per line, each line but the last ending in " &" and
		// each continuation indented four spaces; a row's comment follows its "&".
		Assert.Contains("/physiological_parameters cmax(2)[-]=0.4 &", save(editor, "fish/trout.fsh"));
		Assert.Contains("    log(k[l/kg])=3.2; & ! from kow", File.ReadAllLines(program.folder.file("fish/trout.fsh")));
		Assert.Contains("    respiration[1/d]=0.01*w<1", File.ReadAllLines(program.folder.file("fish/trout.fsh")));
	}

	[Fact]
	public void NonfishCommandShowsBiomassOrTheStateVariables()
	{
		// For phytoplankton in river.cmm the second radio button is checked, and the grid then has
		// no biomass row.
		MetabGridForm editor = (MetabGridForm)edit("river.cmm", "phytoplankton");
		Assert.True(editor.getRadioButton2().Checked);
		DataView state = grid(editor);
		Assert.Null(row(state, "Parameter", "biomass"));
		row(state, "Parameter", "mean_weight")["Value"] = "0.001";
		Assert.Contains("/phytoplankton initial_biomass[g/m2]=1.2; mean_weight[-]=0.001; respiration[1/d]=0.05", save(editor, "community/river.cmm"));

		editor = (MetabGridForm)edit("lake.cmm", "zooplankton");
		Assert.True(editor.getRadioButton1().Checked);
		// For zooplankton, switching to the second button removes the biomass row, and switching
		// back restores it after the grid is refreshed.
		editor.getRadioButton2().Checked = true;
		Assert.Null(row(grid(editor), "Parameter", "biomass"));
		editor.getRadioButton1().Checked = true;
		editor.dataGrid1.Refresh();
		row(grid(editor), "Parameter", "biomass")["Value"] = "6";
		// With the first button checked, only biomass is written, and the command comment is kept.
		Assert.Contains("/zooplankton biomass[g/m2]=6 ! spring mean", save(editor, "community/lake.cmm"));
	}

	[Fact]
	public void NonfishBcfHasAValueForEachNonfishSpecies()
	{
		_Command editor = edit("pcb.prp", "nonfish_bcf");
		DataView bcf = grid(editor);
		Assert.Equal("literature values", editor.getCommandComment());
		// There is one row per nonfish species, keyed by the Nonfish_bcf column; all three species
		// are written, with the comment at the end of the line.
		Assert.Equal("1200", row(bcf, "Nonfish_bcf", "zooplankton")["Value"]);
		row(bcf, "Nonfish_bcf", "periphyton")["Value"] = "300";
		Assert.Contains("/nonfish_bcf bcf(zooplankton)[-]=1200; bcf(benthos)[-]=800; bcf(periphyton)[-]=300 ! literature values",
			save(editor, "property/pcb.prp"));
	}

	/// <summary>
	/// Picks the names in the list of the dialog that the next click opens, and presses OK.
	/// </summary>
	private static void pick(params string[] names)
	{
		Program.answer(delegate(Form dialog)
		{
			ListBox list = ((AddPreyFishDialog)dialog).getPreyFishesListBox();
			foreach (string name in names)
				list.SelectedItems.Add(name);
			Program.press(dialog, "butOK");
		});
	}

	[Fact]
	public void LethalityAddsAFishOfTheFolder()
	{
		_Command editor = edit("pike.fsh", "lethality");
		Assert.Equal("12.5", row(grid(editor), "Fish", "northern_pike")["Value"]);
		// Fish is the table's primary key, so each fish can have only one row.
		Assert.Equal("Fish", grid(editor).Table.PrimaryKey[0].ColumnName);
		pick("rainbow_trout");
		// pick has to run before this press so that the dialog the press opens is answered with
		// rainbow_trout.
		Program.press(editor, "Add a Fish");
		DataRowView trout = row(grid(editor), "Fish", "rainbow_trout");
		trout["Units"] = "ug/l";
		trout["Value"] = "20";
		Assert.Contains("/lethality lc50(northern_pike)[ug/l]=12.5; lc50(rainbow_trout)[ug/l]=20", save(editor, "fish/pike.fsh"));
	}

	[Fact]
	public void MetabolismOffersTheFoldersChemicalsAsDaughters()
	{
		_Command editor = edit("pike.fsh", "metabolism");
		DataGridComboBoxColumn daughters = (DataGridComboBoxColumn)((GridForm)editor).dataGrid1.TableStyles[0].GridColumnStyles["Daughter Product"];
		// The Daughter Product combo offers the chemicals of the folder, pcb among them.
		Assert.True(daughters.ColumnComboBox.Items.Contains("pcb"));
		DataRowView pike = row(grid(editor), "Fish", "northern_pike");
		Assert.Equal("pcb", pike["Daughter Product"]);
		pike["Value"] = "0.02";
		// With "none" chosen, no daughter product is written: the line keeps only
		// km(northern_pike)[1/d]=0.02 and the comment.
		pike["Daughter Product"] = "none";
		Assert.Contains("/metabolism km(northern_pike)[1/d]=0.02 ! slow", save(editor, "fish/pike.fsh"));
	}

	[Fact]
	public void FeedingOptionsAreRowsOfAClassAndAModelType()
	{
		ClassGridForm editor = (ClassGridForm)edit("pike.fsh", "feeding_options");
		Assert.Equal("weight", editor.getClassListBox().Text);
		Assert.Equal("g", editor.txtUnits.Text);
		DataView options = grid(editor);
		row(options, "Model Type", "piscivore")["Model Type"] = "benthivore";
		DataRowView added = options.AddNew();
		// A Min of "huge" must make OK refuse and leave the editor open; once Min is 5000 the new
		// row saves as the third class, 5000<w[g]<10000, using the weight class and the g units.
		added["Min"] = "huge";
		added["Max"] = "10000";
		added["Model Type"] = "piscivore";
		added.EndEdit();
		Program.press(editor, "butOK");
		Assert.True(editor.Visible);

		added["Min"] = "5000";
		Assert.Contains("/feeding_options model(0<w[g]<50)=planktivore; model(50<w[g]<5000)=benthivore; model(5000<w[g]<10000)=piscivore",
			save(editor, "fish/pike.fsh"));

		editor = (ClassGridForm)edit("pike.fsh", "feeding_options");
		options = grid(editor);
		// Deleting every row writes a bare /feeding_options line, and reopening the editor shows
		// an empty grid.
		while (options.Count > 0)
			options[0].Delete();
		Assert.Contains("/feeding_options", save(editor, "fish/pike.fsh"));
		editor = (ClassGridForm)edit("pike.fsh", "feeding_options");
		Assert.Equal(0, grid(editor).Count);
	}

	[Fact]
	public void InitialConditionsAddAColumnOnceEach()
	{
		string project = program.folder.file("projects/demo/demo.prj");
		// The rewrite leaves pop with one value and puts extra spaces into wt's list; setBASSRoot
		// is then sent again with the folder root before the editor is opened.
		File.WriteAllText(project, File.ReadAllText(project).Replace("pop[fish/ha]={30,200}", "pop[fish/ha]={30}").Replace("{120,15}", "{120,  15}"));
		program.send(bassMessage.procedure.setBASSRoot, program.folder.Root, new dataPath());
		GridForm editor = (GridForm)edit("demo.prj", "initial_conditions");
		string refused = null;
		// Asking for wt, a column that already exists, opens a message box from the dialog's OK;
		// the nested handler records its caption and presses OK.
		Program.answer(delegate(Form dialog)
		{
			((AddColumn)dialog).cboName.Text = "wt";
			Program.answer(delegate(Form message) { refused = message.Text; Program.press(message, "OK"); });
			Program.press(dialog, "butOK");
		});
		Program.press(editor, "Add Column");
		Assert.Equal("Duplicate chemical detected.", refused);

		Program.answer(delegate(Form dialog)
		{
			((AddColumn)dialog).cboName.Text = "age";
			((AddColumn)dialog).txtUnits.Text = "y";
			Program.press(dialog, "butOK");
		});
		Program.press(editor, "Add Column");
		DataGrid values = null;
		// The value grid is taken to be the DataGrid that is not dataGrid1.
		foreach (Control c in editor.Controls)
			if (c is DataGrid && c != editor.dataGrid1)
				values = (DataGrid)c;
		// "{120,  15}" gives wt "15" in the second row, and pop, which has one value, gives ""
		// there.
		Assert.Equal("15", ((DataTable)values.DataSource).Rows[1]["wt"]);
		Assert.Equal("", ((DataTable)values.DataSource).Rows[1]["pop"]);
		// Typing 3 into age's second cell and then moving to another cell sets age to {0,3}; the
		// empty pop cell is left out, which writes pop as {30}.
		values.CurrentCell = new DataGridCell(1, 3);
		((DataGridTextBoxColumn)values.TableStyles["RowData"].GridColumnStyles["age"]).TextBox.Text = "3";
		values.CurrentCell = new DataGridCell(0, 0);
		Assert.Contains("/initial_conditions wt[g]={120,15}; pop[fish/ha]={30}; pcb[ug/g]={0.1,0.05}; age[y]={0,3}",
			save(editor, "projects/demo/demo.prj"));
	}

	[Fact]
	public void FisheryParametersEditStockingAndHarvest()
	{
		DualGridForm editor = (DualGridForm)edit("demo.prj", "fishery_parameters");
		DataTable stocking = ((DataSet)editor.dataGrid1.DataSource).Tables["Stocking Values"];
		DataTable harvest = ((DataSet)editor.dataGrid2.DataSource).Tables["Harvest Values"];
		Assert.Equal("15", stocking.Rows[0]["endday"]);
		// The delete is answered with No, and the test pumps messages until timer1 stops before
		// checking that the Stocking Values row is Unchanged.
		Program.answer(delegate(Form message) { Program.press(message, "No"); });
		((DataSet)editor.dataGrid1.DataSource).Tables["Stocking"].Rows[0].Delete();
		while (editor.timer1.Enabled)
			Application.DoEvents();
		Assert.Equal(DataRowState.Unchanged, stocking.Rows[0].RowState);
		((DataSet)editor.dataGrid1.DataSource).Tables["Stocking"].Rows.Add("extra", "fish");
		// After the Add, Stocking must still hold exactly one row.
		Assert.Equal(1, ((DataSet)editor.dataGrid1.DataSource).Tables["Stocking"].Rows.Count);
		stocking.Rows[0]["value"] = 600m;
		// Decimal and int values are accepted; harvest is then written as 300.5<l[mm]<800, and a
		// comment containing "<" is written unchanged.
		harvest.Rows[0]["min"] = 300.5m;
		harvest.Rows[0]["max"] = 800;
		harvest.Rows[0]["comment"] = "angling < 1 m";
		string[] lines = save(editor, "projects/demo/demo.prj");
		Assert.Contains("/fishery_parameters stocking(age[y]=1,size[g]=20,season=may 1-may 15,frequency=1)[fish]=600 &", lines);
		Assert.Contains("    harvest(300.5<l[mm]<800,jun 1-sep 30)[1/y]=0.2 ! angling < 1 m", lines);
	}

	[Fact]
	public void EcologicalParametersEditTheDietOfEachClass()
	{
		EcoParamEditor editor = (EcoParamEditor)edit("pike.fsh", "ecological_parameters");
		Assert.EndsWith(" associated with temp.dat", editor.lblSource.Text);
		((TabControl)editor.Controls.Find("tabControl1", true)[0]).SelectedIndex = 1;
		editor.getClassListBox().SelectedValue = "0-50";
		typeof(EcoParamEditor).GetField("pt", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(editor, new System.Drawing.Point(60, 30));
		editor.getRefreshButton().PerformClick();
		editor.getDietDataGrid().CurrentCell = new DataGridCell(1, 1);
		string asked = null;
		// The handler presses both OK and Yes on the message and records its caption, which shows
		// that a message appeared.
		Program.answer(delegate(Form message) { asked = message.Text; Program.press(message, "OK"); Program.press(message, "Yes"); });
		Program.press(editor, "butRemMonthRange");
		Assert.NotNull(asked);
		pick("rainbow_trout");
		Program.press(editor, "butAddAFish");
		DataGrid diet = editor.getDietDataGrid();
		DataView prey = (DataView)diet.DataSource;
		row(prey, "Prey Item", "rainbow_trout")["january-december"] = "0.05";
		diet.CurrentCell = new DataGridCell(1, 1);
		// In the expected line, the new rainbow_trout share of 0.05 sits in the 0-50 g class for
		// january-december, among that class's other prey.
		Assert.Contains("/ecological_parameters interference[-]=0.1; benthos(0<w[g]<50,january-december)=0.2; "
			+ "rainbow_trout(0<w[g]<50,january-december)=0.05; zooplankton(0<w[g]<50,january-december)=0.8; "
			+ "benthos(50<w[g]<5000,may-september)=0.3; yellow_perch(50<w[g]<5000,may-september)=0.7", save(editor, "fish/pike.fsh"));
	}

	[Fact]
	public void HabitatParametersEditTheEquationsAndTheTemperaturePreference()
	{
		HabitatParamForm editor = (HabitatParamForm)edit("pike.fsh", "habitat_parameters");
		DataView equations = (DataView)editor.dgHSIEquation.DataSource;
		Assert.Equal("1-0.1*x", row(equations, "Parameter", "depth_equation")["Value"]);
		row(equations, "Parameter", "depth_equation")["Value"] = "1-0.2*x";
		row(equations, "Parameter", "depth_equation")["Comments"] = "for x < 10";
		DataTable preference = (DataTable)editor.dataGrid2.DataSource;
		// Gamma is held as a double, and the preference is written as temp_pref for its weight
		// class, followed by its comment.
		Assert.Equal(21.0, preference.Rows[0]["Gamma"]);
		preference.Rows[0]["Gamma"] = 22.0;
		preference.Rows[0]["Comments"] = "w < 5 kg";
		string[] lines = save(editor, "fish/pike.fsh");
		Assert.Contains("    depth_equation[-]=1-0.2*x; & ! for x < 10", lines);
		Assert.Contains("    temp_pref(0<w[g]<5000)=22 ! w < 5 kg", lines);
	}

	[Fact]
	public void TimeTableAddsAColumnForAFish()
	{
		GridForm editor = (GridForm)edit("temp.dat", "timeTableData");
		Program.answer(delegate(Form dialog)
		{
			AddColumn add = (AddColumn)dialog;
			add.cboName.SelectedItem = "biomass";
			add.txtSelector.Text = "rainbow_trout";
			add.txtUnits.Text = "g/m2";
			Program.press(dialog, "butOK");
		});
		Program.press(editor, "Add Column");
		DataTable rows = null;
		foreach (Control c in editor.Controls)
			if (c is DataGrid && c != editor.dataGrid1)
				rows = (DataTable)((DataGrid)c).DataSource;
		// Time-table columns are named by number: column 2 holds 4.5 in the first row, and column
		// 3 is the new biomass column.
		Assert.Equal(4.5, rows.Rows[0]["2"]);
		rows.Rows[0]["3"] = 1.5;
		string[] lines = save(editor, "projects/demo/temp.dat");
		// Each column gets a header line "/n name[units]", with the selector in parentheses after
		// the units; then come /start_data and the rows, where the second row's new cell is
		// written as 0.
		Assert.Equal(new string[] {"/1 month[-]", "/2 temp[c] ! surface water", "/3 biomass[g/m2] (rainbow_trout)", "/start_data", "1 4.5 1.5", "2 5 0"},
			new string[] {lines[2], lines[3], lines[4], lines[5], lines[6], lines[7]});
	}
}
