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
	private Program program = new Program();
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
		DataView commands = (DataView)file.getList().DataSource;
		for (int i = 0; i < commands.Count; i++)
			if ((string)commands[i]["Element"] == command)
			{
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
		Assert.False(editor.Visible);
		Program.press(file, "butApply");
		return File.ReadAllLines(program.folder.file(relative));
	}

	private static DataView grid(_Command editor)
	{
		return (DataView)((GridForm)editor).dataGrid1.DataSource;
	}

	private static DataRowView row(DataView view, string column, string value)
	{
		foreach (DataRowView r in view)
			if (r[column].ToString() == value)
				return r;
		return null;
	}

	[Fact]
	public void CommentBlockEditsTheCommentLines()
	{
		BlockEditor editor = (BlockEditor)edit("trout.fsh", "commentBlock");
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
		Assert.Contains("/common_name walleye ! renamed", save(editor, "fish/perch.fsh"));
	}

	[Fact]
	public void FixedStringOffersTheConfiguredChoices()
	{
		FixedStringEditor editor = (FixedStringEditor)edit("demo.prj", "output_frequency");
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

		length["Value"] = "many";
		Program.press(editor, "butOK");
		Assert.True(editor.Visible);
		Assert.NotNull(program.recorder.last(bassMessage.procedure.saveCommandFailed));

		length["Units"] = "y";
		length["Value"] = "2";
		Assert.Contains("/length_of_simulation length[y]=2 ! four months", save(editor, "projects/demo/demo.prj"));
	}

	[Fact]
	public void PlotsAreCheckedByAgeWeightOrLength()
	{
		_Command editor = edit("demo.prj", "summary_plots");
		DataView plots = grid(editor);
		Assert.Equal(true, row(plots, "Plot", "weight")["weight"]);
		Assert.Equal(false, row(plots, "Plot", "weight")["age"]);
		row(plots, "Plot", "population")["age"] = true;
		row(plots, "Plot", "concentration")["weight"] = false;
		Assert.Contains("/summary_plots weight(w); population(a)", save(editor, "projects/demo/demo.prj"));
	}

	[Fact]
	public void SpawningPeriodIsAPairOfMonths()
	{
		_Command editor = edit("pike.fsh", "spawning_period");
		DataTable period = (DataTable)((DataView)((GridForm)editor).dataGrid1.DataSource).Table;
		Assert.Equal("march", period.Rows[0]["begin month"]);
		period.Rows[0]["end month"] = "may";
		Assert.Contains("/spawning_period march-may ! after ice-out", save(editor, "fish/pike.fsh"));
	}

	[Fact]
	public void VariantCommandEditsLabelledValuesFormulasLogsAndTemperatures()
	{
		_Command editor = edit("trout.fsh", "physiological_parameters");
		DataView values = grid(editor);
		Assert.Equal("2", row(values, "Parameter", "cmax")["temperature"]);
		Assert.Equal("log", row(values, "Parameter", "k")["log"]);
		Assert.Equal("0.01*w", row(values, "Parameter", "respiration")["Value"]);
		row(values, "Parameter", "cmax")["Value"] = "0.4";
		row(values, "Parameter", "k")["Comments"] = "from kow";
		Assert.Contains("/physiological_parameters cmax(2)[-]=0.4 &", save(editor, "fish/trout.fsh"));
		Assert.Contains("    log(k[l/kg])=3.2; & ! from kow", File.ReadAllLines(program.folder.file("fish/trout.fsh")));
	}

	[Fact]
	public void NonfishCommandShowsBiomassOrTheStateVariables()
	{
		MetabGridForm editor = (MetabGridForm)edit("river.cmm", "phytoplankton");
		Assert.True(editor.getRadioButton2().Checked);
		DataView state = grid(editor);
		Assert.Null(row(state, "Parameter", "biomass"));
		row(state, "Parameter", "mean_weight")["Value"] = "0.001";
		Assert.Contains("/phytoplankton initial_biomass[g/m2]=1.2; mean_weight[-]=0.001; respiration[1/d]=0.05", save(editor, "community/river.cmm"));

		editor = (MetabGridForm)edit("lake.cmm", "zooplankton");
		Assert.True(editor.getRadioButton1().Checked);
		row(grid(editor), "Parameter", "biomass")["Value"] = "6";
		Assert.Contains("/zooplankton biomass[g/m2]=6 ! spring mean", save(editor, "community/lake.cmm"));
	}

	[Fact]
	public void NonfishBcfHasAValueForEachNonfishSpecies()
	{
		_Command editor = edit("pcb.prp", "nonfish_bcf");
		DataView bcf = grid(editor);
		Assert.Equal("literature values", editor.getCommandComment());
		Assert.Equal("1200", row(bcf, "Nonfish_bcf", "zooplankton")["Value"]);
		row(bcf, "Nonfish_bcf", "periphyton")["Value"] = "300";
		Assert.Contains("/nonfish_bcf bcf(zooplankton)[-]=1200; bcf(benthos)[-]=800; bcf(periphyton)[-]=300 ! literature values",
			save(editor, "property/pcb.prp"));
	}
}
