using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Form with two stacked DataGrid controls, dataGrid1 inherited from GridForm and dataGrid2
	/// added here, whose public methods install DataGridTableStyle sets that control how particular
	/// DataTables are shown in each grid.
	/// </summary>
	public class DualGridForm : GridForm
	{
		public System.Windows.Forms.DataGrid dataGrid2;
		public System.Windows.Forms.Timer timer2;
		/// <summary>
		/// Holds the months enum type so the month combo-box columns can get their choices from
		/// Enum.GetNames(monthnames).
		/// </summary>
		private System.Type monthnames = typeof(months);
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Values run from 1 to 12 and Enum.GetNames lists names by value, so the combo choices
		/// come out in calendar order, january first and december last.
		/// </summary>
		private enum months {
			january = 1, february = 2, march = 3, april = 4, may = 5, june = 6, july = 7,
				august = 8, september = 9, october = 10, november = 11, december = 12}

		public DualGridForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();


		}

		/// <summary>
		/// Clean up any resources being used
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container owns timer2, so disposing it also disposes the timer;
			// base.Dispose still runs whether or not disposing is true.
			if( disposing )
                if (components != null) components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.dataGrid2 = new System.Windows.Forms.DataGrid();
			this.timer2 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid2)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGrid1
			// 
			this.dataGrid1.Location = new System.Drawing.Point(16, 72);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.Size = new System.Drawing.Size(544, 144);
			// 
			// txtComment
			// 
			this.txtComment.Name = "txtComment";
			this.txtComment.Size = new System.Drawing.Size(480, 20);
			// 
			// lblSource
			// 
			this.lblSource.Name = "lblSource";
			this.lblSource.Size = new System.Drawing.Size(416, 24);
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(408, 384);
			this.butOK.Name = "butOK";
			// 
			// butCancel
			// 
			this.butCancel.Location = new System.Drawing.Point(496, 384);
			this.butCancel.Name = "butCancel";
			// 
			// dataGrid2
			// 
			this.dataGrid2.Anchor = ((System.Windows.Forms.AnchorStyles)     (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGrid2.DataMember = "";
			this.dataGrid2.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid2.Location = new System.Drawing.Point(16, 224);
			this.dataGrid2.Name = "dataGrid2";
			this.dataGrid2.Size = new System.Drawing.Size(544, 144);
			this.dataGrid2.TabIndex = 7;
			// 
			// timer2
			// 
			this.timer2.Interval = 10;
			// 
			// DualGridForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(576, 422);
			this.Controls.Add(this.dataGrid2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DualGridForm";
			this.Load += new System.EventHandler(this.DualGridForm_Load);
			this.Controls.SetChildIndex(this.dataGrid2, 0);
			this.Controls.SetChildIndex(this.lblSource, 0);
			this.Controls.SetChildIndex(this.butOK, 0);
			this.Controls.SetChildIndex(this.butCancel, 0);
			this.Controls.SetChildIndex(this.dataGrid1, 0);
			this.Controls.SetChildIndex(this.txtComment, 0);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid2)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void DualGridForm_Load(object sender, System.EventArgs e)
		{
		}
	
		/// <summary>
		/// Replaces all styles on both grids with four fixed ones: dataGrid1 gets "Stocking" and
		/// "Stocking Values", and dataGrid2 gets "Harvest" and "Harvest Values". A style applies
		/// only to a table whose name equals its MappingName, so bound tables must carry exactly
		/// these names, spaces included.
		/// </summary>
		public void setFisheryParamGridStyle (){
			// Clearing first lets the method be called more than once, since adding a second style
			// with a MappingName already present in the collection throws.
			dataGrid1.TableStyles.Clear();
			dataGrid2.TableStyles.Clear();

			System.Windows.Forms.DataGridTableStyle ts1 = new DataGridTableStyle();
			System.Windows.Forms.DataGridTableStyle ts2 = new DataGridTableStyle();
			ts1.MappingName = "Stocking";
			ts1.GridColumnStyles.Add(makeTextBoxColumn("Parameter", "Parameter", true, string.Empty, 100));
			ts1.GridColumnStyles.Add(makeTextBoxColumn("Units", "Units", false, string.Empty, 100));

			ts2.MappingName = "Harvest";
			ts2.GridColumnStyles.Add(makeTextBoxColumn("Parameter", "Parameter", true, string.Empty, 100));
			ts2.GridColumnStyles.Add(makeTextBoxColumn("Units", "Units", false, string.Empty, 100));

			dataGrid1.TableStyles.Add(ts1);
			dataGrid2.TableStyles.Add(ts2);

			// ts1 and ts2 are reassigned only after the first styles are added, so each grid keeps
			// its parent-table style and also gets a separate style for the values table.
			ts1 = new DataGridTableStyle();
			ts1.MappingName = "Stocking Values";
			ts1.GridColumnStyles.Add(makeTextBoxColumn("age", "Age", false, string.Empty, 80));
			ts1.GridColumnStyles.Add(makeTextBoxColumn("aunits", "Age Units", false, string.Empty, 80));
			ts1.GridColumnStyles.Add(makeTextBoxColumn("weight", "Weight or Length", false, string.Empty, 120));
			ts1.GridColumnStyles.Add(makeTextBoxColumn("wunits", "Weight or Length Units", false, string.Empty, 120));
			ts1.GridColumnStyles.Add(makeComboBoxColumn("begmonth", "Begin Month", Enum.GetNames(monthnames),
				string.Empty, 100));
			ts1.GridColumnStyles.Add(makeTextBoxColumn("begday", "Begin Day", false, string.Empty, 100));
			ts1.GridColumnStyles.Add(makeComboBoxColumn("endmonth", "End Month", Enum.GetNames(monthnames),
				string.Empty, 100));
			ts1.GridColumnStyles.Add(makeTextBoxColumn("endday", "End Day", false, string.Empty, 100));
			// The frequency choices are a fixed list, so a stored value outside these four strings
			// has no matching choice.
			ts1.GridColumnStyles.Add(makeComboBoxColumn("frequency", "Frequency",
				new string[] {"weekly", "biweekly", "monthly", "one_time"}, string.Empty, 100));
			ts1.GridColumnStyles.Add(makeTextBoxColumn("value", "Value", false, string.Empty, 100));
			ts1.GridColumnStyles.Add(makeTextBoxColumn("comment", "Comment", false, string.Empty, 200));

			ts2 = new DataGridTableStyle();
			ts2.MappingName = "Harvest Values";
			ts2.GridColumnStyles.Add(makeTextBoxColumn("min", "Min", false, string.Empty, 100));
			ts2.GridColumnStyles.Add(makeTextBoxColumn("max", "Max", false, string.Empty, 100));
			ts2.GridColumnStyles.Add(makeTextBoxColumn("length units", "Length Units", false, string.Empty, 100));
			ts2.GridColumnStyles.Add(makeComboBoxColumn("begmonth", "Begin Month", Enum.GetNames(monthnames),
				string.Empty, 100));
			ts2.GridColumnStyles.Add(makeTextBoxColumn("begday", "Begin Day", false, string.Empty, 100));
			ts2.GridColumnStyles.Add(makeComboBoxColumn("endmonth", "End Month", Enum.GetNames(monthnames),
				string.Empty, 100));
			ts2.GridColumnStyles.Add(makeTextBoxColumn("endday", "End Day", false, string.Empty, 100));
			ts2.GridColumnStyles.Add(makeTextBoxColumn("value", "Value", false, string.Empty, 100));
			ts2.GridColumnStyles.Add(makeTextBoxColumn("comment", "Comment", false, string.Empty, 200));

			dataGrid1.TableStyles.Add(ts1);
			dataGrid2.TableStyles.Add(ts2);
			// Expand(-1) opens every row's child links; any exception, for example when no data is
			// bound yet, is swallowed so styling still succeeds.
			try {dataGrid1.Expand(-1);} catch (Exception) {}
			try {dataGrid2.Expand(-1);} catch (Exception){}
		}

		/// <summary>
		/// Sets the style of the first DataGrid control with one text column per table column.
		/// The MappingName property tells the datagrid how to match incoming DataTables to this
		/// style.
		/// </summary>
		/// <param name="dcol">Columns to show in the grid</param>
		/// <param name="mappingName">Style associated with a your DataTables</param>
		public void setHSIStyle(DataColumnCollection dcol, string mappingName)
		{
			// Builds one text column per DataColumn, using the column name as both mapping and
			// header. Nothing is cleared, so mappingName must not already be registered on
			// dataGrid1.
			System.Windows.Forms.DataGridTableStyle ts1 = new DataGridTableStyle();
			DataGridTextBoxColumn textbCol;

			foreach(DataColumn dcr in dcol)
			{
				textbCol = makeTextBoxColumn(dcr.ColumnName, dcr.ColumnName, false, string.Empty, -1);
				ts1.GridColumnStyles.Add(textbCol);
			}

			ts1.MappingName = mappingName;
			dataGrid1.TableStyles.Add(ts1);

		}

		/// <summary>
		/// mappers and widths must hold at least headers.Length entries, since all three are
		/// indexed by i; classes supplies the choices for the combo column.
		/// </summary>
		public void setTempPrefStyle(string[] headers, string[] mappers, string[] classes, string mappingName, int[] widths)
		{
			DataGridTableStyle ts1 = new DataGridTableStyle();
			DataGridTextBoxColumn textbCol;
			DataGridComboBoxColumn combCol;

			for(int i = 0; i < headers.Length; i++)
			{
				// The test is exact and case-sensitive: with headers {"Temp","Class"} and mappers
				// {"temp","Class"}, column 0 becomes a text box and column 1 becomes a combo box.
				// A null mapper throws here.
				if(!mappers[i].Equals("Class"))
				{
					textbCol = makeTextBoxColumn(mappers[i], headers[i], false, string.Empty, widths[i]);
					ts1.GridColumnStyles.Add(textbCol);
				}
				else
				{
					combCol = makeComboBoxColumn(mappers[i], headers[i], classes, string.Empty, widths[i]);
					ts1.GridColumnStyles.Add(combCol);
				}
			}

			ts1.MappingName = mappingName;
			// The style goes to dataGrid2, not dataGrid1, and the existing styles are kept, so a
			// repeated mappingName would collide.
			dataGrid2.TableStyles.Add(ts1);

		}
	}

}	
