/*
 * Builds a form around one DataGrid and styles it for different parameter tables, plus a comment
 * box that stands in for the command's comment. Each set...Style method builds a
 * DataGridTableStyle whose MappingName names the bound table and whose column styles name that
 * table's columns. It then adds the style to dataGrid1.TableStyles, where the grid uses it once a
 * source with a matching name is bound through setDataViewGridBinding. The methods differ in what
 * they remove first: some clear every style, some replace only a style with the same name, and
 * some only add. The grid's last mouse-down point is kept in pt.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BASS_Interfaces;
using System.Data;

namespace BASS_FORM_LIBRARY
{
	public partial class GridForm : BASS_FORM_LIBRARY._Command
	{
		/// <summary>
		/// The grid that every style method configures; it is public, so callers can bind it and
		/// read it directly as well as through the get/set methods.
		/// </summary>
		public DataGrid dataGrid1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Caption for txtComment; setVisibleOfComment shows and hides it together with the box.
		/// </summary>
		private System.Windows.Forms.Label lblComment;
		/// <summary>
		/// Designer-created timer owned by components, with a 10 ms interval set in
		/// InitializeComponent.
		/// </summary>
		public System.Windows.Forms.Timer timer1;
		/// <summary>
		/// Last mouse-down position, in coordinates relative to dataGrid1 rather than to the form;
		/// the default (0,0) until the first click.
		/// </summary>
		public System.Drawing.Point pt;
		/// <summary>
		/// Holds the command comment that setCommandComment writes and getCommandComment reads;
		/// protected so derived forms can reach it.
		/// </summary>
		protected System.Windows.Forms.TextBox txtComment;

		//	**********************************************
		//	***  CONSTRUCTOR
		public GridForm()
		{
			//	Required for Windows Form Designer support
			InitializeComponent();
		}
		//	**********************************************
		public DataView getDataTableFromGrid()
		{
			// The explicit cast yields null if no source is bound, and throws InvalidCastException
			// if the source is anything other than a DataView, such as a bare DataTable.
			DataView dv = (DataView)dataGrid1.DataSource;
			return dv;
		}
		//	**********************************************
		public void setDataViewGridBinding(DataView dv)
		{
			// The grid picks the table style whose MappingName equals the name of the bound view's
			// table, so the matching set...Style call decides how these columns are shown.
			dataGrid1.DataSource = dv;
		}
		//	**********************************************
		//	This method takes plot names and uses them
		//	in the grid's display
		public void setPlotCheckBoxStyle(string[] colNames, string mappingName)
		{
			// The style only applies to a table whose name equals mappingName; the grid's style
			// collection rejects a second style with the same mapping name, so this method must
			// not be called twice for one name without clearing first.
			DataGridTableStyle ts1 = new DataGridTableStyle();
			ts1.MappingName = mappingName;
			DataGridTableStyle ts2 = new DataGridTableStyle();
			ts2.MappingName = mappingName;
	 
			//	Plot	--	disable the plot name column
			DataGridTextBoxColumn nameCol = new DataGridTextBoxColumn();
			// The plot name is read-only so each row stays tied to its plot, while the check boxes
			// beside it stay editable.
			nameCol.MappingName = "Plot";
			nameCol.HeaderText = "Plot";
			nameCol.ReadOnly = true;
			nameCol.Width = 100;
			ts1.GridColumnStyles.Add(nameCol);

			// One check-box column per name, in array order; for colNames {"A","B"} the grid shows
			// Plot, A, B, Comments, at widths 100, 50, 50 and 200.
			foreach (string colName in colNames)
			{
				// TrueValue and FalseValue are true and false, and AllowNull is off, so a cell
				// toggles between two states only and never shows the indeterminate third state.
				DataGridColumnStyle boolCol = new DataGridBoolColumn();
				boolCol.MappingName = colName;
				boolCol.HeaderText = colName;
				((DataGridBoolColumn)boolCol).TrueValue = true;
				((DataGridBoolColumn)boolCol).FalseValue = false;
				((DataGridBoolColumn)boolCol).AllowNull = false;
				boolCol.Width = 50;
				ts1.GridColumnStyles.Add(boolCol);
			}

			// The Comments column is plain editable text and always comes last.
			DataGridColumnStyle commentCol = new DataGridTextBoxColumn();
			commentCol.MappingName = "Comments";
			commentCol.HeaderText = "Comments";
			commentCol.Width = 200;
			ts1.GridColumnStyles.Add(commentCol);

			// Added without removing anything, so styles from earlier calls stay in the
			// collection.
			dataGrid1.TableStyles.Add(ts1);
		}
		//	****************************************************
		//	This method takes plot names and uses them
		//	in the grid's display.  This grid differs in that the value column has
		//	a combo-box with the given choices
		public void setPlotCustomStyle(string[] comboBoxVals, string mappingName)
		{
			// Same layout idea as setPlotCheckBoxStyle, but with a single choice column named
			// Value in place of one check box per name.
			DataGridTableStyle cs = new DataGridTableStyle();
			cs.MappingName = mappingName;
	 
			//	Plot	--	disable the plot name column
			DataGridTextBoxColumn nameCol = new DataGridTextBoxColumn();
			nameCol.MappingName = "Plot";
			nameCol.HeaderText = "Plot";
			nameCol.ReadOnly = true;
			nameCol.Width = 100;
			cs.GridColumnStyles.Add(nameCol);

			// The Value column is added to the style before its list is filled; the list is
			// reached through the column object, so the order does not matter.
			DataGridComboBoxColumn valCol = new DataGridComboBoxColumn();
			valCol.MappingName = "Value";
			valCol.HeaderText = "Value";
			valCol.Width = 100;
			cs.GridColumnStyles.Add(valCol);
			valCol.ColumnComboBox.Items.Clear();
			// The empty item goes first so a cell can be set back to no choice; for comboBoxVals
			// {"x","y"} the list reads "", "x", "y".
			valCol.ColumnComboBox.Items.Add("");
			valCol.ColumnComboBox.Items.AddRange(comboBoxVals);
			// DropDownList style limits the cell to the listed items, so free text cannot be
			// typed.
			valCol.ColumnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

			DataGridColumnStyle commentCol = new DataGridTextBoxColumn();
			commentCol.MappingName = "Comments";
			commentCol.HeaderText = "Comments";
			commentCol.Width = 200;
			cs.GridColumnStyles.Add(commentCol);

			dataGrid1.TableStyles.Add(cs);
		}
		//	****************************************************
		//	*****
		//	use for the EcologicalParameters form.
		public void setEcologicalParametersGridStyle(string[] comboBoxVals, bassDataTable bdt, string mappingName)
		{
			// Columns appear in the order Parameter, Units, Log, temperature, =, Value, Comments;
			// each MappingName must match a column name of the bound table, including case.
			DataGridTableStyle cs = new DataGridTableStyle();
			cs.MappingName = mappingName;

			// Parameter  
			DataGridTextBoxColumn nameCol = new DataGridTextBoxColumn();
			nameCol.MappingName = "Parameter";
			nameCol.HeaderText = "Parameter";
			nameCol.ReadOnly = true;
			// An empty NullText shows DBNull cells as blank rather than the grid's default null
			// text.
			nameCol.NullText = string.Empty;
			nameCol.Width = 100;
			cs.GridColumnStyles.Add(nameCol);

			// Units
			DataGridTextBoxColumn unitsCol = new DataGridTextBoxColumn();
			unitsCol.MappingName = "Units";
			unitsCol.HeaderText = "Units";
			unitsCol.NullText = string.Empty;			
			unitsCol.Width = 50;
			cs.GridColumnStyles.Add(unitsCol);

			// Log	--	select from a combo-box
			DataGridComboBoxColumn logCol = new DataGridComboBoxColumn();
			logCol.MappingName = "log";
			logCol.HeaderText = "Log";
			logCol.Width = 50;
			cs.GridColumnStyles.Add(logCol);
			// Same list as in setPlotCustomStyle: an empty first item, then comboBoxVals,
			// restricted to those items.
			logCol.ColumnComboBox.Items.Clear();
			logCol.ColumnComboBox.Items.Add("");
			logCol.ColumnComboBox.Items.AddRange(comboBoxVals);
			logCol.ColumnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;


			DataGridColumnStyle tempCol = new DataGridTextBoxColumn();
			tempCol.MappingName = "temperature";
			tempCol.HeaderText = "temperature";
			tempCol.Width = 50;
			tempCol.NullText = string.Empty;
			cs.GridColumnStyles.Add(tempCol);

			// =
			DataGridColumnStyle eqCol = new DataGridTextBoxColumn();
			// The "=" column is read-only and only 25 wide; it sits between the inputs and Value.
			eqCol.MappingName = "=";
			eqCol.HeaderText = "=";
			eqCol.Width = 25;
			eqCol.NullText = string.Empty;
			eqCol.ReadOnly = true;
			cs.GridColumnStyles.Add(eqCol);

			// Value
			DataGridColumnStyle btCol = new DataGridTextBoxColumn();
			btCol.MappingName = "Value";
			btCol.HeaderText = "Value";
			btCol.Width = 150;
			btCol.NullText = string.Empty;
			cs.GridColumnStyles.Add(btCol);

			//	Comments
			btCol = new DataGridTextBoxColumn();
			btCol.MappingName = "Comments";
			btCol.HeaderText = "Comments";
			btCol.NullText = string.Empty;
			btCol.Width = 150;
			cs.GridColumnStyles.Add(btCol);
			
			//	now set the grid with this style.
			this.dataGrid1.TableStyles.Add(cs);
		}
		//	****************************************************
		public void setLengthOfSimGridStyle(string mappingName)
		{
			// Every existing style is removed, not just one with this name, so after this call
			// only this style is present.
			if (this.dataGrid1.TableStyles.Count > 0)
				this.dataGrid1.TableStyles.Clear();

			DataGridTableStyle cs = new DataGridTableStyle();
			cs.MappingName = mappingName;

			// Parameter  
			DataGridTextBoxColumn nameCol = new DataGridTextBoxColumn();
			nameCol.MappingName = "Parameter";
			nameCol.HeaderText = "Parameter";
			nameCol.ReadOnly = true;
			nameCol.NullText = string.Empty;
			// Wider Parameter column (135) than the variant-command layout, since this table has
			// no Log, "=" or Use File columns.
			nameCol.Width = 135;
			cs.GridColumnStyles.Add(nameCol);

			// Units
			DataGridTextBoxColumn unitsCol = new DataGridTextBoxColumn();
			unitsCol.MappingName = "Units";
			unitsCol.HeaderText = "Units";
			unitsCol.NullText = string.Empty;			
			unitsCol.Width = 100;
			cs.GridColumnStyles.Add(unitsCol);

			// Value
			DataGridColumnStyle btCol = new DataGridTextBoxColumn();
			btCol.MappingName = "Value";
			btCol.HeaderText = "Value";
			btCol.Width = 100;
			btCol.NullText = string.Empty;
			cs.GridColumnStyles.Add(btCol);

			//	Comments
			btCol = new DataGridTextBoxColumn();
			btCol.MappingName = "Comments";
			btCol.HeaderText = "Comments";
			btCol.NullText = string.Empty;
			btCol.Width = 100;
			cs.GridColumnStyles.Add(btCol);
			
			//	now set the grid with this style.
			this.dataGrid1.TableStyles.Add(cs);
		}
		//	**********************************************
		public void setInitialConditionGridStyle()
		{
			// Clears every style, including ones set by other methods, so a form that needs other
			// styles must set them again after this.
			dataGrid1.TableStyles.Clear();	//	danger!!  

			// Two styles: "Vector" for the parent rows and "VectorVals" for the child value rows,
			// each applied when the grid shows a table with that name.
			DataGridTableStyle vectorTableStyle = new DataGridTableStyle();
			vectorTableStyle.MappingName = "Vector";

			// Vector Name
			DataGridComboBoxColumn combo = new DataGridComboBoxColumn();
			combo.MappingName = "VectorName";
			combo.HeaderText = "Vector Name";
			// The vector name combo is read-only and gets no list items here, so it only displays
			// the name.
			combo.ReadOnly = true;
			combo.Width = 120;
			combo.NullText = string.Empty;
			vectorTableStyle.GridColumnStyles.Add(combo);
			
			// Units
			DataGridTextBoxColumn commentCol =	new DataGridTextBoxColumn();
			commentCol.MappingName = "Units";
			commentCol.HeaderText = "Units";
			commentCol.NullText = string.Empty;			
			commentCol.Width = 100;
			vectorTableStyle.GridColumnStyles.Add(commentCol);

			commentCol = new DataGridTextBoxColumn();
			commentCol.MappingName = "Comments";
			commentCol.HeaderText = "Comments";
			commentCol.NullText = string.Empty;
			commentCol.Width = 150;
			vectorTableStyle.GridColumnStyles.Add(commentCol);
	
			dataGrid1.TableStyles.Add(vectorTableStyle);


			//	TABLE 2
			DataGridTableStyle vectorValuesTableStyle = new DataGridTableStyle();
			vectorValuesTableStyle.MappingName = "VectorVals"; 
			
			DataGridTextBoxColumn valCol = new DataGridTextBoxColumn();
			valCol.MappingName = "Value";
			valCol.HeaderText = "Value";
			valCol.NullText = string.Empty;
			vectorValuesTableStyle.GridColumnStyles.Add(valCol);

			// Sorting is off so clicking the Value header cannot reorder the child rows; their row
			// order stays as stored.
			vectorValuesTableStyle.AllowSorting = false;
			
			dataGrid1.TableStyles.Add(vectorValuesTableStyle);

			try
			{
				// Expand(-1) opens the child-table links on every row, so the user sees the links
				// to the values without clicking each plus sign.
				dataGrid1.Expand(-1);
			}
			catch (ArgumentException)
			{
				//	nothing to expand.
			}
		}
		//	******************************************************
		/// <summary>
		///	For the Metabolism Service Provide - Command.
		/// </summary>
		public void setMetabolismGridStyle()
		{	
			// Like setInitialConditionGridStyle, this removes every style first, leaving only
			// "LethalityTable".
			dataGrid1.TableStyles.Clear();

			DataGridTableStyle vectorTableStyle = new DataGridTableStyle();
			vectorTableStyle.MappingName = "LethalityTable";

			// Fish
			DataGridTextBoxColumn textBoxCol = new DataGridTextBoxColumn();
			textBoxCol.MappingName = "Fish";
			// Each header reuses its MappingName, so renaming a mapping also renames the header.
			textBoxCol.HeaderText = textBoxCol.MappingName;
			textBoxCol.NullText = string.Empty;			
			textBoxCol.Width = 120;
			vectorTableStyle.GridColumnStyles.Add(textBoxCol);

			DataGridTextBoxColumn unitsCol = new DataGridTextBoxColumn();
			unitsCol.MappingName = "Units";
			unitsCol.HeaderText = unitsCol.MappingName;
			unitsCol.NullText = string.Empty;			
			unitsCol.Width = 120;
			vectorTableStyle.GridColumnStyles.Add(unitsCol);

			// Value
			DataGridColumnStyle btCol = new DataGridTextBoxColumn();
			btCol.MappingName = "Value";
			btCol.HeaderText = btCol.MappingName;			
			btCol.Width = 120;
			vectorTableStyle.GridColumnStyles.Add(btCol);

			// Daughter Product
			DataGridComboBoxColumn combo = new DataGridComboBoxColumn();
			// The mapping name contains a space and must match the table column "Daughter Product"
			// exactly; no items and no width are set here, so the combo column gets its list and
			// width elsewhere or keeps its defaults.
			combo.MappingName = "Daughter Product";
			combo.HeaderText = combo.MappingName;		
			vectorTableStyle.GridColumnStyles.Add(combo);

			//Comment
			DataGridColumnStyle commentCol = new DataGridTextBoxColumn();
			commentCol.MappingName = "Comments";
			commentCol.HeaderText = commentCol.MappingName;
			commentCol.Width = 120;
			vectorTableStyle.GridColumnStyles.Add(commentCol);
			dataGrid1.TableStyles.Add(vectorTableStyle);
		}
		//	******************************************************
		public void setVCGSCommunityState(string[] comboBoxVals, bassDataTable bdt, string mappingName)
		{
			// Unlike setVariantCommandGridStyle, this always adds the Log and temperature columns,
			// whatever the table holds.
			DataGridTableStyle ts = new DataGridTableStyle();
			ts.MappingName = mappingName;

			//	log - need to select from a combo-box: log state or not
			DataGridComboBoxColumn logCol = new DataGridComboBoxColumn();
			logCol.MappingName = "log";
			logCol.HeaderText = "Log";
			logCol.Width = 50;
			// Log is the first column here, before Parameter.
			ts.GridColumnStyles.Add(logCol);
			


			DataGridTextBoxColumn nameCol = new DataGridTextBoxColumn();
			nameCol.MappingName = "Parameter";
			nameCol.HeaderText = "Parameter";
			nameCol.ReadOnly = true;
			nameCol.NullText = string.Empty;
			nameCol.Width = 100;
			ts.GridColumnStyles.Add(nameCol);

			// Units
			DataGridTextBoxColumn unitsCol = new DataGridTextBoxColumn();
			unitsCol.MappingName = "Units";
			unitsCol.HeaderText = "Units";
			unitsCol.NullText = string.Empty;
			unitsCol.Width = 50;
			ts.GridColumnStyles.Add(unitsCol);

			

			// The list is filled after the column is already in the style; the column object is
			// shared, so the grid still sees the items.
			logCol.ColumnComboBox.Items.Clear();
			logCol.ColumnComboBox.Items.Add("");
			logCol.ColumnComboBox.Items.AddRange(comboBoxVals);
			logCol.ColumnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

			//	entering a numeric value for temperature
			DataGridTextBoxColumn tempCol = new DataGridTextBoxColumn();
			tempCol.MappingName = "temperature";
			tempCol.HeaderText = "temperature";
			tempCol.Width = 80;
			tempCol.NullText = string.Empty;
			ts.GridColumnStyles.Add(tempCol);

			// =
			DataGridColumnStyle eqCol = new DataGridTextBoxColumn();
			eqCol.MappingName = "=";
			eqCol.HeaderText = "=";
			eqCol.Width = 25;
			eqCol.NullText = string.Empty;
			eqCol.ReadOnly = true;
			ts.GridColumnStyles.Add(eqCol);

			// Value
			DataGridColumnStyle btCol = new DataGridTextBoxColumn();
			btCol.MappingName = "Value";
			btCol.HeaderText = "Value";
			btCol.Width = 150;
			btCol.NullText = string.Empty;
			ts.GridColumnStyles.Add(btCol);

			//	Use File	--	need a checkbox
			DataGridBoolColumn boolCol2 = new DataGridBoolColumn();
			// A check box holding strictly true or false, like the plot check boxes.
			boolCol2.MappingName = "Use File";
			boolCol2.HeaderText = "Use File";
			boolCol2.TrueValue = true;
			boolCol2.FalseValue = false;
			boolCol2.AllowNull = false;
			boolCol2.Width = 80;
			ts.GridColumnStyles.Add(boolCol2);

			//	Comments
			btCol = new DataGridTextBoxColumn();
			btCol.MappingName = "Comments";
			btCol.HeaderText = "Comments";
			btCol.NullText = string.Empty;
			btCol.Width = 150;
			ts.GridColumnStyles.Add(btCol);
			//	replace any existing style with the same mapping name
			if (this.dataGrid1.TableStyles.Contains(mappingName))
			{
				// Removing the old style first avoids the collection rejecting a second style with
				// the same mapping name.
				DataGridTableStyle ss = dataGrid1.TableStyles[mappingName];
				this.dataGrid1.TableStyles.Remove(ss);
			}
			this.dataGrid1.TableStyles.Add(ts);
		}
		//	**********************************************
		public void setVCGSForcingFunction(string[] comboBoxVals, bassDataTable bdt, string mappingName)
		{
			// Builds the full variant style first, then strips the Log and temperature columns
			// from it.
			this.setVariantCommandGridStyle(comboBoxVals,bdt,mappingName);	//	this creates the DataGrid

			// Indexing by name works because setVariantCommandGridStyle always adds a style with
			// mappingName to dataGrid1.
			DataGridTableStyle ts = dataGrid1.TableStyles[mappingName];

			//	log - need to select from a combo-box: log state or not
			DataGridColumnStyle logCol = ts.GridColumnStyles["log"];
			if (ts.GridColumnStyles.Contains("log"))
				ts.GridColumnStyles.Remove(logCol);
			// temperature exists only when mappingName is "physiological_parameters", so for other
			// names nothing is removed here.
			DataGridColumnStyle tempCol = ts.GridColumnStyles["temperature"];
			if (ts.GridColumnStyles.Contains("temperature"))
				ts.GridColumnStyles.Remove(tempCol);
			// The grid takes a style's columns when the style is added, so it is added again
			// without the two.
			dataGrid1.TableStyles.Remove(ts);
			// After the re-add, the style holds no Log or temperature column for the grid to use.
			dataGrid1.TableStyles.Add(ts);
		}
		//	**********************************************
		public void setVariantCommandGridStyle(string[] comboBoxVals, bassDataTable bdt, string mappingName)
		{
			// Convenience overload that targets this form's own grid.
			this.setVariantCommandGridStyle(comboBoxVals, bdt, mappingName, this.dataGrid1);
		}
		/// <summary>
		/// Variant layout for command tables, with column order Log, Parameter, Units, temperature,
		/// =, Value, Use File, Comments, where Log and temperature are optional; it works on any
		/// DataGrid passed in.
		/// </summary>
		public void setVariantCommandGridStyle(string[] comboBoxVals, bassDataTable bdt, string mappingName, DataGrid myGrid)
		{
			DataGridTableStyle ts = new DataGridTableStyle();
			ts.MappingName = mappingName;

			//	log - need to select from a combo-box: log state or not
			DataGridComboBoxColumn logCol = new DataGridComboBoxColumn();
			// Log is shown only when the table bdt actually has a "log" column; otherwise logCol
			// is built but never added to the style.
			if (bdt.Columns.Contains("log"))
			{
				logCol.MappingName = "log";
				logCol.HeaderText = "Log";
				logCol.Width = 50;
				ts.GridColumnStyles.Add(logCol);
			}

			//	Parameter	--	non-editable
			DataGridTextBoxColumn nameCol = new DataGridTextBoxColumn();
			nameCol.MappingName = "Parameter";
			nameCol.HeaderText = "Parameter";
			nameCol.ReadOnly = true;
			nameCol.NullText = string.Empty;
			// The Parameter column is 140 wide here, against 100 in the community-state layout.
			nameCol.Width = 140;
			ts.GridColumnStyles.Add(nameCol);

			// Units
			DataGridTextBoxColumn unitsCol = new DataGridTextBoxColumn();
			unitsCol.MappingName = "Units";
			unitsCol.HeaderText = "Units";
			unitsCol.NullText = string.Empty;
			unitsCol.Width = 50;
			ts.GridColumnStyles.Add(unitsCol);

			// The list is filled whether or not the column was added; if it was not, the items
			// have no effect.
			logCol.ColumnComboBox.Items.Clear();
			logCol.ColumnComboBox.Items.Add("");
			logCol.ColumnComboBox.Items.AddRange(comboBoxVals);
			logCol.ColumnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

			//	this is the Physiological parameters service provider
			if (mappingName.Equals("physiological_parameters"))
			{
				//	entering a numeric value for temperature
				DataGridTextBoxColumn tempCol = new DataGridTextBoxColumn();
				tempCol.MappingName = "temperature";
				tempCol.HeaderText = "temperature";
				tempCol.Width = 80;
				tempCol.NullText = string.Empty;
				ts.GridColumnStyles.Add(tempCol);
			}
			
			// =
			DataGridColumnStyle eqCol = new DataGridTextBoxColumn();
			eqCol.MappingName = "=";
			eqCol.HeaderText = "=";
			eqCol.Width = 25;
			eqCol.NullText = string.Empty;
			eqCol.ReadOnly = true;
			ts.GridColumnStyles.Add(eqCol);

			// Value
			DataGridColumnStyle btCol = new DataGridTextBoxColumn();
			btCol.MappingName = "Value";
			btCol.HeaderText = "Value";
			btCol.Width = 150;
			btCol.NullText = string.Empty;
			ts.GridColumnStyles.Add(btCol);

			//	Use File	--	need a checkbox
			DataGridBoolColumn boolCol2 = new DataGridBoolColumn();
			boolCol2.MappingName = "Use File";
			boolCol2.HeaderText = "Use File";
			boolCol2.TrueValue = true;
			boolCol2.FalseValue = false;
			boolCol2.AllowNull = false;
			boolCol2.Width = 80;
			ts.GridColumnStyles.Add(boolCol2);

			//	Comments
			btCol = new DataGridTextBoxColumn();
			btCol.MappingName = "Comments";
			btCol.HeaderText = "Comments";
			btCol.NullText = string.Empty;
			btCol.Width = 150;
			ts.GridColumnStyles.Add(btCol);
			//	replace any existing style with the same mapping name
			if (myGrid.TableStyles.Contains(mappingName))
			{
				// Only a style with the same mapping name is replaced; styles for other tables in
				// myGrid are left in place.
				DataGridTableStyle ss = myGrid.TableStyles[mappingName];
				myGrid.TableStyles.Remove(ss);
			}
			myGrid.TableStyles.Add(ts);
		}
		//	**********************************************
		public void MyComboValueChanged(int rowChanging, object newValue)
		{
		}
		//	**********************************************
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base class then releases the controls it owns.
			base.Dispose( disposing );
		}
		//	**********************************************
		//	**********************************************
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.lblComment = new System.Windows.Forms.Label();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// lblSource
			// 
			this.lblSource.Name = "lblSource";
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(376, 354);
			this.butOK.Name = "butOK";
			// 
			// butCancel
			// 
			this.butCancel.Location = new System.Drawing.Point(464, 354);
			this.butCancel.Name = "butCancel";
			// 
			// dataGrid1
			// 
			this.dataGrid1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.dataGrid1.DataMember = "";
			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.Location = new System.Drawing.Point(16, 80);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.Size = new System.Drawing.Size(512, 266);
			this.dataGrid1.TabIndex = 3;
			this.dataGrid1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGrid1_MouseDown);
			this.dataGrid1.Navigate += new System.Windows.Forms.NavigateEventHandler(this.dataGrid1_Navigate);
			// 
			// lblComment
			// 
			this.lblComment.Location = new System.Drawing.Point(16, 40);
			this.lblComment.Name = "lblComment";
			this.lblComment.Size = new System.Drawing.Size(56, 16);
			this.lblComment.TabIndex = 6;
			this.lblComment.Text = "Comment:";
			// 
			// txtComment
			// 
			this.txtComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtComment.Location = new System.Drawing.Point(80, 40);
			this.txtComment.Name = "txtComment";
			this.txtComment.Size = new System.Drawing.Size(448, 20);
			this.txtComment.TabIndex = 5;
			this.txtComment.Text = "";
			// 
			// timer1
			// 
			this.timer1.Interval = 10;
			// 
			// GridForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(544, 392);
			this.Controls.Add(this.lblComment);
			this.Controls.Add(this.txtComment);
			this.Controls.Add(this.dataGrid1);
			this.Name = "GridForm";
			this.Load += new System.EventHandler(this.GridForm_Load);
			this.Controls.SetChildIndex(this.lblSource, 0);
			this.Controls.SetChildIndex(this.butOK, 0);
			this.Controls.SetChildIndex(this.butCancel, 0);
			this.Controls.SetChildIndex(this.dataGrid1, 0);
			this.Controls.SetChildIndex(this.txtComment, 0);
			this.Controls.SetChildIndex(this.lblComment, 0);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		//	**********************************************
		private void GridForm_Load(object sender, System.EventArgs e)
		{
		}
		//	**********************************************
		public override void setCommandComment(string cmdComment) {	this.txtComment.Text = cmdComment;	}
		/// <summary>
		/// Returns whatever the box holds, so text the user typed after setCommandComment is
		/// returned too.
		/// </summary>
		public override string getCommandComment() { return this.txtComment.Text; }
		//	**********************************************
		/// <summary>
		///	Helps to position the datagrid
		/// </summary>
		public void setWindowWidth(int width) { this.Width = width; }
		/// <summary>
		/// Width is the whole form's outer width, borders included, not the client area.
		/// </summary>
		public int getWindowWidth() { return this.Width; }
		//	**********************************************
		private void dataGrid1_Navigate(object sender, NavigateEventArgs ne)
		{
		}
		/// <summary>
		/// Keeps the point last clicked in the grid.
		/// </summary>
		private void dataGrid1_MouseDown(object sender, MouseEventArgs e)
		{
			// e.X and e.Y are relative to the grid, which is the coordinate space DataGrid.HitTest
			// expects.
			pt = new Point(e.X, e.Y);
		}
		//	*****
		enum months
		{
			/// <summary>
			/// Numbering starts at 1, so the values run from 1 for january to 12 for december.
			/// </summary>
			january=1,
			february,
			march,
			april,
			may,
			june,
			july,
			august,
			september,
			october,
			november,
			december
		}
		/// <summary>
		/// Cached Type, so Enum.GetNames can read the month names in setSpawningPeriodStyle.
		/// </summary>
		private Type monthnames = typeof(months);
		/// <summary>
		/// Replaces every existing style with one "spawning_period" style holding two month
		/// pickers.
		/// </summary>
		public void setSpawningPeriodStyle()
		{
			dataGrid1.TableStyles.Clear();

			DataGridTableStyle spawningTableStyle = new DataGridTableStyle();
			spawningTableStyle.MappingName = "spawning_period";

			// Enum.GetNames lists the names in value order, so both lists read january through
			// december, in lower case, with no empty first item.
			spawningTableStyle.GridColumnStyles.Add(makeComboBoxColumn("begin month", "Begin Month", System.Enum.GetNames(monthnames), string.Empty, 100));
			spawningTableStyle.GridColumnStyles.Add(makeComboBoxColumn("end month", "End Month", System.Enum.GetNames(monthnames), string.Empty, 100));
	
			dataGrid1.TableStyles.Add(spawningTableStyle);
		}
		//	************************************************************
		protected DataGridTextBoxColumn makeTextBoxColumn(string mappingName, string headerText, bool readOnly, string nullText, int width)
		{
			// -1 means "use the default", which gives a width of 100; any other value, including
			// 0, is used as given.
			if (width == -1) width = 100;

			DataGridTextBoxColumn vitTexCol = new DataGridTextBoxColumn();
			vitTexCol.MappingName = mappingName;
			vitTexCol.HeaderText = headerText;
			vitTexCol.NullText = nullText;
			vitTexCol.ReadOnly = readOnly;
			vitTexCol.Width = width;

			return vitTexCol;
		}
		//	*****
		protected DataGridComboBoxColumn makeComboBoxColumn(string mappingName, string headerText, string[] vals, string nullText, int width)
		{
			// Same -1 default of 100 as makeTextBoxColumn.
			if (width == -1) width = 100;

			DataGridComboBoxColumn vitCol = new DataGridComboBoxColumn();
			vitCol.MappingName = mappingName;
			// Items are added without clearing the list first and without a leading empty entry,
			// and the drop-down style is left at its default, unlike the hand-built Log columns.
			vitCol.ColumnComboBox.Items.AddRange(vals);	// give it a selection of values
			vitCol.NullText = nullText;
			vitCol.Width = width;
			vitCol.HeaderText = headerText;
			return vitCol;
		}
		//	*****
		/// <summary>
		///	Many of the plot options use the comment box so that the user can enter
		///	comments instead of titles.
		/// </summary>
		public void setVisibleOfComment(bool show)
		{
			// Label and box are switched together, so the caption never shows without its box.
			this.txtComment.Visible = show;
			this.lblComment.Visible = show;
		}
	}
}
