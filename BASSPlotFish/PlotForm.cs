using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;


namespace BASSPlotFish
{
	/// <summary>
	/// The plot window: charts a model output's variables by species, cohort and chemical.
	/// </summary>
	public class PlotForm : System.Windows.Forms.Form
	{
		private AxMSChart20Lib.AxMSChart axMSChart1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button butPlot;
		string BASSFileName;	// Name of output file passed to this assembly.
		ReadBASSXML bassXmlReader;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox cboPlotBySpec;
		double[,] chartData;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuGraph;
		private System.Windows.Forms.MenuItem mnuProperties;
		private System.Windows.Forms.MenuItem mnuPrint;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem mnuSeparator;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.MenuItem mnuSaveAs;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Drawing.Bitmap bmp;
		private XmlDocument graphXML = new XmlDocument();
		/// <summary>
		/// Row labels are written only every 91st data row, at rows 1, 92, 183 and so on, so the
		/// day axis stays readable. The loops cast to short, so the step must stay positive and
		/// small.
		/// </summary>
		private int labelInc = 91; 
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel sbAboutPlot;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cboChemSpecies;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cboChemical;
		private System.Windows.Forms.Button butPlotChem;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox cboChemVariable;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Data.DataSet graphingOptions;
		private System.Data.DataView dvChem;
		private System.Data.DataView dvFishNonChem;
		private System.Data.DataView dvFishChem;
		private System.Data.DataView dvVariableNonChem;
		private System.Data.DataView dvVariableChem;
		private bool aggregateOverCohorts = false;
		private int chemIDEXCEPTION;
		private int spIDEXCEPTION;
		private string veEXCEPTION;
		private System.Windows.Forms.ComboBox cboNonChemVariable;
		private System.Windows.Forms.Panel pnlNonChem;
		private System.Windows.Forms.Panel pnlChem;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.ComboBox comboBox2;
		private System.Windows.Forms.MenuItem mnuQuickSave;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PlotForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			BASSFileName = string.Empty;
		}

		/// <summary>
		/// Chains to the default constructor so InitializeComponent runs before the file name is
		/// stored.
		/// </summary>
		public PlotForm(string outputFile):this()
		{
			try
			{
				BASSFileName = outputFile;
				bassXmlReader = new ReadBASSXML();  // It exposes some nice methods.

			}
			catch(NullReferenceException)
			{
				MessageBox.Show("Assignment was null in constructor of PlotForm in BASSPlotFish.");
			}
			catch(Exception)
			{
				MessageBox.Show("Error occurred during constructor of PlotForm in BASSPlotFish.");
			}
		}

		public void setGraphCaption(string caption)
		{
			this.Text = caption;
			// Also stores the caption in the shared static description.
			BASS_Interfaces.bassStaticCommon.setLastModelRunDesc(caption);  // This static variable used throughout the program to populate the caption for exported trial descriptions.
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				axMSChart1.Dispose();
				bassXmlReader = null;
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PlotForm));
			this.axMSChart1 = new AxMSChart20Lib.AxMSChart();
			this.label1 = new System.Windows.Forms.Label();
			this.butPlot = new System.Windows.Forms.Button();
			this.cboNonChemVariable = new System.Windows.Forms.ComboBox();
			this.cboPlotBySpec = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuGraph = new System.Windows.Forms.MenuItem();
			this.mnuProperties = new System.Windows.Forms.MenuItem();
			this.mnuQuickSave = new System.Windows.Forms.MenuItem();
			this.mnuSaveAs = new System.Windows.Forms.MenuItem();
			this.mnuPrint = new System.Windows.Forms.MenuItem();
			this.mnuSeparator = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.pnlChem = new System.Windows.Forms.Panel();
			this.cboChemSpecies = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.butPlotChem = new System.Windows.Forms.Button();
			this.cboChemical = new System.Windows.Forms.ComboBox();
			this.cboChemVariable = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.pnlNonChem = new System.Windows.Forms.Panel();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.comboBox2 = new System.Windows.Forms.ComboBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.sbAboutPlot = new System.Windows.Forms.StatusBarPanel();
			((System.ComponentModel.ISupportInitialize)(this.axMSChart1)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.pnlChem.SuspendLayout();
			this.pnlNonChem.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sbAboutPlot)).BeginInit();
			this.SuspendLayout();
			// 
			// axMSChart1
			// 
			this.axMSChart1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.axMSChart1.DataSource = null;
			this.axMSChart1.Location = new System.Drawing.Point(16, 1);
			this.axMSChart1.Name = "axMSChart1";
			this.axMSChart1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axMSChart1.OcxState")));
			this.axMSChart1.Size = new System.Drawing.Size(552, 271);
			this.axMSChart1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.Location = new System.Drawing.Point(216, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Variable to Plot";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// butPlot
			// 
			this.butPlot.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.butPlot.Location = new System.Drawing.Point(464, 28);
			this.butPlot.Name = "butPlot";
			this.butPlot.Size = new System.Drawing.Size(66, 24);
			this.butPlot.TabIndex = 3;
			this.butPlot.Text = "Plot";
			this.butPlot.Click += new System.EventHandler(this.butPlot_Click);
			// 
			// cboNonChemVariable
			// 
			this.cboNonChemVariable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cboNonChemVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboNonChemVariable.Location = new System.Drawing.Point(208, 28);
			this.cboNonChemVariable.Name = "cboNonChemVariable";
			this.cboNonChemVariable.Size = new System.Drawing.Size(240, 21);
			this.cboNonChemVariable.TabIndex = 12;
			this.cboNonChemVariable.SelectedValueChanged += new System.EventHandler(this.cboNonChemVariable_SelectedValueChanged);
			this.cboNonChemVariable.SelectedIndexChanged += new System.EventHandler(this.cboNonChemVariable_SelectedIndexChanged);
			// 
			// cboPlotBySpec
			// 
			this.cboPlotBySpec.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cboPlotBySpec.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPlotBySpec.Location = new System.Drawing.Point(8, 28);
			this.cboPlotBySpec.Name = "cboPlotBySpec";
			this.cboPlotBySpec.Size = new System.Drawing.Size(184, 21);
			this.cboPlotBySpec.TabIndex = 13;
			this.cboPlotBySpec.SelectedIndexChanged += new System.EventHandler(this.cboPlotBySpec_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label6.Location = new System.Drawing.Point(16, 12);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(80, 16);
			this.label6.TabIndex = 14;
			this.label6.Text = "Plot by species";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuGraph});
			// 
			// mnuGraph
			// 
			this.mnuGraph.Index = 0;
			this.mnuGraph.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuProperties,
																					  this.mnuQuickSave,
																					  this.mnuSaveAs,
																					  this.mnuPrint,
																					  this.mnuSeparator,
																					  this.mnuExit});
			this.mnuGraph.Text = "Graph";
			this.mnuGraph.Popup += new System.EventHandler(this.mnuGraph_Popup);
			// 
			// mnuProperties
			// 
			this.mnuProperties.Index = 0;
			this.mnuProperties.Text = "Properties";
			this.mnuProperties.Click += new System.EventHandler(this.mnuProperties_Click);
			// 
			// mnuQuickSave
			// 
			this.mnuQuickSave.Index = 1;
			this.mnuQuickSave.Text = "QuickSave";
			this.mnuQuickSave.Click += new System.EventHandler(this.mnuQuickSave_Click);
			// 
			// mnuSaveAs
			// 
			this.mnuSaveAs.Index = 2;
			this.mnuSaveAs.Text = "Save As ...";
			this.mnuSaveAs.Click += new System.EventHandler(this.mnuSaveAs_Click);
			// 
			// mnuPrint
			// 
			this.mnuPrint.Index = 3;
			this.mnuPrint.Text = "Print";
			this.mnuPrint.Click += new System.EventHandler(this.mnuPrint_Click);
			// 
			// mnuSeparator
			// 
			this.mnuSeparator.Index = 4;
			this.mnuSeparator.Text = "-";
			// 
			// mnuExit
			// 
			this.mnuExit.Index = 5;
			this.mnuExit.Text = "Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "*.jpg";
			this.saveFileDialog1.Filter = "JPEG (*.jpg)|*.jpg";
			// 
			// printDialog1
			// 
			this.printDialog1.AllowSomePages = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.pnlChem);
			this.groupBox1.Controls.Add(this.pnlNonChem);
			this.groupBox1.Controls.Add(this.groupBox2);
			this.groupBox1.Location = new System.Drawing.Point(8, 280);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(568, 200);
			this.groupBox1.TabIndex = 16;
			this.groupBox1.TabStop = false;
			// 
			// pnlChem
			// 
			this.pnlChem.Controls.Add(this.cboChemSpecies);
			this.pnlChem.Controls.Add(this.label2);
			this.pnlChem.Controls.Add(this.label3);
			this.pnlChem.Controls.Add(this.butPlotChem);
			this.pnlChem.Controls.Add(this.cboChemical);
			this.pnlChem.Controls.Add(this.cboChemVariable);
			this.pnlChem.Controls.Add(this.label4);
			this.pnlChem.Location = new System.Drawing.Point(8, 103);
			this.pnlChem.Name = "pnlChem";
			this.pnlChem.Size = new System.Drawing.Size(552, 89);
			this.pnlChem.TabIndex = 24;
			// 
			// cboChemSpecies
			// 
			this.cboChemSpecies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboChemSpecies.Location = new System.Drawing.Point(8, 24);
			this.cboChemSpecies.Name = "cboChemSpecies";
			this.cboChemSpecies.Size = new System.Drawing.Size(184, 21);
			this.cboChemSpecies.TabIndex = 15;
			this.cboChemSpecies.SelectedValueChanged += new System.EventHandler(this.cboChemSpecies_SelectedValueChanged);
			this.cboChemSpecies.SelectedIndexChanged += new System.EventHandler(this.cboChemSpecies_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 16;
			this.label2.Text = "Plot by species";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(208, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 16);
			this.label3.TabIndex = 18;
			this.label3.Text = "Chemical";
			// 
			// butPlotChem
			// 
			this.butPlotChem.Location = new System.Drawing.Point(464, 24);
			this.butPlotChem.Name = "butPlotChem";
			this.butPlotChem.Size = new System.Drawing.Size(66, 24);
			this.butPlotChem.TabIndex = 19;
			this.butPlotChem.Text = "Plot";
			this.butPlotChem.Click += new System.EventHandler(this.butPlotChem_Click);
			// 
			// cboChemical
			// 
			this.cboChemical.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboChemical.Location = new System.Drawing.Point(208, 24);
			this.cboChemical.Name = "cboChemical";
			this.cboChemical.Size = new System.Drawing.Size(240, 21);
			this.cboChemical.TabIndex = 17;
			// 
			// cboChemVariable
			// 
			this.cboChemVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboChemVariable.Location = new System.Drawing.Point(8, 65);
			this.cboChemVariable.Name = "cboChemVariable";
			this.cboChemVariable.Size = new System.Drawing.Size(240, 21);
			this.cboChemVariable.TabIndex = 21;
			this.cboChemVariable.SelectedValueChanged += new System.EventHandler(this.cboNonChemVariable_SelectedValueChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 49);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 16);
			this.label4.TabIndex = 20;
			this.label4.Text = "Variable to Plot";
			// 
			// pnlNonChem
			// 
			this.pnlNonChem.Controls.Add(this.label6);
			this.pnlNonChem.Controls.Add(this.butPlot);
			this.pnlNonChem.Controls.Add(this.label1);
			this.pnlNonChem.Controls.Add(this.cboNonChemVariable);
			this.pnlNonChem.Controls.Add(this.cboPlotBySpec);
			this.pnlNonChem.Controls.Add(this.comboBox1);
			this.pnlNonChem.Controls.Add(this.comboBox2);
			this.pnlNonChem.Location = new System.Drawing.Point(8, 19);
			this.pnlNonChem.Name = "pnlNonChem";
			this.pnlNonChem.Size = new System.Drawing.Size(552, 64);
			this.pnlNonChem.TabIndex = 23;
			// 
			// comboBox1
			// 
			this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.Location = new System.Drawing.Point(208, 28);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(240, 21);
			this.comboBox1.TabIndex = 12;
			// 
			// comboBox2
			// 
			this.comboBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox2.Location = new System.Drawing.Point(8, 28);
			this.comboBox2.Name = "comboBox2";
			this.comboBox2.Size = new System.Drawing.Size(184, 21);
			this.comboBox2.TabIndex = 13;
			// 
			// groupBox2
			// 
			this.groupBox2.BackColor = System.Drawing.SystemColors.ControlText;
			this.groupBox2.Location = new System.Drawing.Point(16, 92);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(536, 1);
			this.groupBox2.TabIndex = 22;
			this.groupBox2.TabStop = false;
			// 
			// statusBar1
			// 
			this.statusBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.statusBar1.Dock = System.Windows.Forms.DockStyle.None;
			this.statusBar1.Location = new System.Drawing.Point(0, 483);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.sbAboutPlot});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(584, 22);
			this.statusBar1.TabIndex = 17;
			this.statusBar1.Text = "statusBar1";
			// 
			// sbAboutPlot
			// 
			this.sbAboutPlot.Width = 550;
			// 
			// PlotForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(584, 505);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.axMSChart1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "PlotForm";
			this.Text = "BASS Fish";
			this.Resize += new System.EventHandler(this.PlotForm_Resize);
			this.Load += new System.EventHandler(this.PlotForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.axMSChart1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.pnlChem.ResumeLayout(false);
			this.pnlNonChem.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.sbAboutPlot)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		#region Data Handling
		public bool doPlotting(bool transformFile)
		{
			// Call for data retrieval.
			// True if success, false if problem with graphing.
			try
			{
				if(transformFile)
				{
					bassXmlReader.ReadFile(BASSFileName);
				}
				else
				{
					bassXmlReader.ReadTransformedFile(BASSFileName);
				}
				prepareDropDownOptions();
				// Selects the first variable after binding; with no rows, as after a failed read,
				// nothing is selected and the plot below finds no data.
				if(cboNonChemVariable.Items.Count > 0)
					cboNonChemVariable.SelectedIndex = 0;
                
			}
			catch(XmlException)
			{
				return false;
			}
			
			// Do crazy stuff with my graphing control.
			// populate the columns.
			try 
			{
				axMSChart1.Plot.get_Axis(MSChart20Lib.VtChAxisId.VtChAxisIdY, 2).AxisTitle.Text = makeYLabelForChart("dry_weight", "Dry Weight By Fish for Community");
				axMSChart1.Plot.get_Axis(MSChart20Lib.VtChAxisId.VtChAxisIdX, 1).AxisTitle.Text = "Time (Day)";
				axMSChart1.Title.Text = "Dry Weight By Fish for Community";

				// Initial plot: community-wide average dry weight, species 0 (Community) and
				// chemical 0.
				chartData = bassXmlReader.getPlotData("AVG(dry_weight)", 0, 0, true);
				
				// An empty array means no data for this selection, and the caller gets false.
				if(chartData.Length == 0)
				{
					return false;
				}

				axMSChart1.ChartData = chartData;

				// Compare the two arrays in ranges not handled by the DataGrid and then map them to the dataset.
				// Row labels first.
				for(short i=1; i <= axMSChart1.DataGrid.RowCount;i = (short)(i+labelInc))
				{
					axMSChart1.DataGrid.set_RowLabel(i, 1, Convert.ToString(i));
				}

				// Column Headers
				string[] s = bassXmlReader.getPlotDataLabels();
				for(short i=0; i<s.Length;i++)
				{
					// The chart's column labels are 1-based, so label i goes to column i + 1.
					axMSChart1.DataGrid.set_ColumnLabel((short)(i+1), 1, s[i]);
				}

				// These calls apply the Community filter to both variable lists once the data is
				// bound. The null arguments are ignored by the handlers.
				cboPlotBySpec_SelectedIndexChanged(null, null);  // Another Bandaid.
				cboChemSpecies_SelectedIndexChanged(null, null);
			}
			catch(NullReferenceException)
			{
				return false;
			}
			finally
			{
				((BASS_Interfaces.iBASSFeedback)BASS_Interfaces.bassStaticCommon.publicMDI).feedbackFinished();
				
			}

			return true;
		}

		private void prepareDropDownOptions()
		{
			/*
			 * 1) Make datatable of fish species
			 * 2) Make dataview of chemicals
			 * 3) Make dataview of graphingOptionsChemical.
			 * 4) Make dataview of graphingOptions.  (The data for activity and dry weight are in here.)
			 * 5) Use DropDownList style and link the combo box to the dataview.
			 */

			try
			{
				graphingOptions = bassXmlReader.getGraphingOptionsDataSet();  // As used so far this should return SpeciesName (optional), Chemical(optional), IndepVar, Expression, Agg, AggExpression
                
				// Make a datatable of fish species to set is as a datasource.
				DataTable dtFishSpecies = new DataTable("Species");
				dtFishSpecies.Columns.Add("Species");

				DataRow drHelp = dtFishSpecies.NewRow();
				// "Community" is always row 0, so a species combo box SelectedIndex of 0 means the
				// whole community. Index n means the n-th fish name from getFishnames. The plot
				// handlers pass this index straight on as speciesID.
				drHelp["Species"]="Community";
				dtFishSpecies.Rows.Add(drHelp);

				foreach(string s in bassXmlReader.getFishnames())
				{
					drHelp = dtFishSpecies.NewRow();
					drHelp["Species"]=s;
					dtFishSpecies.Rows.Add(drHelp);
				}

				// Make a datatable of chemical names so it can be used as a datasource for a DataView.
				DataTable dtCheminfo = new DataTable("Chemicals");
				dtCheminfo.Columns.Add("Chemical");
				bool bEnableChemCbo = false;  // Enable or disable the combo box next.
				foreach(string s in bassXmlReader.getChemnames())
				{
					drHelp = dtCheminfo.NewRow();
					drHelp[0]=s;
					// Single quotes are doubled so the name is a valid DataTable.Select literal.
					// Names already present are skipped, so duplicates from the reader appear
					// once.
					if(dtCheminfo.Select("Chemical = '"+(s == null ? s : s.Replace("'", "''"))+"'").Length == 0)	 // If it did not already exist then go ahead and add it.
					{
						dtCheminfo.Rows.Add(drHelp);  // This will exclude choices that were not actually setup with parameter names.
					}
					// Set for any name the reader returns, duplicate or not. An empty chemical
					// list leaves the chemical panel disabled.
					bEnableChemCbo = true;
				}
				pnlChem.Enabled = bEnableChemCbo; // This will allow the chemical combo boxes to become active.
			
				// Each combo box gets its own copied table, so filtering or sorting one view never
				// changes the list or current position of another.
				dvChem = new DataView(dtCheminfo.Copy());
				DataTable dtFishChem = dtFishSpecies.Copy();

				dvFishChem = new DataView(dtFishChem);
				dvVariableChem = new DataView(graphingOptions.Tables["GraphingOptionsChem"].Copy());

				// Non chem
				dvFishNonChem = new DataView(dtFishSpecies.Copy());
				dvVariableNonChem = new DataView(graphingOptions.Tables["GraphingOptions"].Copy());

				// DataSources
				// Chemical ComboBox
				cboChemical.DataSource = dvChem;  // dvChem is a dataview in this class.
				dvChem.Sort = "Chemical";  
				cboChemical.DisplayMember = "Chemical";	 // Yeah, I could have done this at the table level instead of the dataview.
				cboChemical.ValueMember = "Chemical";

				// Chemical Species ComboBox
				cboChemSpecies.DataSource = dvFishChem;
				cboChemSpecies.ValueMember = "Species";
				cboChemSpecies.DisplayMember = "Species";

				// Chemical Variable ComboBox
				cboChemVariable.DataSource = dvVariableChem;
				dvVariableChem.Sort = "IndepVar";
				cboChemVariable.DisplayMember = "IndepVar";
				// ValueMember is "Expression", so SelectedValue holds the expression text. That is
				// why it can be compared with "activity".
				cboChemVariable.ValueMember = "Expression";

				// Non-Chemical Variable ComboBox
				cboNonChemVariable.DataSource = dvVariableNonChem;
				dvVariableNonChem.Sort = "IndepVar";
				cboNonChemVariable.DisplayMember = "IndepVar";
				cboNonChemVariable.ValueMember = "Expression";

				// Non Chemical Species ComboBox
				cboPlotBySpec.DataSource = dvFishNonChem;
				cboPlotBySpec.DisplayMember = "Species";
				cboPlotBySpec.ValueMember = "Species";
			}

			catch(System.IO.FileNotFoundException)
			{
				MessageBox.Show("GraphingOptions.xml not found.");
			}
			catch(NullReferenceException)
			{
				MessageBox.Show("Could not read data.  May be incomplete. Closing plotting tool.");
			}
			catch(Exception)
			{
				MessageBox.Show("BASSXMLReader is not ready.  Could not extract information needed to fill combo boxes on the form.");
			}
		}
		
		private bool regenerateChartData(string VariableExpression, int speciesID, int chemID)  // -5 speciesID = Not valid, -6 chemID = Not valid
		{
			// aggregateOverCohorts is whatever the last handler set. The plot buttons set it just
			// before calling this.
			chartData = bassXmlReader.getPlotData(VariableExpression, speciesID, chemID, aggregateOverCohorts);
			if(chartData.Length == 0)
			{
				return false;
			}

			axMSChart1.ChartData = chartData;

			// Column Headers
			string[] s = bassXmlReader.getPlotDataLabels();  // The problem is that fish under six days columns are empty.
			for(short i=0; i<s.Length;i++)
			{
				axMSChart1.DataGrid.set_ColumnLabel((short)(i+1), 1, s[i]);// This should always be synced up with the chartData.
			}
			return true;
		}

		#endregion

		private void butPlotChem_Click(object sender, System.EventArgs e)
		{
			// GenerateResults() automatically tried to plot the first chemical.
			// This method will be responsible for regenerating the chart from this button on the form.
			try
			{
				int chemID=0;

				int speciesID = cboChemSpecies.SelectedIndex;
				string variableExpression = ((DataRowView)cboChemVariable.SelectedItem).Row["Expression"].ToString();

				// EXCEPTION HANDLING INFO ONLY.
				spIDEXCEPTION = speciesID;
				veEXCEPTION = variableExpression;

				// Title string.  Chem species version?
				if( cboChemical.Enabled.Equals(true) )
				{
					axMSChart1.Title.Text = cboChemVariable.Text + " of " + cboChemical.Text + " for " + cboChemSpecies.Text;
				}
				else
				{
					axMSChart1.Title.Text = cboChemVariable.Text + " for " + cboChemSpecies.Text;
				}
				
				if(cboChemVariable.SelectedValue.Equals("activity"))
				{
					chemID = 0;
				}
				else
				{
					// Chemical numbers start at 1 because 0 is passed for "activity". The combo box
					// is sorted by name, so the ID is the chosen name's place in the reader's list
					// (ordered by ID) plus one.
					chemID = Array.IndexOf(bassXmlReader.getChemnames(), cboChemical.SelectedValue)+1;  // zero is activity, adding one to compensate.
				}
				chemIDEXCEPTION = chemID;

				// "Agg" decides whether the expression is wrapped in the AggExpression function.
				aggregateOverCohorts = Convert.ToBoolean(((DataRowView)cboChemVariable.SelectedItem).Row["Agg"]);

				// Ouch, string works like value type, but I need it to be a reference so it's closer to the int case, so I have to copy the string instead.  Double ouch.
				// if I just change the string here it's the default parameter passed, and the string is the reference to it.
				string originalVariableExpression = (string)variableExpression.Clone();  // This is a bandaid.

				if(aggregateOverCohorts)
				{
					// If AggExpression is empty the wrapped text is just "(" + expression + ")",
					// two characters longer than the original. For example "dry_weight" (10)
					// becomes "(dry_weight)" (12), and the next check restores the plain
					// expression.
					variableExpression = ((DataRowView)cboChemVariable.SelectedItem).Row["AggExpression"].ToString()+"("+variableExpression+")";

					// Equal lengths here mean no aggregate function name was prepended, only the
					// parentheses.
					if(originalVariableExpression.Length.Equals( (variableExpression.Length - 2) ))
					{
						variableExpression = originalVariableExpression;
					} 

				}

				// Labels and Bandaid.
				axMSChart1.Plot.get_Axis(MSChart20Lib.VtChAxisId.VtChAxisIdY, 2).AxisTitle.Text = makeYLabelForChart(originalVariableExpression, cboChemVariable.Text);
				axMSChart1.Plot.get_Axis(MSChart20Lib.VtChAxisId.VtChAxisIdX, 1).AxisTitle.Text = "Time (Day)";
				if(regenerateChartData(variableExpression, speciesID, chemID))
				{
					// Do it.
					applyGeneratedChartData();
				}
				else
				{
					clearDataFromChart();
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("Exception occurred in plotting data. "+ex.Message +", chemID = "+chemIDEXCEPTION+", Species ID = "+spIDEXCEPTION+", Expression = "+veEXCEPTION);
			}
		}

		private void saveTempChartForTrial()
		{
			try
			{
				axMSChart1.EditCopy();
				System.Windows.Forms.IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
				Bitmap bmp = (Bitmap)iData.GetData(System.Windows.Forms.DataFormats.Bitmap, true);
			}
			catch(Exception)
			{
				MessageBox.Show("The image could not be saved as a trial at this time.");
			}
		}

		private void butPlot_Click(object sender, System.EventArgs e)
		{
			int chemID=0;  // Chemical does not apply.

			// Lets pending UI messages run before the data is requested.
			Application.DoEvents();
			
			int speciesID = cboPlotBySpec.SelectedIndex;
			// A new species filter can leave the variable list with no selection.
			if(cboNonChemVariable.SelectedIndex < 0) cboNonChemVariable.SelectedIndex = 0;
			string variableLookup = ((DataRowView)cboNonChemVariable.SelectedItem).Row["Expression"].ToString();

			
			axMSChart1.Plot.get_Axis(MSChart20Lib.VtChAxisId.VtChAxisIdY, 2).AxisTitle.Text = makeYLabelForChart(variableLookup, cboNonChemVariable.Text);
			axMSChart1.Plot.get_Axis(MSChart20Lib.VtChAxisId.VtChAxisIdX, 1).AxisTitle.Text = "Time (Day)";
			axMSChart1.Title.Text = cboNonChemVariable.Text + " for " + cboPlotBySpec.Text;

			// For aggregated variables the lookup becomes AggExpression(expression), for example
			// SUM(...).
			aggregateOverCohorts = Convert.ToBoolean(((DataRowView)cboNonChemVariable.SelectedItem).Row["Agg"]);  // Is it Agg or not?
			if( aggregateOverCohorts )   
			{
				variableLookup = ((DataRowView)cboNonChemVariable.SelectedItem).Row["AggExpression"].ToString()+"("+variableLookup+")";  // SUM(fish_count/(1+exp(-50*(body_length-{0})))) / SUM(fish_count)
			}

		
			if( regenerateChartData(variableLookup, speciesID, chemID) )
			{
				applyGeneratedChartData();
				statusBar1.Panels[0].Text = string.Empty;
			}
			else
			{
				clearDataFromChart();
			}

		}		

		private void clearDataFromChart()
		{
			try
			{
				statusBar1.Panels[0].Text = "No Data Available for This Selection";
				// A 1x1 zero array replaces the chart data so the previous plot disappears. The
				// status bar text explains why.
				double[,] chartDataTemp = new double[1,1];  // Overload store it.
				chartDataTemp[0,0]=0.0d;
				axMSChart1.ChartData = chartDataTemp;
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		private string makeYLabelForChart(string unitLookup, string variable)
		{
			// No units gives the plain variable name. Otherwise the units are appended in square
			// brackets.
			string units = bassXmlReader.getYUnits(unitLookup);
			if(string.Empty.Equals(units))
			{
				return variable;
			}
			return variable+"[ "+units+" ]";
		}

		private void applyGeneratedChartData()
		{
			BASS_Interfaces.bassStaticCommon.commonfeedBack.sendParsingFeedback("Completing chart generation.");
			for(short i=1; i <= axMSChart1.DataGrid.RowCount; i = (short)(i+labelInc))
			{
				axMSChart1.DataGrid.set_RowLabel(i, 1, Convert.ToString(i));
			}

			// Series are 1-based in the chart control.
			for(short i=1;i <= axMSChart1.Plot.SeriesCollection.Count(); i++)
			{
				axMSChart1.Plot.SeriesCollection.get__Item(i).Pen.Width = 22;
			}
			BASS_Interfaces.bassStaticCommon.commonfeedBack.feedbackFinished();
			Application.DoEvents();

		}
		private void label1_Click(object sender, System.EventArgs e)
		{
		
		}

		private void label5_Click(object sender, System.EventArgs e)
		{
		
		}

		private void cboNonChemVariable_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}
		#region Form Menu
		private void mnuProperties_Click(object sender, System.EventArgs e)
		{
			BPFProperties bp	 = new BPFProperties(BASSFileName);
			bp.ShowDialog();
		}

		private void mnuSaveAs_Click(object sender, System.EventArgs e)
		{
			if(saveFileDialog1.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			// EditCopy overwrites the clipboard, so the user's clipboard content is captured first
			// and put back in finally. This happens whether or not the save succeeds.
			System.Windows.Forms.IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
			try
			{
				axMSChart1.EditCopy();
				// The clipboard does not carry bitmaps on every platform, so the picture is drawn
				// from the chart itself.
				Bitmap bmp = new Bitmap(axMSChart1.Width, axMSChart1.Height);
				axMSChart1.DrawToBitmap(bmp, axMSChart1.ClientRectangle);
				bmp.Save(saveFileDialog1.FileName, ImageFormat.Jpeg);
				bmp.Dispose();
			}
			catch(Exception)
			{
				MessageBox.Show("Chart image could not be saved at this time.");
			}
			finally
			{
				try
				{
					Clipboard.SetDataObject(iData, true);  // Attempt to put the data back.
				}
				catch {}  // ignore all failures.
			}

		}

		private void mnuPrint_Click(object sender, System.EventArgs e)
		{
			PrintDocument pdoc = new PrintDocument();

			PrinterSettings settings = new PrinterSettings();
			printDialog1.PrinterSettings = settings;

			DialogResult result = printDialog1.ShowDialog();
			if (result == DialogResult.OK)
			{ 
				// Same clipboard capture and restore as Save As, around the chart copy used for
				// printing.
				System.Windows.Forms.IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();

				try
				{
					axMSChart1.EditCopy();
					Application.DoEvents();

					// Kept in the field because pd_PrintPage draws this bitmap after Print starts.
					bmp = new Bitmap(axMSChart1.Width, axMSChart1.Height);
					axMSChart1.DrawToBitmap(bmp, axMSChart1.ClientRectangle);

					pdoc.PrinterSettings = printDialog1.PrinterSettings;
					pdoc.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);
					pdoc.Print();
				}
				catch(Exception)
				{
					MessageBox.Show("The print job could not be completed at this time.");
				}
				finally
				{
					try
					{
						Clipboard.SetDataObject(iData, true);
					}
					catch {} // ignore all failures.
				}
			}

		}

		private void pd_PrintPage(object sender, PrintPageEventArgs e)
		{
			System.Drawing.RectangleF rectf = e.Graphics.VisibleClipBounds;

			float bmpX = bmp.Width;
			float bmpY = bmp.Height;
			
			// The image is scaled by the width ratio alone, so the aspect ratio is kept. A 400x200
			// bitmap on an 800-wide printable area becomes 800x400.
			float Width_Ratio = rectf.Width/bmpX;
			
			e.Graphics.DrawImage(bmp, 0, 0, bmpX*Width_Ratio, bmpY*Width_Ratio);
		}
		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		#endregion

		private void PlotForm_Load(object sender, System.EventArgs e)
		{
			// Starts disabled; the variable selection handler enables it when the variable is not
			// activity.
			cboChemical.Enabled = false; // This should enable this box when data is available to populate it with.
		}

		private void cboChemSpecies_SelectedValueChanged(object sender, System.EventArgs e)
		{
		}

		private void cboChemSpecies_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DataRowView drv = (DataRowView)cboChemSpecies.SelectedItem;
			filterDataStrings(drv, dvVariableChem, cboChemVariable);
			// cboChemVariable is passed as sender so the chemical box enable state and status text
			// follow the newly filtered variable list.
			cboNonChemVariable_SelectedValueChanged(cboChemVariable, null);
		}

		private void cboPlotBySpec_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DataRowView drv = (DataRowView)cboPlotBySpec.SelectedItem;
			filterDataStrings(drv, dvVariableNonChem, cboNonChemVariable);
			cboNonChemVariable_SelectedValueChanged(null, null);

		}

		private void filterDataStrings(DataRowView drvSpecies, DataView dvVariable, ComboBox cboVariable)
		{
			try
			{
				if(drvSpecies["Species"].ToString().Equals("Community"))
				{
					// For the whole community only variables marked as aggregatable are offered.
					dvVariable.RowFilter = "Agg = true";
					aggregateOverCohorts = true;
				}
				else 
				{
					// With nothing selected yet the aggregate flag defaults to false.
					if(null != cboVariable.SelectedValue)
					{
						DataRowView drv = (DataRowView)cboVariable.SelectedItem;
						aggregateOverCohorts = Convert.ToBoolean(drv["Agg"]);
					}
					else
					{
						aggregateOverCohorts = false;
					}
					dvVariable.RowFilter = string.Empty;
				}
			}
			catch(Exception)
			{
			}
		}

		private void cboNonChemVariable_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Another observation.  With the agg - SUM click formula, you can tell which chemicals duplicate fish, and also 
			// you can see that in these cases, the underlying applications filter out the fish that are dead (because they are not the same amount.
			try
			{
				// doPlotting and cboPlotBySpec_SelectedIndexChanged call this with a null sender.
				// That call only returns, and the status text is not updated.
				if(sender == null)
				{
					return;
				}

				DataRowView drv = (DataRowView)((System.Windows.Forms.ComboBox)sender).SelectedItem;
				changeStatusBarDescText(drv);  // Variables don't need to be filtered.

				if(((System.Windows.Forms.ComboBox)sender).Name.Equals("cboChemVariable"))
				{
					// The chemical box is disabled for "activity", because activity uses chemID 0
					// and no chemical choice.
					cboChemical.Enabled = (false == drv.Row["Expression"].ToString().Equals("activity"));
				}
	
			}
			catch(System.NullReferenceException)
			{
				cboChemical.Enabled=true;
			}
		}

		private void changeStatusBarDescText(DataRowView drv)
		{
			try
			{
				// This also overwrites aggregateOverCohorts. The plot handlers reread "Agg" from
				// the selected row before plotting, so that value is the one used.
				aggregateOverCohorts = Convert.ToBoolean(drv.Row["Agg"].ToString()); // Get the agg field.
				sbAboutPlot.Text = drv.Row["GraphDesc"].ToString();  // should be an expression at this point.
			}
			catch(Exception)
			{
			}

		}

		private void PlotForm_Resize(object sender, System.EventArgs e)
		{
			// Keeps the single status panel as wide as the bar after each resize.
			sbAboutPlot.Width = statusBar1.Width;  // Make it size properly to the form.
		}

		private void mnuQuickSave_Click(object sender, System.EventArgs e)
		{
			// Attempt to capture the currently displayed chart into experiment inspector trials.
			saveTempChartForTrial();
		}

		private void mnuGraph_Popup(object sender, System.EventArgs e)
		{
			// Enable or disable the choices available based on what form we insvoked this one from.
			bool moveBackToDesktopApp = false;

			// The flag is always false here, so QuickSave is always disabled.
			mnuQuickSave.Enabled = moveBackToDesktopApp;


		}

	}
}
