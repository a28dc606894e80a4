/*
 * A Windows Forms command editor, derived from _Command, with two tabs: a grid of parameter rows
 * bound to a DataView, and a diet editor. The caller supplies the data through setters:
 * setClassListData for the class ranges, setDietTable and setMonthHash for the diet data, and the
 * grid binding and style methods. It reads edits back through getters that return the live tables,
 * grids and buttons. The diet grid's month columns are found by hit-testing the last mouse-down
 * point (pt) and mapping the column index through monthHash. Splitting or removing a month range
 * changes DietTable rows for the class selected in lstRanges, then clicks the refresh button.
 * setDietTable and setMonthHash must therefore be called before either button is used.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using BASS_Interfaces;

namespace BASS_FORM_LIBRARY
{
	public partial class EcoParamEditor : _Command
	{
		private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tbEco;
        private System.Windows.Forms.TabPage tbDiet;
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.TextBox txtComment;
        private System.Windows.Forms.DataGrid dataGrid1;
        private System.Windows.Forms.Button butRemove;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboClassType;
        private System.Windows.Forms.Button butAddRange;
        private System.Windows.Forms.ListBox lstRanges;
        private System.Windows.Forms.DataGrid dgDietEditor;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtUnits;
        private System.Windows.Forms.Button butSplitTime;
        /// <summary>
        /// Class ranges with at least Min and MinDashMax columns. setClassListData replaces it with
        /// a new table, so a reference taken earlier through getClassRangeTable stops tracking the
        /// list.
        /// </summary>
        private System.Data.DataTable RangeTable;
        private System.Windows.Forms.Button butEdit;
        private System.Windows.Forms.Button butSort;
        /// <summary>
        /// Diet rows keyed by MonthRange, BegMonth, EndMonth and fkMinDashMax. The same object is
        /// passed to the AddRange and DateRangeEditor dialogs.
        /// </summary>
        private System.Data.DataTable DietTable;
        private System.Collections.Hashtable monthHash;
        private System.Windows.Forms.Button butRemMonthRange;
        /// <summary>
        /// The enum type used by getMonthNumValue and getMonthName to convert between lowercase
        /// month names and the numbers 1 to 12.
        /// </summary>
        private System.Type monthnames = typeof(months);
        /// <summary>
        /// Last mouse-down point in dgDietEditor, in grid coordinates. It stays at (0,0) until the
        /// grid is first clicked, so a split or remove before any click hit-tests the grid's
        /// top-left corner.
        /// </summary>
        private System.Drawing.Point pt;
        private System.Windows.Forms.Button butAddAFish;
        private System.Windows.Forms.Button butRemovePrey;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// InitializeComponent runs first so that cboClassType exists before its list is bound
		/// below.
		/// </summary>
		public EcoParamEditor() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			System.Collections.ArrayList vals = new System.Collections.ArrayList();
			vals.Add(new ageweightlength("age","a"));
			vals.Add(new ageweightlength("weight","w"));
			vals.Add(new ageweightlength("length","l"));
			// Binding a DataSource replaces the items set in the designer. ValueMember makes
			// SelectedValue the short name "a", "w" or "l".
			cboClassType.DataSource = vals;
			cboClassType.DisplayMember = "LongName";
			cboClassType.ValueMember = "ShortName";
		}

		/// <summary>
		/// setMonthHash must be called before a month range is split or removed, since both look up
		/// grid columns in this table.
		/// </summary>
		public void setMonthHash(Hashtable h){
			this.monthHash = h;
		}

        #region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tbEco = new System.Windows.Forms.TabPage();
            this.dataGrid1 = new System.Windows.Forms.DataGrid();
            this.tbDiet = new System.Windows.Forms.TabPage();
            this.butRemovePrey = new System.Windows.Forms.Button();
            this.butRemMonthRange = new System.Windows.Forms.Button();
            this.butSplitTime = new System.Windows.Forms.Button();
            this.txtUnits = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.dgDietEditor = new System.Windows.Forms.DataGrid();
            this.butRemove = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.cboClassType = new System.Windows.Forms.ComboBox();
            this.butAddRange = new System.Windows.Forms.Button();
            this.lstRanges = new System.Windows.Forms.ListBox();
            this.butSort = new System.Windows.Forms.Button();
            this.butEdit = new System.Windows.Forms.Button();
            this.butAddAFish = new System.Windows.Forms.Button();
            this.lblComment = new System.Windows.Forms.Label();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.tabControl1.SuspendLayout();
            this.tbEco.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            this.tbDiet.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgDietEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSource
            // 
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new System.Drawing.Size(696, 24);
            // 
            // butOK
            // 
            this.butOK.Location = new System.Drawing.Point(576, 432);
            this.butOK.Name = "butOK";
            this.butOK.Click += new System.EventHandler(this.butOK_Click);
            // 
            // butCancel
            // 
            this.butCancel.Location = new System.Drawing.Point(656, 432);
            this.butCancel.Name = "butCancel";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tbEco);
            this.tabControl1.Controls.Add(this.tbDiet);
            this.tabControl1.Location = new System.Drawing.Point(8, 96);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(704, 328);
            this.tabControl1.TabIndex = 8;
            // 
            // tbEco
            // 
            this.tbEco.Controls.Add(this.dataGrid1);
            this.tbEco.Location = new System.Drawing.Point(4, 22);
            this.tbEco.Name = "tbEco";
            this.tbEco.Size = new System.Drawing.Size(704, 302);
            this.tbEco.TabIndex = 0;
            this.tbEco.Text = "Ecological Parameters";
            // 
            // dataGrid1
            // 
            this.dataGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGrid1.DataMember = "";
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(8, 8);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.Size = new System.Drawing.Size(688, 288);
            this.dataGrid1.TabIndex = 0;
            // 
            // tbDiet
            // 
            this.tbDiet.Controls.Add(this.butRemovePrey);
            this.tbDiet.Controls.Add(this.butRemMonthRange);
            this.tbDiet.Controls.Add(this.butSplitTime);
            this.tbDiet.Controls.Add(this.txtUnits);
            this.tbDiet.Controls.Add(this.label2);
            this.tbDiet.Controls.Add(this.dgDietEditor);
            this.tbDiet.Controls.Add(this.butRemove);
            this.tbDiet.Controls.Add(this.label1);
            this.tbDiet.Controls.Add(this.cboClassType);
            this.tbDiet.Controls.Add(this.butAddRange);
            this.tbDiet.Controls.Add(this.lstRanges);
            this.tbDiet.Controls.Add(this.butSort);
            this.tbDiet.Controls.Add(this.butEdit);
            this.tbDiet.Controls.Add(this.butAddAFish);
            this.tbDiet.Location = new System.Drawing.Point(4, 22);
            this.tbDiet.Name = "tbDiet";
            this.tbDiet.Size = new System.Drawing.Size(696, 302);
            this.tbDiet.TabIndex = 1;
            this.tbDiet.Text = "Diet Editor";
            this.tbDiet.Click += new System.EventHandler(this.tbDiet_Click);
            // 
            // butRemovePrey
            // 
            this.butRemovePrey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butRemovePrey.Location = new System.Drawing.Point(512, 272);
            this.butRemovePrey.Name = "butRemovePrey";
            this.butRemovePrey.Size = new System.Drawing.Size(112, 24);
            this.butRemovePrey.TabIndex = 27;
            this.butRemovePrey.Text = "Remove Prey Fish";
            this.butRemovePrey.Click += new System.EventHandler(this.butRemovePrey_Click);
            // 
            // butRemMonthRange
            // 
            this.butRemMonthRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butRemMonthRange.Location = new System.Drawing.Point(312, 272);
            this.butRemMonthRange.Name = "butRemMonthRange";
            this.butRemMonthRange.Size = new System.Drawing.Size(96, 24);
            this.butRemMonthRange.TabIndex = 25;
            this.butRemMonthRange.Text = "Remove Range";
            this.butRemMonthRange.Click += new System.EventHandler(this.butRemMonthRange_Click);
            // 
            // butSplitTime
            // 
            this.butSplitTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butSplitTime.Location = new System.Drawing.Point(200, 272);
            this.butSplitTime.Name = "butSplitTime";
            this.butSplitTime.Size = new System.Drawing.Size(104, 24);
            this.butSplitTime.TabIndex = 22;
            this.butSplitTime.Text = "Split Time Range";
            this.butSplitTime.Click += new System.EventHandler(this.butSplitTime_Click);
            // 
            // txtUnits
            // 
            this.txtUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUnits.Location = new System.Drawing.Point(240, 8);
            this.txtUnits.Name = "txtUnits";
            this.txtUnits.Size = new System.Drawing.Size(248, 20);
            this.txtUnits.TabIndex = 21;
            this.txtUnits.Text = "";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(192, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 16);
            this.label2.TabIndex = 20;
            this.label2.Text = "Units:";
            // 
            // dgDietEditor
            // 
            this.dgDietEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgDietEditor.DataMember = "";
            this.dgDietEditor.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgDietEditor.Location = new System.Drawing.Point(200, 40);
            this.dgDietEditor.Name = "dgDietEditor";
            this.dgDietEditor.Size = new System.Drawing.Size(488, 224);
            this.dgDietEditor.TabIndex = 19;
            this.dgDietEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgDietEditor_KeyDown);
            this.dgDietEditor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgDietEditor_MouseDown);
            this.dgDietEditor.Click += new System.EventHandler(this.dgDietEditor_Click);
            this.dgDietEditor.Navigate += new System.Windows.Forms.NavigateEventHandler(this.dgDietEditor_Navigate);
            // 
            // butRemove
            // 
            this.butRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butRemove.Location = new System.Drawing.Point(128, 272);
            this.butRemove.Name = "butRemove";
            this.butRemove.Size = new System.Drawing.Size(56, 24);
            this.butRemove.TabIndex = 18;
            this.butRemove.Text = "Remove";
            this.butRemove.Click += new System.EventHandler(this.butRemove_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 24);
            this.label1.TabIndex = 17;
            this.label1.Text = "Class Type:";
            // 
            // cboClassType
            // 
            this.cboClassType.Items.AddRange(new object[] {
                                       "age",
                                       "weight",
                                       "length"});
            this.cboClassType.Location = new System.Drawing.Point(72, 8);
            this.cboClassType.Name = "cboClassType";
            this.cboClassType.Size = new System.Drawing.Size(104, 21);
            this.cboClassType.TabIndex = 16;
            // 
            // butAddRange
            // 
            this.butAddRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butAddRange.Location = new System.Drawing.Point(8, 272);
            this.butAddRange.Name = "butAddRange";
            this.butAddRange.Size = new System.Drawing.Size(48, 24);
            this.butAddRange.TabIndex = 14;
            this.butAddRange.Text = "Add";
            this.butAddRange.Click += new System.EventHandler(this.butAddRange_Click);
            // 
            // lstRanges
            // 
            this.lstRanges.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lstRanges.Location = new System.Drawing.Point(8, 40);
            this.lstRanges.Name = "lstRanges";
            this.lstRanges.Size = new System.Drawing.Size(176, 225);
            this.lstRanges.TabIndex = 13;
            this.lstRanges.DoubleClick += new System.EventHandler(this.lstRanges_DoubleClick);
            this.lstRanges.SelectedIndexChanged += new System.EventHandler(this.lstRanges_SelectedIndexChanged);
            // 
            // butSort
            // 
            this.butSort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butSort.Location = new System.Drawing.Point(64, 272);
            this.butSort.Name = "butSort";
            this.butSort.Size = new System.Drawing.Size(56, 24);
            this.butSort.TabIndex = 24;
            this.butSort.Text = "Sort";
            this.butSort.Click += new System.EventHandler(this.butSort_Click);
            // 
            // butEdit
            // 
            this.butEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butEdit.Location = new System.Drawing.Point(632, 272);
            this.butEdit.Name = "butEdit";
            this.butEdit.Size = new System.Drawing.Size(56, 24);
            this.butEdit.TabIndex = 23;
            this.butEdit.Text = "Refresh";
            this.butEdit.Click += new System.EventHandler(this.butEdit_Click);
            // 
            // butAddAFish
            // 
            this.butAddAFish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butAddAFish.Location = new System.Drawing.Point(416, 272);
            this.butAddAFish.Name = "butAddAFish";
            this.butAddAFish.Size = new System.Drawing.Size(88, 24);
            this.butAddAFish.TabIndex = 26;
            this.butAddAFish.Text = "Add  Prey Fish";
            this.butAddAFish.Click += new System.EventHandler(this.butAddAFish_Click);
            // 
            // lblComment
            // 
            this.lblComment.Location = new System.Drawing.Point(16, 40);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(56, 16);
            this.lblComment.TabIndex = 10;
            this.lblComment.Text = "Comment:";
            // 
            // txtComment
            // 
            this.txtComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtComment.Location = new System.Drawing.Point(80, 40);
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new System.Drawing.Size(632, 20);
            this.txtComment.TabIndex = 9;
            this.txtComment.Text = "";
            // 
            // EcoParamEditor
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(728, 462);
            this.Controls.Add(this.lblComment);
            this.Controls.Add(this.txtComment);
            this.Controls.Add(this.tabControl1);
            this.Name = "EcoParamEditor";
            this.Load += new System.EventHandler(this.EcoParamEditor_Load);
            this.Controls.SetChildIndex(this.lblSource, 0);
            this.Controls.SetChildIndex(this.tabControl1, 0);
            this.Controls.SetChildIndex(this.butOK, 0);
            this.Controls.SetChildIndex(this.butCancel, 0);
            this.Controls.SetChildIndex(this.txtComment, 0);
            this.Controls.SetChildIndex(this.lblComment, 0);
            this.tabControl1.ResumeLayout(false);
            this.tbEco.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            this.tbDiet.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgDietEditor)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// sortAsc is appended after "Min " in the sort expression, so it is expected to be "ASC"
		/// or "DESC". setClassListData(t, "DESC") lists the non-empty ranges by Min from largest to
		/// smallest.
		/// </summary>
		public void setClassListData(DataTable dt, string sortAsc){
            // The copy is taken before the clear because butSort passes RangeTable itself as dt.
            // Rows are then re-imported from the untouched original.
            this.RangeTable = dt.Copy();
            this.RangeTable.Select("MinDashMax <> ''", "Min " + sortAsc);
            this.RangeTable.Rows.Clear();
            // Only rows with a non-empty MinDashMax are kept, in the order of the Min column. The
            // list is rebound to the new table.
            foreach(DataRow dr in dt.Select("MinDashMax <> ''", "Min " + sortAsc)){
                this.RangeTable.ImportRow(dr);
            }
            // Rebinding to the new table makes lstRanges.SelectedValue the MinDashMax text of the
            // chosen row. That value is the key the diet handlers use as fkMinDashMax.
            this.lstRanges.DataSource = this.RangeTable;
			this.lstRanges.DisplayMember = "MinDashMax";
			this.lstRanges.ValueMember = "MinDashMax";
		}

		/// <summary>
		/// Only the reference is stored, so every row change made by the split and remove handlers
		/// lands in the caller's table.
		/// </summary>
		public void setDietTable(DataTable dt){
			this.DietTable = dt;
		}

        public System.Windows.Forms.Button getSortButton(){
            return this.butSort;
        }

		private void EcoParamEditor_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Each call appends again, so two calls with "x" leave " associated with x" twice in the
		/// label.
		/// </summary>
		public void appendAssociationToSourceLabel(string appendage){
			this.lblSource.Text += " associated with " + appendage;
		}
		#region _Command methods
		/// <summary>
		/// The command comment lives only in txtComment; setCommandComment and getCommandComment
		/// round-trip its text.
		/// </summary>
		public override string getCommandComment(){
			return this.txtComment.Text;
		}

		public override void setCommandComment(string cmdComment){
			this.txtComment.Text = cmdComment;
		}
		#endregion

		public DataView getDataTableFromGrid(){
			// The cast throws InvalidCastException if the grid is bound to anything but a
			// DataView.
			return (DataView)this.dataGrid1.DataSource;
		}

		/// <summary>
		/// getDataTableFromGrid casts this value back, so the grid should be given a DataView here
		/// rather than another list type.
		/// </summary>
		public void setDataViewGridBinding(DataView dv){
			this.dataGrid1.DataSource = dv;
		}

		public void setDietGridBinding(DataView dv){
			this.dgDietEditor.DataSource = dv;
		}

		/// <summary>
		/// Earlier styles are cleared first, so only one style is active. Column styles follow the
		/// table's column order.
		/// </summary>
		public void setDietGridStyle(DataTable dvTable){
			this.dgDietEditor.TableStyles.Clear();
			System.Windows.Forms.DataGridTableStyle myGridTableStyle = new DataGridTableStyle();
			// The style applies only while the bound table has this name.
			myGridTableStyle.MappingName = dvTable.TableName;
			// This instance serves only the "Prey Item" column. For example, the columns "Prey
			// Item" and "january-march" give a read-only 120-wide style and then a new, editable
			// 100-wide style.
			DataGridTextBoxColumn textCol = new DataGridTextBoxColumn();
			
			foreach(DataColumn dc in dvTable.Columns){
				// The prey name column stays read-only; every other column can be edited.
				if(dc.ColumnName.Equals("Prey Item")){
					textCol.MappingName = "Prey Item";
					textCol.HeaderText = "Prey Item";
					textCol.ReadOnly = true;
					textCol.NullText = String.Empty;
					textCol.Width = 120;
					myGridTableStyle.GridColumnStyles.Add(textCol);
				}
				else{
					textCol = new DataGridTextBoxColumn();
					textCol.MappingName = dc.ColumnName;
					textCol.HeaderText = dc.ColumnName;
					textCol.NullText = String.Empty;
					textCol.Width = 100;
					myGridTableStyle.GridColumnStyles.Add(textCol);
					textCol = null;
				}		
			}
			this.dgDietEditor.TableStyles.Add(myGridTableStyle);
		}

		/// <summary>
		/// Unlike setDietGridStyle, this does not clear dataGrid1.TableStyles. Each call adds one
		/// more style, so each mapping name is meant to be added only once.
		/// </summary>
		public void setVariantCommandGridStyle(string[] comboBoxVals, bassDataTable bdt, string mappingName){
			System.Windows.Forms.DataGridTableStyle myGridTableStyle = new DataGridTableStyle();
			// Column styles take effect only for a bound list whose mapping name matches this one.
			myGridTableStyle.MappingName = mappingName;
			//Order of Columns: log as a combo box, Parameter, Units, =, Value, Use File, Comments
			DataGridComboBoxColumn combo = new DataGridComboBoxColumn();
			combo.MappingName = "log";
			combo.HeaderText = "Log";
			combo.Width = 50;
			myGridTableStyle.GridColumnStyles.Add(combo);
			// Any items the combo column starts with are removed, so the list holds exactly the
			// blank entry plus comboBoxVals, in that order.
			combo.ColumnComboBox.Items.Clear();
			// An empty first item lets the log cell be left blank. DropDownList limits entries to
			// the listed values.
			combo.ColumnComboBox.Items.Add("");
			combo.ColumnComboBox.Items.AddRange(comboBoxVals);
			combo.ColumnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

			DataGridTextBoxColumn textCol = new DataGridTextBoxColumn();
			textCol.MappingName = "Parameter";
			textCol.HeaderText = "Parameter";
			textCol.ReadOnly = true;
			textCol.NullText = String.Empty;
			textCol.Width = 100;
			myGridTableStyle.GridColumnStyles.Add(textCol);

			textCol = new DataGridTextBoxColumn();
			textCol.MappingName = "Units";
			textCol.HeaderText = "Units";
			textCol.NullText = String.Empty;
			textCol.Width = 50;
			myGridTableStyle.GridColumnStyles.Add(textCol);

			textCol = new DataGridTextBoxColumn();
			textCol.MappingName = "=";
			textCol.HeaderText = "=";
			textCol.Width = 25;
			textCol.NullText = String.Empty;
			textCol.ReadOnly = true;
			myGridTableStyle.GridColumnStyles.Add(textCol);

			textCol = new DataGridTextBoxColumn();
			textCol.MappingName = "Value";
			textCol.HeaderText = "Value";
			textCol.Width = 150;
			textCol.NullText = String.Empty;
			myGridTableStyle.GridColumnStyles.Add(textCol);

			DataGridBoolColumn boolCol = new DataGridBoolColumn();
			boolCol.MappingName = "Use File";
			boolCol.HeaderText = "Use File";
			boolCol.TrueValue = true;
			boolCol.FalseValue = false;
			// With AllowNull false the check box has only the true and false states, never a third
			// null state.
			boolCol.AllowNull = false;
			boolCol.Width = 80;
			myGridTableStyle.GridColumnStyles.Add(boolCol);

			textCol = new DataGridTextBoxColumn();
			textCol.MappingName = "Comments";
			textCol.HeaderText = "Comments";
			textCol.NullText = String.Empty;
			textCol.Width = 150;
			myGridTableStyle.GridColumnStyles.Add(textCol);
			this.dataGrid1.TableStyles.Add(myGridTableStyle);
		}

		public void setClassAndUnits(string strClass, string units){
			try{
				// The value must be a short name ("a", "w" or "l"). Errors while setting the class
				// or the units are ignored.
				cboClassType.SelectedValue = strClass;
			}
			catch(Exception){}
			try{
				this.txtUnits.Text = units;
			}
			catch(Exception){}
		}

		/// <summary>
		/// If nothing is selected in cboClassType, SelectedValue is null and index 0 comes back
		/// null.
		/// </summary>
		public string[] getClassAndUnits(){
			string[] classAndUnits = new string[2];
			// Index 0 holds the short class name and index 1 the units text.
			classAndUnits[0] = (string)cboClassType.SelectedValue;
			classAndUnits[1] = txtUnits.Text;
			return classAndUnits;
		}

		public void setWindowWidth(int width){
			this.Width = width;
		}

		public int getWindowWidth(){
			return this.Width;
		}

		public System.Windows.Forms.ListBox getClassListBox(){
			return this.lstRanges;
		}

		public System.Data.DataTable getClassRangeTable(){
			return this.RangeTable;
		}

		public Button getRefreshButton(){
			return this.butEdit;
		}
		private void tbDiet_Click(object sender, System.EventArgs e)
		{
		
		}

		private void butAddRange_Click(object sender, System.EventArgs e)
		{
			string[] parsedStr;
			if(this.lstRanges.SelectedValue == null){
				// With no class selected, the add dialog opens with 0 and 0 as min and max.
				parsedStr = new string[2];
				parsedStr[0] = "0";
				parsedStr[1] = "0";
			}
			else{
				// MinDashMax is split at '-' into min and max. "0-5" gives "0" and "5".
				parsedStr = lstRanges.SelectedValue.ToString().Split('-');
			}
			// The dialog gets the same RangeTable and DietTable objects, the mode "add", and the
			// selected min and max as starting values.
			AddRange rangeDialog = new AddRange(RangeTable,this.DietTable, "add",parsedStr[0],parsedStr[1]);
			rangeDialog.BringToFront();
			// ShowDialog blocks until the dialog closes. The form is disposed right after because
			// a modal dialog is not disposed on close.
			rangeDialog.ShowDialog();
			rangeDialog.Dispose();
			// The list is re-sorted ascending after the dialog, which may have changed RangeTable.
			this.setClassListData(this.RangeTable,"ASC");
		}

		private void lstRanges_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void lstRanges_DoubleClick(object sender, System.EventArgs e)
		{
			// An empty list has no value to edit.
			if(this.lstRanges.Items.Count == 0){
				return;
			}
			string strVal = lstRanges.SelectedValue.ToString();
			string[] parsedStr = strVal.Split('-');
			// The same dialog in "edit" mode, prefilled with the double-clicked range's min and
			// max.
			AddRange rangeDialog = new AddRange(RangeTable,this.DietTable,"edit",parsedStr[0],parsedStr[1]);
			rangeDialog.BringToFront();
			rangeDialog.ShowDialog();
			rangeDialog.Dispose();
			// This runs the Click handlers attached to the refresh button, which is exposed
			// through getRefreshButton.
			butEdit.PerformClick();
		}

        public System.Windows.Forms.DataGrid getDietDataGrid(){
            return this.dgDietEditor;
        }
		private void butEdit_Click(object sender, System.EventArgs e)
		{
		}

		private void dgDietEditor_Navigate(object sender, System.Windows.Forms.NavigateEventArgs ne)
		{
		
		}

		/// <summary>
		/// Sorts ascending only; a descending list needs setClassListData with "DESC".
		/// </summary>
		private void butSort_Click(object sender, System.EventArgs e)
		{
			this.setClassListData(this.RangeTable, "ASC");
		}

		private void butCancel_Click(object sender, System.EventArgs e)
		{
		
		}

		public Button getbutSplitTime(){
			return this.butSplitTime;
		}
		private void butSplitTime_Click(object sender, System.EventArgs e)
		{
			try{
			// Hit-tests the point saved by dgDietEditor_MouseDown, so the split applies to the
			// column last pressed, not the current cell.
			System.Windows.Forms.DataGrid.HitTestInfo hti = dgDietEditor.HitTest(this.pt);
			// monthHash maps a grid column index to a "begin-end" month string. A column with no
			// entry gives null, and the Split below then throws the NullReferenceException caught
			// further down.
			string mr = (string)monthHash[hti.Column];
			char[] delimiters = new char[]{'-'};
			string[] parsedrangeHeader = mr.Split(delimiters);
			// A monthHash entry with no '-' yields one piece and is rejected here.
			if(parsedrangeHeader.Length < 2){
				MessageBox.Show("Please pick a month column");
                return;
			}
			//Check to see if the range is only contained within one time frame
			if(parsedrangeHeader[0].Equals(parsedrangeHeader[1])){
				MessageBox.Show("Column cannot be further subdivided.");
				return;
			}
			else{
				// Only the rows of the picked month range for the selected class are handed to the
				// editor.
				DataRow[] rows = this.DietTable.Select("MonthRange = '" + mr + "' and fkMinDashMax = '" + this.lstRanges.SelectedValue + "'");
				// The editor receives the two month names of the range, the matching rows, the
				// whole DietTable and the selected class string.
				DateRangeEditor dre = new DateRangeEditor(parsedrangeHeader, rows,this.DietTable,this.lstRanges.SelectedValue.ToString());
				dre.ShowDialog();
				dre.Dispose();
			}

			}
			catch(NullReferenceException){
				MessageBox.Show("Please pick a month column.");
				return;
			}
			// The refresh is reached only after the editor dialog has run. Every message-box path
			// returns before it.
			this.butEdit.PerformClick();
		}

		public Button getRemoveAWLbutton(){
			return this.butRemove;
		}

		public Button getAddPreyFishButton(){
			return this.butAddAFish;
		}
		private void butRemMonthRange_Click(object sender, System.EventArgs e)
		{
			// As in butSplitTime_Click, the column comes from the last mouse-down point, not the
			// current cell.
			System.Windows.Forms.DataGrid.HitTestInfo hti = dgDietEditor.HitTest(this.pt);
			string mr;
			try{
				// A failed lookup, a column missing from the table included, shows a message instead
				// of going on with no column.
				mr  = monthHash[hti.Column].ToString();
			}
			catch(Exception){
				MessageBox.Show("Please select a column in the grid.");
				return;
			}
			// The confirmation is shown before the range text is checked for a dash. A user can
			// confirm and still get "Please pick a month column".
			DialogResult warn = MessageBox.Show("Removing a range will destroy its data permanantly.  Do you wish to continue?","Remove Range",MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
			if(warn == DialogResult.No){
				return;
			}
			char[] delimiters = new char[]{'-'};
			string[] parsedrangeHeader = mr.Split(delimiters);
			
			if(parsedrangeHeader.Length < 2){
				MessageBox.Show("Please pick a month column");
				return;
			}
			else if (parsedrangeHeader[0].Equals("january") & parsedrangeHeader[1].Equals("december")){
				MessageBox.Show("Range january to december cannot be deleted in this fashion.  Please remove the age, weight, or size range to remove the data.");
				return;
			}
			else if (parsedrangeHeader[0].Equals("january")){//begin is january
				// Removing a range merges it into a neighbour, and the neighbour is extended
				// before the removed rows are deleted. With january-march, april-june and
				// july-december, removing january-march starts april-june at 1 so it becomes
				// january-june. The delete below then matches only BegMonth 1 with EndMonth 3, so
				// the widened rows survive.
				DataRow[] neighbourRows = this.DietTable.Select("BegMonth = " + (this.getMonthNumValue(parsedrangeHeader[1]) + 1) + " AND fkMinDashMax = '" + this.lstRanges.SelectedValue + "'");
				foreach(DataRow dr in neighbourRows){
					// (int)months.january is 1, the BegMonth value the widened rows take.
					dr["BegMonth"] = (int)months.january;
					// The (int) unboxing cast needs EndMonth to be stored as Int32. Any other
					// column type throws InvalidCastException here.
					dr["MonthRange"] = "january-" + this.getMonthName((int)dr["EndMonth"]);
					dr["fkMinDashMax"] = this.lstRanges.SelectedValue;
					dr["Value"] = dr["Value"];
					this.DietTable.AcceptChanges();
				}
				
				foreach(DataRow dr2 in this.DietTable.Select("BegMonth = " + (int)months.january + " AND EndMonth = " + this.getMonthNumValue(parsedrangeHeader[1]) + "  AND fkMinDashMax='" + lstRanges.SelectedValue + "'")){
					// Select returns an array, so removing rows from the table while looping over
					// that array does not disturb the loop.
					this.DietTable.Rows.Remove(dr2);				
				}
				this.DietTable.AcceptChanges();
			}
			else if (parsedrangeHeader[1].Equals("december")) {//end in december
				// A range ending in december is folded into the range just before it. Removing
				// july-december turns april-june into april-december.
				DataRow[] neighbourRows = this.DietTable.Select("EndMonth = " + (this.getMonthNumValue(parsedrangeHeader[0])-1) + " AND fkMinDashMax = '" + this.lstRanges.SelectedValue + "'");
				foreach(DataRow dr in neighbourRows){
					// The preceding range now runs to 12. The delete below matches BegMonth equal
					// to the removed range's start, which the widened rows do not have.
					dr["EndMonth"] = (int)months.december;
					dr["MonthRange"] = this.getMonthName((int)dr["BegMonth"]) + "-" + "december";
					dr["fkMinDashMax"] = this.lstRanges.SelectedValue;
					dr["Value"] = dr["Value"];
					this.DietTable.AcceptChanges();
				}

				foreach(DataRow dr2 in this.DietTable.Select("EndMonth = " + (int)months.december + " AND BegMonth = " + this.getMonthNumValue(parsedrangeHeader[0]) + "  AND fkMinDashMax='" + lstRanges.SelectedValue + "'")){
					this.DietTable.Rows.Remove(dr2);				
				}
				this.DietTable.AcceptChanges();
			}
			else{
				// For a middle range, the preceding range takes over its end month. Removing
				// april-june from the example turns january-march into january-june. The delete
				// below matches BegMonth 4, which the widened rows do not have.
				DataRow[] neighbourRows = this.DietTable.Select("EndMonth = " + (this.getMonthNumValue(parsedrangeHeader[0])-1) + " AND " + "fkMinDashMax = '" + this.lstRanges.SelectedValue + "'");
				foreach(DataRow dr in neighbourRows){
					// The neighbour takes the removed range's end month. Its MonthRange is rebuilt
					// from its own BegMonth name and the removed range's end name.
					dr["EndMonth"] = this.getMonthNumValue(parsedrangeHeader[1]);
					dr["MonthRange"] = this.getMonthName((int)dr["BegMonth"])+ "-" + parsedrangeHeader[1];
					this.DietTable.AcceptChanges();
				}
				foreach(DataRow dr in this.DietTable.Select("EndMonth = " + this.getMonthNumValue(parsedrangeHeader[1]) + " AND BegMonth = " + this.getMonthNumValue(parsedrangeHeader[0]) + " AND fkMinDashMax = '" + this.lstRanges.SelectedValue + "'")){
					this.DietTable.Rows.Remove(dr);
				}
				this.DietTable.AcceptChanges();
			}
			// After any completed removal the refresh button is clicked so its handlers can redraw
			// the diet grid.
			this.butEdit.PerformClick();
		}

		private int getMonthNumValue(string val){
			// Enum.Parse here is case-sensitive, so month names must be lowercase as in months;
			// "march" gives 3. An unknown name throws ArgumentException.
			return Convert.ToInt32(Enum.Format(monthnames, Enum.Parse(monthnames,val), "d"));
		}

		private string getMonthName(int val){
			// A value outside 1 to 12 returns null.
			return Enum.GetName(monthnames,val);
		}

		/// <summary>
		/// The values match the BegMonth and EndMonth numbers stored in DietTable.
		/// </summary>
		private enum months:int{
								   january = 1, 
								   february = 2,
								   march = 3,
								   april = 4,
								   may = 5,
								   june = 6,
								   july = 7,
								   august = 8,
								   september = 9,
								   october = 10,
								   november = 11,
								   december = 12
							   }
		
		private void butRemove_Click(object sender, System.EventArgs e)
		{
		}

		private void dgDietEditor_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Keeps the point last clicked in the diet grid: splitting and removing a month range act
		/// on the column there.
		/// </summary>
		private void dgDietEditor_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.pt = new Point(e.X, e.Y);
		}

		private void butAddAFish_Click(object sender, System.EventArgs e)
		{
		}

		private void butRemovePF_Click(object sender, System.EventArgs e)
		{
		
		}

		private void butOK_Click(object sender, System.EventArgs e)
		{
		}

		private void dgDietEditor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		private void butRemovePrey_Click(object sender, System.EventArgs e)
		{
			
		}

        /// <summary>
        /// Like the other button getters, this returns the control itself, so callers can attach
        /// their own Click handlers to it.
        /// </summary>
        public System.Windows.Forms.Button getRemovePreyButton() {
            return this.butRemovePrey;
        }

	}
}
