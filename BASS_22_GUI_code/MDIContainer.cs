/*
 * Acts as the main MDI window that hosts the editor windows and turns menu choices into
 * bassMessage requests for the controller passed to the second constructor. That controller also
 * calls back into accept, and handleMessage only records a failed BASS root in bassRootError. Each
 * root change sends setBASSRoot, checks that flag as soon as accept returns and then clears it, so
 * only an error reported during that call affects the title. The File > Set BASS Root submenu is
 * rebuilt from the MRU list in xml\mru.xml (schema mru.xsd) under the startup folder, which holds
 * at most ten rows. On load the form registers itself in bassStaticCommon so that parsing progress
 * reaches the status bar through sendParsingFeedback and feedbackFinished.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.XPath;

using BASS_Interfaces;
using BASS_FORM_LIBRARY;

namespace BASS_22_GUI_code
{
	/// <summary>
	/// Summary description for MDIContainer.
	/// </summary>
	public class MDIContainer : System.Windows.Forms.Form, IbassMessageReceiver, iBASSFeedback
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuFile;
        private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuFileSeparator;
		private System.Windows.Forms.MenuItem mnuExit;
		/// <summary>
		/// Receives every outgoing message. Only the controller constructor sets it, so a form
		/// built with the parameterless constructor has nothing to send menu requests to.
		/// </summary>
		private IControllerObservable myIcon;
		private System.Windows.Forms.MenuItem mnuSetBassRoot;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.MenuItem menuDirView;
		private System.Windows.Forms.MenuItem mnuView;
        private System.Windows.Forms.MenuItem mnuEventViewer;
        bool feedbackFromGraph = false;
        /// <summary>
        /// One status bar is reused for every root change: the root-change handlers and
        /// setStatusBar add it to Controls, and feedbackFinished removes it.
        /// </summary>
        StatusBar statusBar1 = new StatusBar();
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Shared empty path, used as the source of the event viewer request.
        /// </summary>
        private dataPath blankDP = new dataPath("");
		/// <summary>
		/// Root read at the start of MRUMenu_Click, before either root-change path runs; the title
		/// falls back to it when the new root is rejected.
		/// </summary>
		string prevBassRootString = string.Empty;
		/// <summary>
		/// Bare window title captured at load, so every title update rebuilds from it instead of
		/// appending to an older root suffix.
		/// </summary>
		string original_text;
		/// <summary>
		/// Set by handleMessage during myIcon.accept and cleared by the root-change handlers after
		/// they read it.
		/// </summary>
		private bool bassRootError = false;
        private MenuItem mnuWindow;
		private MenuItem mnuAbout;

		public MDIContainer()
		{
			//
			// Required for Windows Form Designer support
			//
            InitializeComponent();
			// Builds the root submenu from the MRU file before any controller is attached.
			addMenuRanges();
		}
		public MDIContainer(IControllerObservable icon)
			: this()
		{
			myIcon = icon;
			// Registers as observer so controller messages arrive through accept.
			myIcon.addObserver(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		protected void generateProjectList()
		{
			ArrayList al = new ArrayList();
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		/// 
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MDIContainer));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
            this.mnuSetBassRoot = new System.Windows.Forms.MenuItem();
			this.mnuFileSeparator = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuView = new System.Windows.Forms.MenuItem();
			this.menuDirView = new System.Windows.Forms.MenuItem();
            this.mnuEventViewer = new System.Windows.Forms.MenuItem();
            this.mnuWindow = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
            this.mnuAbout = new System.Windows.Forms.MenuItem();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFile,
            this.mnuView,
            this.mnuWindow,
            this.mnuHelp});
			this.mnuFile.Index = 0;
            this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuSetBassRoot,
            this.mnuFileSeparator,
            this.mnuExit});
			this.mnuFile.Text = "File";
			// 
			// mnuSetBassRoot
			// 
            this.mnuSetBassRoot.Index = 0;
            this.mnuSetBassRoot.Text = "&Set BASS Root";
			this.mnuFileSeparator.Index = 1;
			this.mnuFileSeparator.Text = "-";
			this.mnuExit.Index = 2;
			this.mnuExit.Text = "Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuView
			// 
			this.mnuView.Index = 1;
            this.mnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuDirView,
            this.mnuEventViewer});
			this.mnuView.Text = "View";
			// 
			// menuDirView
			// 
			this.menuDirView.Index = 0;
			this.menuDirView.Text = "Directory View";
			this.menuDirView.Click += new System.EventHandler(this.menuDirView_Click);
            // 
            // mnuEventViewer
            // 
            this.mnuEventViewer.Index = 1;
            this.mnuEventViewer.Text = "Event Viewer";
            this.mnuEventViewer.Click += new System.EventHandler(this.mnuEventViewer_Click);
            // 
            // mnuWindow
            // 
            this.mnuWindow.Index = 2;
            this.mnuWindow.MdiList = true;
            this.mnuWindow.Text = "Window";
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 3;
            this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuAbout});
			this.mnuHelp.Text = "Help";
			this.mnuAbout.Index = 0;
			this.mnuAbout.Text = "About BASS GUI";
			this.mnuAbout.Click += new System.EventHandler(this.showAbout);
            // 
            // MDIContainer
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(584, 361);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Menu = this.mainMenu1;
            this.Name = "MDIContainer";
            this.Text = "BASS version 2.2";
            this.Load += new System.EventHandler(this.MDIContainer_Load);

		}
		#endregion

		private void MDIContainer_Load(object sender, System.EventArgs e)
		{
			this.WindowState = FormWindowState.Maximized;
			// Stores the designer title before the root is appended below.
			this.original_text = (string) this.Text.Clone();

			// Appends the configured root to the title, for example "BASS version 2.2 C:\bass".
			this.Text += " " + getBassRootString();
			// Publishes this form as the shared MDI parent and the feedback target used during
			// parsing.
			bassStaticCommon.publicMDI = this;
			bassStaticCommon.commonfeedBack = this;
		}
		public void CancelClicked(){}

		#region IbassMessageReceiver Members

		public bool isMDI()
		{
			return true;
		}

		public int getFileCode()
		{
			// Not tied to any file, so it reports the invalid file code.
			return (int)fileCodes.invalidCode;
		}

		public void accept(bassMessage msg)
		{
			handleMessage(msg);
		}

		public void handleMessage(bassMessage msg)
		{
            // Only the DOM manager's report of a folder it could not load marks a failed root.
            // Every other message is ignored.
            if (msg.getProcedure().Equals(bassMessage.procedure.errorReport) && ("" + msg.getProcedureParameter()).StartsWith("BASS directory not found"))
			{
				// Not cleared here; only the code that sent setBASSRoot resets it.
				bassRootError = true;
			}
		}

		#endregion   

		#region private functions
		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Reuses one message object: the procedure is switched from openFile to openEditor between
		/// the two sends of the same path.
		/// </summary>
		private void menuItem3_Click_1(object sender, System.EventArgs e)
		{
			dataPath newDP = new dataPath();
			newDP.bassCommand = "header";
			newDP.fileName = "evergld1.prj";
			newDP.fileOrder = 3;
			newDP.fileKind = dataPath.kindOfFile.project;
			newDP.addDirectory("projects");
			newDP.addDirectory("example1");
			bassMessage msg1 = new bassMessage();
			msg1.setSourceDataPath(newDP);
			msg1.setProcedure(bassMessage.procedure.openFile);
		
			myIcon.accept(msg1);
			msg1.setProcedure(bassMessage.procedure.openEditor);
			myIcon.accept(msg1);
		}
		/// <summary>
		/// Sends two requests in order: openFile with dp, then loadFileElements with a clone of dp
		/// rather than the same path object.
		/// </summary>
		private void openFileCommand(dataPath dp)
		{
			bassMessage msg = new bassMessage();
			msg.setSourceDataPath(dp);
			msg.setProcedure(bassMessage.procedure.openFile);
			myIcon.accept(msg);		

			bassMessage msg2 = new bassMessage();
			msg2.setProcedure(bassMessage.procedure.loadFileElements);
			msg2.setSourceDataPath(dp.Clone());
			myIcon.accept(msg2);
		}

		/// <summary>
		/// Each of these handlers builds a fixed path from a file kind, a file name and directories
		/// added in order (here projects, then example1), and hands it to openFileCommand.
		/// </summary>
		private void mnuOpenProject_Click(object sender, System.EventArgs e)
		{
			dataPath dp = new dataPath();
			dp.fileKind = dataPath.kindOfFile.project;
			dp.fileName ="evergld1.prj";
			dp.addDirectory("projects");
			dp.addDirectory("example1");
			openFileCommand(dp);
		}

		private void mnuOpenProperty_Click(object sender, System.EventArgs e)
		{
			dataPath dp = new dataPath();
			dp.fileKind = dataPath.kindOfFile.chemicalProperty;
			dp.fileName = "methyl_hg.prp";
			dp.addDirectory("property");
			openFileCommand(dp);
		}

		private void muOpenLMB_Click(object sender, System.EventArgs e)
		{
			dataPath dp = new dataPath();
			dp.fileKind = dataPath.kindOfFile.fish;
			dp.fileName =  "lgmouth.fsh";
			dp.addDirectory("fish");
			openFileCommand(dp);
		}

		private void mnuChemical_Click(object sender, System.EventArgs e)
		{
			dataPath dp = new dataPath();
			dp.fileKind = dataPath.kindOfFile.chemicalExposure;
			dp.fileName = "mercury.chm";
			dp.addDirectory("projects");
			dp.addDirectory("example1");
			openFileCommand(dp);
		}

		private void mnuCommunity_Click(object sender, System.EventArgs e)
		{
			dataPath dp = new dataPath();
			dp.fileKind = dataPath.kindOfFile.community;
			dp.fileName  = "evergld1.cmm";
			dp.addDirectory("community");
			openFileCommand(dp);
		}

		/// <summary>
		/// Opens the folder dialog at the current root; choosing Cancel changes nothing.
		/// </summary>
		private void mnuSetBassRoot_Click(object sender, System.EventArgs e)
		{
			string defaultDir = this.getBassRootString();
			this.folderBrowserDialog1.SelectedPath = defaultDir;
			this.folderBrowserDialog1.Description = "Select a folder and click 'OK' to specify a new BASS root.";
			DialogResult result = this.folderBrowserDialog1.ShowDialog();

			if(result.Equals(DialogResult.OK ))
			{
				// The status bar is shown before setBASSRoot is sent, so sendParsingFeedback has
				// a visible bar during parsing. feedbackFinished removes it again.
				this.statusBar1.Dock = System.Windows.Forms.DockStyle.Top;
				this.statusBar1.Location = new System.Drawing.Point(0, 0);
				this.statusBar1.Name = "statusBar1";
				this.statusBar1.Size = new System.Drawing.Size(583, 22);
				this.statusBar1.TabIndex = 1;
				this.statusBar1.Visible = true;
				this.Controls.Add(this.statusBar1);
				bassMessage msg = new bassMessage();
				msg.setProcedure(bassMessage.procedure.setBASSRoot);
				string fileString = folderBrowserDialog1.SelectedPath;

                // The chosen folder travels as the procedure parameter, with an empty source path.
                msg.setProcedureParameter(fileString);
                dataPath dp = new dataPath(String.Empty);
                msg.setSourceDataPath(dp);
                myIcon.accept(msg);

				if(!bassRootError)
				{
					this.Text = this.original_text + " " + getBassRootString();
					// Only an accepted root is added to the MRU list, with the folder path as both
					// its visible text and its tag.
					saveNewMRUMenuItem(fileString, fileString, "BASSRoot");
				}
				else
				{
					this.Text = this.original_text + " " + this.prevBassRootString;
				}

				this.bassRootError = false;
				// Rebuilds the submenu so that a newly saved folder appears in it.
				this.addMenuRanges();
			}
		}



		/// <summary>
		/// Rewrites the MRU file. A tag that matches any non-deleted row, in any category, means
		/// nothing is added or written. For example, with ten rows and a new folder, row 0 is
		/// marked deleted and the new row is added, so the saved file again holds ten rows.
		/// </summary>
		private void saveNewMRUMenuItem(string text, string tag, string category)
		{
			DataSet mruset = new DataSet();
			mruset.ReadXmlSchema(Application.StartupPath + @"\xml\mru.xsd");
			mruset.ReadXml(Application.StartupPath+  @"\xml\mru.xml");
			// At ten rows the oldest row, the first, is deleted. The deletion only reaches disk when
			// a new row is also written.
			if(mruset.Tables["MRUItems"].Rows.Count == 10)
				mruset.Tables["MRUItems"].Rows[0].Delete();
			bool shouldAddNew = true;
			DataRow dr;
			foreach(DataRow r in mruset.Tables["MRUItems"].Rows)
			{
				if(r.RowState != DataRowState.Deleted && tag.Equals(r["HiddenTag"].ToString()))
					shouldAddNew=false;
			}
			if(shouldAddNew)
			{
				dr = mruset.Tables["MRUItems"].NewRow();
				dr["VisibleText"] = text;
				dr["HiddenTag"] = tag;
				dr["Category"] = DateTime.Now;
				dr["Category"] = category;

				mruset.Tables["MRUItems"].Rows.Add(dr);
				mruset.WriteXml(Application.StartupPath + @"\xml\mru.xml");
			}

		}
		/// <summary>
		/// Shows the same status bar as the root-change handlers and also sets the wait cursor,
		/// which feedbackFinished restores.
		/// </summary>
		public void setStatusBar()
		{
			this.Cursor = Cursors.WaitCursor;
			this.statusBar1.Dock = System.Windows.Forms.DockStyle.Top;
			this.statusBar1.Location = new System.Drawing.Point(0, 0);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(583, 22);
			this.statusBar1.TabIndex = 1;
			this.statusBar1.Visible = true;
			this.Controls.Add(this.statusBar1);
		}

		/// <summary>
		/// Reads /bassconfig/bassRoot from the shared config document; the node must exist, because
		/// InnerText is read without a check.
		/// </summary>
		private string getBassRootString()
		{
			XmlDocument config = bassStaticCommon.getBASSConfigDoc();
			XmlNode n = config.SelectSingleNode("/bassconfig/bassRoot");
			string bassRoot = n.InnerText;
			return bassRoot;
		}
		/// <summary>
		/// Requests the directory view, using a root-kind path as the source.
		/// </summary>
		private void menuDirView_Click(object sender, System.EventArgs e)
		{
			bassMessage msg = new bassMessage();
			dataPath rootPath = new dataPath();
			rootPath.fileKind = dataPath.kindOfFile.root;
			msg.setSourceDataPath(rootPath);
			msg.setProcedure(bassMessage.procedure.openDirView);
			myIcon.accept(msg);
		}
		private void mnuEventViewer_Click(object sender, System.EventArgs e)
		{
			bassMessage msg = new bassMessage();
			msg.setSourceDataPath(blankDP);
			msg.setProcedure(bassMessage.procedure.showEventViewer);
			myIcon.accept(msg);
		}
		private void mnuOutputAnalyzer_Click(object sender, System.EventArgs e)
		{
		}



		#endregion

		#region Implement iBASSFeedbackMembers

		public void sendParsingFeedback(string filename)
		{
            this.statusBar1.Text = filename;
            // Pumps pending window messages so the bar repaints while parsing runs on the UI
            // thread.
            Application.DoEvents();
		}
        public void feedbackFinished()
        {
            this.Controls.Remove(statusBar1);
            this.Cursor = Cursors.Default;
        }

		public dataPath getObserverDataPath()
		{
			// This window observes no data path.
			return null;
		}

		#endregion
		private void showAbout(object sender, System.EventArgs e)
		{
			// Reuses the splash screen as a modal About box, with its close button and internal
			// version label made visible.
			SplashScreen ss = new SplashScreen();
			ss.butClose.Visible = true;
			ss.lblInternalVersion.Visible = true;
			ss.ShowDialog();
		}
		#region MRU Menu Manipulation Functions

		public void addMenuRanges()
		{
			// Clears the old items first. If getMenuItems returns null, the submenu stays empty
			// and assignMenuDelegates has nothing to wire.
			mnuSetBassRoot.MenuItems.Clear();
			MenuItem[] items = getMenuItems("New Folder");
			if(items != null)
				mnuSetBassRoot.MenuItems.AddRange(items);
			assignMenuDelegates();
		}
		/// <summary>
		/// Builds an array two longer than the number of BASSRoot rows. Slot 0 holds defaultItem
		/// and slot 1 a separator. For example, three BASSRoot rows give five items. Any read
		/// failure is shown in a message box and yields null.
		/// </summary>
		private MenuItem[] getMenuItems(string defaultItem)
		{
			try
			{
				DataSet mruset = new DataSet();
				mruset.ReadXmlSchema(Application.StartupPath + @"\xml\mru.xsd");
				mruset.ReadXml(Application.StartupPath + @"\xml\mru.xml");
				int length = mruset.Tables["MRUItems"].Select("Category = 'BASSRoot'").Length;
				
				MenuItem[] mruArray = new MenuItem[length+2];
				mruArray[0] = new MenuItem(defaultItem);
				mruArray[1] = new MenuItem("-");
				int i=2;
				MenuItem mi;
				foreach(DataRow dr in mruset.Tables["MRUItems"].Select("Category = 'BASSRoot'"))
				{
					mi = new MenuItem(dr["VisibleText"].ToString());
					mruArray[i] = mi;
					i++;

				}
				return mruArray;
			}
			catch(Exception ex)
			{
				MessageBox.Show("Exception occurred while loading menu items.  " + ex.Message);
				return null;
			}
		}
		public void assignMenuDelegates()
		{
			// Every item, including New Folder and the separator, gets MRUMenu_Click. The items
			// are new objects after each rebuild, so handlers do not pile up.
			foreach(MenuItem mi in this.mnuSetBassRoot.MenuItems)
			{
				mi.Click += new EventHandler(this.MRUMenu_Click);
			}
		}
		private void MRUMenu_Click(object sender, System.EventArgs e)
		{
			string menuString = string.Empty;
			this.prevBassRootString = this.getBassRootString();
			// The text match must agree with the default item name passed in addMenuRanges.
			if(((MenuItem)sender).Text.Equals("New Folder"))
			{
				mnuSetBassRoot_Click(null, null);
			}
			else
			{
				// An MRU item's text is a folder path, which is sent as the new root. Unlike the
				// dialog path, this path does not save it to the MRU list again.
				menuString = ((MenuItem)sender).Text;
				this.statusBar1.Dock = System.Windows.Forms.DockStyle.Top;
				this.statusBar1.Location = new System.Drawing.Point(0, 0);
				this.statusBar1.Name = "statusBar1";
				this.statusBar1.Size = new System.Drawing.Size(583, 22);
				this.statusBar1.TabIndex = 1;
				this.statusBar1.Visible = true;
				this.Controls.Add(this.statusBar1);
				bassMessage msg = new bassMessage();
				msg.setProcedure(bassMessage.procedure.setBASSRoot);
				msg.setProcedureParameter(menuString);
				dataPath dp = new dataPath(String.Empty);
				msg.setSourceDataPath(dp);
                myIcon.accept(msg);
				if(!bassRootError)
				{
					this.Text = this.original_text + " " + getBassRootString();
				}
				else
				{
					this.Text = this.original_text + " " + this.prevBassRootString;
				}

				this.bassRootError = false;
			}
			// Rebuilds in both branches; after New Folder with OK the submenu has already been
			// rebuilt once inside mnuSetBassRoot_Click.
			this.addMenuRanges();
		}

		#endregion
	}
}
