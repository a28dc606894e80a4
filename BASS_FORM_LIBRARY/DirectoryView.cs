/*
 * Shows a tree of folders and files in a window with a toolbar and several menus, and keeps which
 * menu items and buttons are enabled in step with the selected node. Every selection first
 * disables nearly everything in initializeMenuAndBtnStates. It then re-enables items from the
 * node's Tag string. Tags starting with "DIR_" get folder items, with two regular expressions
 * picking out the projects folder and the folders inside it; any other tag gets file items, plus
 * project items when it contains ".prj". Toolbar buttons and the secondary menus mostly forward to
 * the context menu items through PerformClick, and getMenuItems hands those items out by key so
 * callers can reach them.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using BASS_FORM_LIBRARY;
using BASS_Interfaces;
using System.Text.RegularExpressions;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Summary description for the Directory Hierarchy form. This is the form we treat
	/// as the bass3_0 workspace.
	/// It contains:
	/// 1) a treeview that holds the directories and project files.
	/// 2) a tool bar for various actions.
	/// 3) five menus: a context (main) menu for the form, 3 context menus for tool bar buttons (add, copy, run) and one menu for messaging options.
	/// </summary>
	public class DirectoryView : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set to true only by enableProjDirItems; the other enable methods set it back to false.
		/// initializeMenuAndBtnStates does not touch it, so selecting a node without a Tag keeps
		/// the previous value.
		/// </summary>
		public bool projectDirectorySelected = false;
		private System.Windows.Forms.TreeView treeView;
		/// <summary>
		/// Attached to treeView as its context menu; its items are all disabled and then re-enabled
		/// on each selection.
		/// </summary>
		public System.Windows.Forms.ContextMenu contextMenu1;

        /// Use a help provider and link it to the current help file
		private System.Windows.Forms.HelpProvider BASSHelp;
		
		/// Required designer variable.
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ImageList toolBarIcons;
		/// <summary>
		/// Loaded from the form's resources at 12x12; this form does not attach it to the tree.
		/// </summary>
		public System.Windows.Forms.ImageList nodeImages;

		private System.Windows.Forms.MenuItem mnuViewMsgFile;
		private System.Windows.Forms.ToolBarButton tb_validate;
		private System.Windows.Forms.ToolBarButton tb_sep1;
		private System.Windows.Forms.ToolBarButton tb_expand;
		private System.Windows.Forms.ToolBarButton tb_add;
		private System.Windows.Forms.ToolBarButton tb_collapse;
		private System.Windows.Forms.ToolBarButton tb_edit;
		private System.Windows.Forms.ToolBarButton tb_cut;	
		private System.Windows.Forms.ToolBarButton tb_copy;
		private System.Windows.Forms.ToolBarButton tb_paste;
		private System.Windows.Forms.ToolBarButton tb_delete;
		private System.Windows.Forms.ToolBarButton tb_sep2;
		
		private System.Windows.Forms.ToolBarButton tb_rename;
		private System.Windows.Forms.ToolBarButton tb_sep3;
		private System.Windows.Forms.ToolBarButton tb_run;
		private System.Windows.Forms.ToolBarButton tb_viewMessage;
		
		private System.Windows.Forms.MenuItem mnuBuildProject;
		private System.Windows.Forms.MenuItem mnuRunProject;
		private System.Windows.Forms.MenuItem mnuSeparator1;

		private System.Windows.Forms.MenuItem mnuCopy;
		private System.Windows.Forms.MenuItem mnuPaste;
		private System.Windows.Forms.MenuItem mnuDelete;
		private System.Windows.Forms.MenuItem mnuCut;
		private System.Windows.Forms.MenuItem mnuRename;
		private System.Windows.Forms.MenuItem mnuClone;
		
		//context menu for add new button
		private System.Windows.Forms.ContextMenu addNewMenu;

        private System.Windows.Forms.MenuItem mnuAddPrjDir;
        private System.Windows.Forms.MenuItem mnuAddPrjFile;
        private System.Windows.Forms.MenuItem mnuAddCmmFile;
        private System.Windows.Forms.MenuItem mnuAddFshFile;

        private System.Windows.Forms.MenuItem mnuAddDatFile;
        private System.Windows.Forms.MenuItem mnuAddPrpFile;
		private System.Windows.Forms.MenuItem mnuAddClone;
		private System.Windows.Forms.MenuItem mnuAddChmFile;
		
		//context menu for run button
		private System.Windows.Forms.ContextMenu runMenu;
		private System.Windows.Forms.MenuItem mnuSeparator4;
		private System.Windows.Forms.MenuItem mnuRunProjectButton;
		private System.Windows.Forms.MenuItem mnuRunProjectOptions;
		
		
		private System.Windows.Forms.MenuItem mnuSeparator2;
		private System.Windows.Forms.MenuItem mnuEdit;
		private System.Windows.Forms.ToolBarButton sep0;
		private System.Windows.Forms.MenuItem mnuSeparator3;
		/// <summary>
		/// The "Add" submenu of contextMenu1; each of its seven items forwards to the matching
		/// addNewMenu item via PerformClick.
		/// </summary>
		private System.Windows.Forms.MenuItem mnuAddSubmenu;
		private System.Windows.Forms.MenuItem mnuAddPrjDir2;
		private System.Windows.Forms.MenuItem mnuAddPrjFile2;
        private System.Windows.Forms.MenuItem mnuAddCmmFile2;
		private System.Windows.Forms.MenuItem mnuAddFshFile2;
        private System.Windows.Forms.MenuItem mnuAddDatFile2;
		private System.Windows.Forms.MenuItem mnuAddPrpFile2;
		private System.Windows.Forms.MenuItem mnuAddChmFile2;
		
		//context menu for view msg button
		private System.Windows.Forms.ContextMenu viewMessageMenu;
		private System.Windows.Forms.MenuItem mnuViewMessage;
		private System.Windows.Forms.MenuItem mnuViewBSS;
		private System.Windows.Forms.MenuItem mnuCTViewBSS;
		
		private System.Windows.Forms.MenuItem mnuCopyName;
		
		//context menu for copy menu
		private System.Windows.Forms.ContextMenu copyMenu;
		private System.Windows.Forms.MenuItem mnuSubCopyFile;
		private System.Windows.Forms.MenuItem mnuSubCopyName;
		private System.Windows.Forms.ToolBarButton tb_refresh;
		
		//refresh directory view
		private System.Windows.Forms.MenuItem mnuRefresh;
		private System.Windows.Forms.MenuItem mnuOutputAnalyzer;
		private System.Windows.Forms.ToolBarButton tb_oa;

		public DirectoryView()
		{
			// The controls must exist before their states are set, so InitializeComponent has to
			// run first.
			InitializeComponent();
			initializeMenuAndBtnStates();
		}
		/// <summary>
		/// Callers fill this tree; the Tag strings they put on nodes decide which items
		/// enableMenusAndButtons turns on.
		/// </summary>
		public TreeView getTree()
		{
			return this.treeView;
		}

		/// <summary>
		/// mnuEdit is turned on only by enableFileItems, so this is true only when a node whose tag
		/// does not start with "DIR_" is selected.
		/// </summary>
		public bool isSelectionEditable()
		{
			return this.mnuEdit.Enabled;
		}
		
		/// <summary>
		/// True after enableFileItems (any file node) or enableProjDirItems (a folder inside the
		/// projects folder).
		/// </summary>
		public bool isSelectionDeletable()
		{
			return this.mnuDelete.Enabled;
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

        /// <summary>
        ///     Return a dictionary with all enabled/disabled items of the context menu.
        /// </summary>
        /// <returns></returns>
        public IDictionary getMenuItems()
        {
            // Hashtable keys are case-sensitive, and Add throws on a repeated key, so every key
            // below must be distinct. The values are the live MenuItem objects rather than flags,
            // so reading Enabled through them reflects the current selection. "clone" is the
            // context-menu item and "clone2" is the toolbar drop-down item. The "Add" submenu
            // items are not included.
            IDictionary menuItemEnabled = new Hashtable();

            menuItemEnabled.Add( "edit", this.mnuEdit );
            menuItemEnabled.Add( "cut", this.mnuCut );
            menuItemEnabled.Add( "copy", this.mnuCopy );
            menuItemEnabled.Add( "copyName", this.mnuCopyName );
            menuItemEnabled.Add( "clone", this.mnuClone );
            menuItemEnabled.Add( "paste", this.mnuPaste );
            menuItemEnabled.Add( "validate", this.mnuBuildProject );
            menuItemEnabled.Add( "run", this.mnuRunProject );
            menuItemEnabled.Add( "outputanalyzer", this.mnuOutputAnalyzer );
            menuItemEnabled.Add( "info", this.mnuViewMsgFile );
            menuItemEnabled.Add( "bss", this.mnuViewBSS );
            menuItemEnabled.Add( "delete", this.mnuDelete );
            menuItemEnabled.Add( "rename", this.mnuRename );
            menuItemEnabled.Add( "clone2", this.mnuAddClone );
            menuItemEnabled.Add( "newPrj", this.mnuAddPrjFile );
            menuItemEnabled.Add( "newCmm", this.mnuAddCmmFile );
            menuItemEnabled.Add( "newFsh", this.mnuAddFshFile );

            menuItemEnabled.Add( "newPrp", this.mnuAddPrpFile );
            menuItemEnabled.Add( "newdat", this.mnuAddDatFile );
            menuItemEnabled.Add( "newChm", this.mnuAddChmFile );
            menuItemEnabled.Add( "newprjdir", this.mnuAddPrjDir );
            menuItemEnabled.Add( "refresh", this.mnuRefresh );
           
            return menuItemEnabled;
        }

        /// <summary>
        ///     Enable or disable context menu items for the DirectoryView based on the type of node that was clicked on.
        /// </summary>
        public void adjustControls()
        {
			// Same steps as treeView_AfterSelect, for callers that change the tree themselves.
			// Here the Tag is cast to string, so a Tag of any other type makes the cast throw.
			initializeMenuAndBtnStates();			
	        if( this.treeView.SelectedNode != null && this.treeView.SelectedNode.Tag != null )
			    enableMenusAndButtons( (string) this.treeView.SelectedNode.Tag );
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DirectoryView));
			this.treeView = new System.Windows.Forms.TreeView();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.mnuBuildProject = new System.Windows.Forms.MenuItem();
			this.mnuRunProject = new System.Windows.Forms.MenuItem();
			this.mnuViewMsgFile = new System.Windows.Forms.MenuItem();
			this.mnuCTViewBSS = new System.Windows.Forms.MenuItem();
			this.mnuOutputAnalyzer = new System.Windows.Forms.MenuItem();
			this.mnuClone = new System.Windows.Forms.MenuItem();
			this.mnuSeparator1 = new System.Windows.Forms.MenuItem();
			this.mnuEdit = new System.Windows.Forms.MenuItem();
			this.mnuCut = new System.Windows.Forms.MenuItem();
			this.mnuCopy = new System.Windows.Forms.MenuItem();
			this.mnuCopyName = new System.Windows.Forms.MenuItem();
			this.mnuPaste = new System.Windows.Forms.MenuItem();
			this.mnuDelete = new System.Windows.Forms.MenuItem();
			this.mnuRename = new System.Windows.Forms.MenuItem();
			this.mnuRefresh = new System.Windows.Forms.MenuItem();
			this.mnuSeparator3 = new System.Windows.Forms.MenuItem();
			this.mnuAddSubmenu = new System.Windows.Forms.MenuItem();
			this.mnuAddPrjDir2 = new System.Windows.Forms.MenuItem();
			this.mnuAddPrjFile2 = new System.Windows.Forms.MenuItem();
            this.mnuAddCmmFile2 = new System.Windows.Forms.MenuItem();
			this.mnuAddFshFile2 = new System.Windows.Forms.MenuItem();
            this.mnuAddDatFile2 = new System.Windows.Forms.MenuItem();
			this.mnuAddPrpFile2 = new System.Windows.Forms.MenuItem();
			this.mnuAddChmFile2 = new System.Windows.Forms.MenuItem();
			this.BASSHelp = new System.Windows.Forms.HelpProvider();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.sep0 = new System.Windows.Forms.ToolBarButton();
			this.tb_expand = new System.Windows.Forms.ToolBarButton();
			this.tb_collapse = new System.Windows.Forms.ToolBarButton();
			this.tb_sep1 = new System.Windows.Forms.ToolBarButton();
			this.tb_edit = new System.Windows.Forms.ToolBarButton();
			this.tb_cut = new System.Windows.Forms.ToolBarButton();
			this.tb_copy = new System.Windows.Forms.ToolBarButton();
			this.copyMenu = new System.Windows.Forms.ContextMenu();
			this.mnuSubCopyFile = new System.Windows.Forms.MenuItem();
			this.mnuSubCopyName = new System.Windows.Forms.MenuItem();
			this.tb_paste = new System.Windows.Forms.ToolBarButton();
			this.tb_delete = new System.Windows.Forms.ToolBarButton();
			this.tb_rename = new System.Windows.Forms.ToolBarButton();
			this.tb_sep2 = new System.Windows.Forms.ToolBarButton();
			this.tb_add = new System.Windows.Forms.ToolBarButton();
			this.addNewMenu = new System.Windows.Forms.ContextMenu();
			this.mnuAddClone = new System.Windows.Forms.MenuItem();
			this.mnuSeparator2 = new System.Windows.Forms.MenuItem();
			this.mnuAddPrjDir = new System.Windows.Forms.MenuItem();
			this.mnuAddPrjFile = new System.Windows.Forms.MenuItem();
			this.mnuAddCmmFile = new System.Windows.Forms.MenuItem();
			this.mnuAddFshFile = new System.Windows.Forms.MenuItem();
			this.mnuAddDatFile = new System.Windows.Forms.MenuItem();
			this.mnuAddPrpFile = new System.Windows.Forms.MenuItem();
			this.mnuAddChmFile = new System.Windows.Forms.MenuItem();
			this.tb_sep3 = new System.Windows.Forms.ToolBarButton();
			this.tb_validate = new System.Windows.Forms.ToolBarButton();
			this.tb_run = new System.Windows.Forms.ToolBarButton();
			this.runMenu = new System.Windows.Forms.ContextMenu();
			this.mnuRunProjectButton = new System.Windows.Forms.MenuItem();
			this.mnuSeparator4 = new System.Windows.Forms.MenuItem();
			this.mnuRunProjectOptions = new System.Windows.Forms.MenuItem();
			this.tb_viewMessage = new System.Windows.Forms.ToolBarButton();
			this.viewMessageMenu = new System.Windows.Forms.ContextMenu();
			this.mnuViewMessage = new System.Windows.Forms.MenuItem();
			this.mnuViewBSS = new System.Windows.Forms.MenuItem();
			this.tb_refresh = new System.Windows.Forms.ToolBarButton();
			this.tb_oa = new System.Windows.Forms.ToolBarButton();
			this.toolBarIcons = new System.Windows.Forms.ImageList(this.components);
			this.nodeImages = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// treeView
			// 
			this.treeView.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.treeView.ContextMenu = this.contextMenu1;
			this.BASSHelp.SetHelpNavigator(this.treeView, System.Windows.Forms.HelpNavigator.TableOfContents);
			this.treeView.ImageIndex = -1;
			this.treeView.Location = new System.Drawing.Point(0, 32);
			this.treeView.Name = "treeView";
			this.treeView.SelectedImageIndex = -1;
			this.BASSHelp.SetShowHelp(this.treeView, true);
			this.treeView.Size = new System.Drawing.Size(457, 392);
			this.treeView.TabIndex = 0;
			this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseDown);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                          this.mnuBuildProject,
                                                                                          this.mnuRunProject,
                                                                                          this.mnuViewMsgFile,
                                                                                          this.mnuCTViewBSS,
                                                                                          this.mnuOutputAnalyzer,
                                                                                          this.mnuClone,
                                                                                          this.mnuSeparator1,
                                                                                          this.mnuEdit,
                                                                                          this.mnuCut,
                                                                                          this.mnuCopy,
                                                                                          this.mnuCopyName,
                                                                                          this.mnuPaste,
                                                                                          this.mnuDelete,
                                                                                          this.mnuRename,
                                                                                          this.mnuRefresh,
                                                                                          this.mnuSeparator3,
                                                                                          this.mnuAddSubmenu});
			// 
			// mnuBuildProject
			// 
			this.mnuBuildProject.Enabled = false;
			this.mnuBuildProject.Index = 0;
			this.mnuBuildProject.Text = "&Validate Project";
			// 
			// mnuRunProject
			// 
			this.mnuRunProject.Enabled = false;
			this.mnuRunProject.Index = 1;
			this.mnuRunProject.Text = "&Run Project";
			// 
			// mnuViewMsgFile
			// 
			this.mnuViewMsgFile.Enabled = false;
			this.mnuViewMsgFile.Index = 2;
			this.mnuViewMsgFile.Text = "&View Project Message File";
			// 
			// mnuCTViewBSS
			// 
			this.mnuCTViewBSS.Enabled = false;
			this.mnuCTViewBSS.Index = 3;
			this.mnuCTViewBSS.Text = "View BSS File";
			this.mnuCTViewBSS.Click += new System.EventHandler(this.mnuCTViewBSS_Click);
			// 
			// mnuOutputAnalyzer
			// 
			this.mnuOutputAnalyzer.Enabled = false;
			this.mnuOutputAnalyzer.Index = 4;
			this.mnuOutputAnalyzer.Text = "View Output Analyzer";
			this.mnuOutputAnalyzer.Click += new System.EventHandler(this.mnuOutputAnalyzer_Click);
			// 
			// mnuClone
			// 
			this.mnuClone.Enabled = false;
			this.mnuClone.Index = 5;
			this.mnuClone.Text = "Duplicate Project";
			// 
			// mnuSeparator1
			// 
			this.mnuSeparator1.Enabled = false;
			this.mnuSeparator1.Index = 6;
			this.mnuSeparator1.Text = "-";
			// 
			// mnuEdit
			// 
			this.mnuEdit.Enabled = false;
			this.mnuEdit.Index = 7;
			this.mnuEdit.Text = "Edit";
			// 
			// mnuCut
			// 
			this.mnuCut.Enabled = false;
			this.mnuCut.Index = 8;
			this.mnuCut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.mnuCut.Text = "Cut";
			// 
			// mnuCopy
			// 
			this.mnuCopy.Enabled = false;
			this.mnuCopy.Index = 9;
			this.mnuCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.mnuCopy.Text = "&Copy";
			// 
			// mnuCopyName
			// 
			this.mnuCopyName.Enabled = false;
			this.mnuCopyName.Index = 10;
			this.mnuCopyName.Text = "Copy Name";
			this.mnuCopyName.Click += new System.EventHandler(this.mnuCopyName_Click);
			// 
			// mnuPaste
			// 
			this.mnuPaste.Enabled = false;
			this.mnuPaste.Index = 11;
			this.mnuPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.mnuPaste.Text = "&Paste";
			// 
			// mnuDelete
			// 
			this.mnuDelete.Enabled = false;
			this.mnuDelete.Index = 12;
			this.mnuDelete.Text = "&Delete";
			this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
			// 
			// mnuRename
			// 
			this.mnuRename.Enabled = false;
			this.mnuRename.Index = 13;
			this.mnuRename.Text = "&Rename";
			this.mnuRename.Click += new System.EventHandler(this.mnuRename_Click);
			// 
			// mnuRefresh
			// 
			this.mnuRefresh.Index = 14;
			this.mnuRefresh.Text = "Refresh";
			this.mnuRefresh.Visible = false;
			this.mnuRefresh.Click += new System.EventHandler(this.mnuRefresh_Click);
			// 
			// mnuSeparator3
			// 
			this.mnuSeparator3.Index = 15;
			this.mnuSeparator3.Text = "-";
			// 
			// mnuAddSubmenu
			// 
			this.mnuAddSubmenu.Index = 16;
			this.mnuAddSubmenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                           this.mnuAddPrjDir2,
                                                                                           this.mnuAddPrjFile2,
                                                                                           this.mnuAddCmmFile2,
                                                                                           this.mnuAddFshFile2,
                                                                                           this.mnuAddDatFile2,
                                                                                           this.mnuAddPrpFile2,
                                                                                           this.mnuAddChmFile2});
			this.mnuAddSubmenu.Text = "Add";
			// 
			// mnuAddPrjDir2
			// 
			this.mnuAddPrjDir2.Index = 0;
			this.mnuAddPrjDir2.Text = "New project folder";
			this.mnuAddPrjDir2.Click += new System.EventHandler(this.mnuAddPrjDir2_Click);
			// 
			// mnuAddPrjFile2
			// 
			this.mnuAddPrjFile2.Index = 1;
			this.mnuAddPrjFile2.Text = "New project file";
			this.mnuAddPrjFile2.Click += new System.EventHandler(this.mnuAddPrjFile2_Click);
			// 
			// mnuAddCmmFile2
			// 
			this.mnuAddCmmFile2.Index = 2;
			this.mnuAddCmmFile2.Text = "New community file";
			this.mnuAddCmmFile2.Click += new System.EventHandler(this.mnuAddCmmFile2_Click);
			// 
			// mnuAddFshFile2
			// 
			this.mnuAddFshFile2.Index = 3;
			this.mnuAddFshFile2.Text = "New fish file";
			this.mnuAddFshFile2.Click += new System.EventHandler(this.mnuAddFshFile2_Click);
			// 
			// mnuAddDatFile2
			// 
			this.mnuAddDatFile2.Index = 4;
			this.mnuAddDatFile2.Text = "New user data file";
			this.mnuAddDatFile2.Click += new System.EventHandler(this.mnuAddDatFile2_Click);
			// 
			// mnuAddPrpFile2
			// 
			this.mnuAddPrpFile2.Index = 5;
			this.mnuAddPrpFile2.Text = "New chemical property file";
			this.mnuAddPrpFile2.Click += new System.EventHandler(this.mnuAddPrpFile2_Click);
			// 
			// mnuAddChmFile2
			// 
			this.mnuAddChmFile2.Index = 6;
			this.mnuAddChmFile2.Text = "New chemical exposure file";
			this.mnuAddChmFile2.Click += new System.EventHandler(this.mnuAddChmFile2_Click);
			// 
			// BASSHelp
			// 
			this.BASSHelp.HelpNamespace = "D:\\cvi\\BASS22Help.chm";
			// 
			// toolBar1
			// 
			this.toolBar1.AutoSize = false;
			this.toolBar1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                         this.sep0,
                                                                                         this.tb_expand,
                                                                                         this.tb_collapse,
                                                                                         this.tb_sep1,
                                                                                         this.tb_edit,
                                                                                         this.tb_cut,
                                                                                         this.tb_copy,
                                                                                         this.tb_paste,
                                                                                         this.tb_delete,
                                                                                         this.tb_rename,
                                                                                         this.tb_sep2,
                                                                                         this.tb_add,
                                                                                         this.tb_sep3,
                                                                                         this.tb_validate,
                                                                                         this.tb_run,
                                                                                         this.tb_viewMessage,
                                                                                         this.tb_refresh,
                                                                                         this.tb_oa});
			this.toolBar1.ButtonSize = new System.Drawing.Size(24, 24);
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.toolBarIcons;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(456, 32);
			this.toolBar1.TabIndex = 1;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// sep0
			// 
			this.sep0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tb_expand
			// 
			this.tb_expand.ImageIndex = 0;
			this.tb_expand.ToolTipText = "Expand view";
			// 
			// tb_collapse
			// 
			this.tb_collapse.ImageIndex = 1;
			this.tb_collapse.ToolTipText = "Collapse view";
			// 
			// tb_sep1
			// 
			this.tb_sep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tb_edit
			// 
			this.tb_edit.ImageIndex = 13;
			this.tb_edit.ToolTipText = "Edit file";
			// 
			// tb_cut
			// 
			this.tb_cut.ImageIndex = 2;
			this.tb_cut.ToolTipText = "Cut";
			// 
			// tb_copy
			// 
			this.tb_copy.DropDownMenu = this.copyMenu;
			this.tb_copy.ImageIndex = 3;
			this.tb_copy.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tb_copy.ToolTipText = "Copy";
			// 
			// copyMenu
			// 
			this.copyMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                     this.mnuSubCopyFile,
                                                                                     this.mnuSubCopyName});
			// 
			// mnuSubCopyFile
			// 
			this.mnuSubCopyFile.Index = 0;
			this.mnuSubCopyFile.Text = "Copy File";
			this.mnuSubCopyFile.Click += new System.EventHandler(this.mnuSubCopyFile_Click);
			// 
			// mnuSubCopyName
			// 
			this.mnuSubCopyName.Index = 1;
			this.mnuSubCopyName.Text = "Copy Name";
			this.mnuSubCopyName.Click += new System.EventHandler(this.mnuSubCopyName_Click);
			// 
			// tb_paste
			// 
			this.tb_paste.ImageIndex = 4;
			this.tb_paste.ToolTipText = "Paste";
			// 
			// tb_delete
			// 
			this.tb_delete.ImageIndex = 5;
			this.tb_delete.ToolTipText = "Remove";
			// 
			// tb_rename
			// 
			this.tb_rename.ImageIndex = 6;
			this.tb_rename.ToolTipText = "Rename";
			// 
			// tb_sep2
			// 
			this.tb_sep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tb_add
			// 
			this.tb_add.DropDownMenu = this.addNewMenu;
			this.tb_add.ImageIndex = 7;
			this.tb_add.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tb_add.ToolTipText = "Add New";
			// 
			// addNewMenu
			// 
			this.addNewMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.mnuAddClone,
                                                                                       this.mnuSeparator2,
                                                                                       this.mnuAddPrjDir,
                                                                                       this.mnuAddPrjFile,
                                                                                       this.mnuAddCmmFile,
                                                                                       this.mnuAddFshFile,
                                                                                       this.mnuAddDatFile,
                                                                                       this.mnuAddPrpFile,
                                                                                       this.mnuAddChmFile});
			// 
			// mnuAddClone
			// 
			this.mnuAddClone.Index = 0;
			this.mnuAddClone.Text = "Duplicate selected project folder";
			// 
			// mnuSeparator2
			// 
			this.mnuSeparator2.Enabled = false;
			this.mnuSeparator2.Index = 1;
			this.mnuSeparator2.Text = "-";
			// 
			// mnuAddPrjDir
			// 
			this.mnuAddPrjDir.Index = 2;
			this.mnuAddPrjDir.Text = "New project folder";
			// 
			// mnuAddPrjFile
			// 
			this.mnuAddPrjFile.Index = 3;
			this.mnuAddPrjFile.Text = "New project file";
			// 
			// mnuAddCmmFile
			// 
			this.mnuAddCmmFile.Index = 4;
			this.mnuAddCmmFile.Text = "New community file";
			// 
			// mnuAddFshFile
			// 
			this.mnuAddFshFile.Index = 5;
			this.mnuAddFshFile.Text = "New fish file";
			// 
			// mnuAddDatFile
			// 
			this.mnuAddDatFile.Index = 6;
			this.mnuAddDatFile.Text = "New user data file";
			// 
			// mnuAddPrpFile
			// 
			this.mnuAddPrpFile.Index = 7;
			this.mnuAddPrpFile.Text = "New chemical property file";
			// 
			// mnuAddChmFile
			// 
			this.mnuAddChmFile.Index = 8;
			this.mnuAddChmFile.Text = "New chemical exposure file";
			// 
			// tb_sep3
			// 
			this.tb_sep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tb_validate
			// 
			this.tb_validate.ImageIndex = 8;
			this.tb_validate.ToolTipText = "Validate project";
			// 
			// tb_run
			// 
			this.tb_run.DropDownMenu = this.runMenu;
			this.tb_run.ImageIndex = 9;
			this.tb_run.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tb_run.ToolTipText = "Run project";
			// 
			// runMenu
			// 
			this.runMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                    this.mnuRunProjectButton,
                                                                                    this.mnuSeparator4,
                                                                                    this.mnuRunProjectOptions});
			// 
			// mnuRunProjectButton
			// 
			this.mnuRunProjectButton.Index = 0;
			this.mnuRunProjectButton.Text = "Run Project";
			this.mnuRunProjectButton.Click += new System.EventHandler(this.mnuRunProjectButton_Click);
			// 
			// mnuSeparator4
			// 
			this.mnuSeparator4.Index = 1;
			this.mnuSeparator4.Text = "-";
			// 
			// mnuRunProjectOptions
			// 
			this.mnuRunProjectOptions.Index = 2;
			this.mnuRunProjectOptions.Text = "Project Options";
			this.mnuRunProjectOptions.Click += new System.EventHandler(this.mnuRunProjectOptions_Click);
			// 
			// tb_viewMessage
			// 
			this.tb_viewMessage.DropDownMenu = this.viewMessageMenu;
			this.tb_viewMessage.ImageIndex = 11;
			this.tb_viewMessage.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tb_viewMessage.ToolTipText = "Open .MSG file";
			// 
			// viewMessageMenu
			// 
			this.viewMessageMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                            this.mnuViewMessage,
                                                                                            this.mnuViewBSS});
			this.viewMessageMenu.Popup += new System.EventHandler(this.viewMessageMenu_Popup);
			// 
			// mnuViewMessage
			// 
			this.mnuViewMessage.Index = 0;
			this.mnuViewMessage.Text = "View Message File";
			this.mnuViewMessage.Click += new System.EventHandler(this.mnuViewMessage_Click);
			// 
			// mnuViewBSS
			// 
			this.mnuViewBSS.Index = 1;
			this.mnuViewBSS.Text = "View BSS File";
			this.mnuViewBSS.Click += new System.EventHandler(this.mnuViewBSS_Click);
			// 
			// tb_refresh
			// 
			this.tb_refresh.ImageIndex = 14;
			this.tb_refresh.ToolTipText = "Refresh";
			// 
			// tb_oa
			// 
			this.tb_oa.ImageIndex = 15;
			// 
			// toolBarIcons
			// 
			this.toolBarIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.toolBarIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.toolBarIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolBarIcons.ImageStream")));
			this.toolBarIcons.TransparentColor = System.Drawing.SystemColors.Control;
			// 
			// nodeImages
			// 
			this.nodeImages.ImageSize = new System.Drawing.Size(12, 12);
			this.nodeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("nodeImages.ImageStream")));
			this.nodeImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// DirectoryView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 430);
			this.Controls.Add(this.toolBar1);
			this.Controls.Add(this.treeView);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "DirectoryView";
			this.Text = "Current BASS Directory";
			this.ResumeLayout(false);

		}

		/// <summary>
		/// On a right click, the node under the pointer is made the selection, which fires
		/// AfterSelect. The menus are therefore adjusted for that node before the context menu
		/// opens. Over empty space GetNodeAt returns null, and that null is what gets assigned.
		/// </summary>
		private void treeView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//work arround to display the context menu on right click.
			if(e.Button == MouseButtons.Right)
			{
					treeView.SelectedNode = treeView.GetNodeAt(e.X,e.Y);
			}	
		}



        /// <summary>
        ///     Determine whether a particular file exists.
        ///     Currently used to decided whether a particular project's msg file exists (enabling message option) or not.
        /// </summary>
        /// <param name="dotFileExt"></param>
        /// <returns></returns>
        private bool isFilePresent( string dotFileExt )
        {
            // Stays false for a missing selection or for a node whose text lacks ".prj".
            bool fileExists = false;
            //place prj extension on the file node we clicked
            if ( treeView.SelectedNode != null )
            {
                string filename = treeView.SelectedNode.Text;
                // check whether selected node is a project node or something else. Currently used to display msg file
                // information in the context menu
                int pos = filename.IndexOf( ".prj" );
                if ( pos == -1 )
                {
                    return false;
                }
                else
                {
                    filename = filename.Substring( 0, pos );

                    //travel up node tree to construct the path info
                    TreeNode tmptn = treeView.SelectedNode;
                    string fpath = string.Empty;
                    // Collects the parents' texts up to, but not including, the first root node.
                    // For lake.prj under projects > lake under the root, fpath becomes "lake\" and
                    // then "projects\lake\". The root's own text is left out because bassRoot
                    // stands in for it. The loop relies on the node lying below Nodes[0]; a node
                    // outside that subtree would reach a null Parent.
                    while ( tmptn.Parent != treeView.Nodes[ 0 ] )
                    {
                       fpath = tmptn.Parent.Text + "\\" + fpath;
                       tmptn = tmptn.Parent;
                    }
                    // get to bass directory
                    string fullPath = BASS_Interfaces.bassStaticCommon.bassRoot + "\\" + fpath + filename + dotFileExt;
                    // Creating a FileInfo does not touch the disk; Length does, and throws for a
                    // missing file.
                    FileInfo fileInfo = new FileInfo( fullPath );
                    // check also if file is empty.
                    fileExists = System.IO.File.Exists( fullPath ) && fileInfo.Length > 0;
                    return fileExists;
                }
            }
            else
            {
                return fileExists;
            }
        }
        
        
        /// <summary>
        ///     Determines which menus and buttons to enable in the toolbar and context menu depending
        ///     on what node the user has selected.
        /// </summary>
        /// <param name="path"></param>
        private void enableMenusAndButtons(string path)
        {
	        // The tag's prefix alone separates folders from files; any tag without "DIR_" is
	        // treated as a file.
	        if ( path.StartsWith("DIR_") ) 
	        {
                enableDirItems();
                
                // [\[] and [\]] match literal brackets, so this finds the text
                // directory[@name='projects'] anywhere in the tag. Tags of folders nested under
                // the projects folder contain it as well, so they match too.
                Regex projects = new Regex( @"directory[\[]@name='projects'[\]]" ); 
                if( projects.IsMatch( path ) )
                {
                    enableProjectsDirItems();
                }

                // Matches only when another directory step follows the projects segment, with any
                // number of "bass:" prefixes (including none). This must run after
                // enableProjectsDirItems, because it switches the add-project-folder items back
                // off: new project folders can go directly into the projects folder, but not into
                // its subfolders.
                projects = new Regex( @"directory[\[]@name='projects'[\]]/(bass:)*directory" ); 
                if( projects.IsMatch( path ) )
                {
                    enableProjDirItems();
                }
            }
            else
            {
                enableFileItems();
                // check if selected node is a project node
		        if ( path.IndexOf(".prj" ) != -1 ) // it is a project node
                {
                    // Adds run, validate and file-dependent view items on top of the file items
                    // just enabled.
                    enableProjFileItems();

                }
            }
        }


        #region 
        
        /// <summary>
        /// Enable cursor triggered directory view items.
        /// </summary>
        private void enableDirItems()
        {
            //check clipboard before enabling
            this.mnuPaste.Enabled = this.tb_paste.Enabled = BASS_Interfaces.bassStaticCommon.clipboard.isFile;
            
            // Every new-file item is enabled for any folder. The project-folder items are left to
            // enableProjectsDirItems.
            this.mnuAddCmmFile.Enabled = true;
			this.mnuAddCmmFile2.Enabled = true;
			this.mnuAddPrjFile.Enabled = true;
			this.mnuAddPrjFile2.Enabled = true;
			this.mnuAddFshFile.Enabled = true;
            this.mnuAddFshFile2.Enabled = true;
            this.mnuAddDatFile.Enabled = true;
            this.mnuAddDatFile2.Enabled = true;
			this.mnuAddPrpFile.Enabled = true;
			this.mnuAddPrpFile2.Enabled = true;
			this.mnuAddChmFile.Enabled = true;
			this.mnuAddChmFile2.Enabled = true;
			
			projectDirectorySelected = false;
        }

        /// <summary>
        ///     Enable directory view items for the file node.
        /// </summary>
        private void enableFileItems()
        {
	        // Paste and the new-file items stay disabled for files, since only enableDirItems
	        // turns them on.
	        this.mnuEdit.Enabled = true;
	        this.tb_edit.Enabled = true;
	        this.mnuCopy.Enabled = true;
	        this.tb_copy.Enabled = true;
	        this.mnuCopyName.Enabled = true;
	        this.tb_copy.Enabled = true;
	        this.mnuCut.Enabled = true;
	        this.tb_cut.Enabled = true;
	        this.mnuDelete.Enabled = true;
	        this.tb_delete.Enabled = true;
	        this.mnuRename.Enabled = true;
	        this.tb_rename.Enabled = true;
        				
	        projectDirectorySelected = false;
        }

        private void enableProjectsDirItems()
        {
            // Called for the projects folder and for every folder beneath it. enableProjDirItems
            // undoes this for the subfolders.
            this.mnuAddPrjDir.Enabled = true;
			this.mnuAddPrjDir2.Enabled = true;
        }

        private void enableProjDirItems()
        {
	        // A project folder gets delete, rename and duplicate, but not creation of another
	        // project folder.
	        this.mnuAddPrjDir.Enabled = false;
			this.mnuAddPrjDir2.Enabled = false;
	        this.mnuAddClone.Enabled = true;
	        this.mnuDelete.Enabled = true;
            this.tb_delete.Enabled = true;

	        projectDirectorySelected = true;
	        this.mnuClone.Enabled = true;
            this.tb_rename.Enabled = true;
			this.mnuRename.Enabled = true;
        }

        /// <summary>
        /// Each isFilePresent call walks the tree and checks the disk again, so ".xml" and ".msg"
        /// are each looked up twice.
        /// </summary>
        private void enableProjFileItems()
        {
	        this.mnuRunProject.Enabled = true;
	        this.tb_run.Enabled = true;
	        this.mnuBuildProject.Enabled = true;
            this.tb_validate.Enabled = true;
            // The output analyzer item and button are enabled only when a non-empty .xml file with
            // the project's base name sits beside it.
            this.mnuOutputAnalyzer.Enabled = isFilePresent( ".xml" );
            this.tb_oa.Enabled = isFilePresent( ".xml" );
            //if project has msg file enable view message option
            this.mnuViewMsgFile.Enabled = isFilePresent( ".msg" );
            this.tb_viewMessage.Enabled = isFilePresent( ".msg" );

            // Only the context-menu BSS item follows the .bss file; mnuViewBSS in the drop-down is
            // never disabled here.
            this.mnuCTViewBSS.Enabled = isFilePresent( ".bss" );
            // The button's drop-down also opens the BSS file, so either file enables it.
            this.tb_viewMessage.Enabled |= isFilePresent( ".bss" );
            
	        // Cleared because a project file, not a project folder, is selected.
	        projectDirectorySelected = false;
        }
        #endregion

        #region 
        /// <summary>
        ///     Initialize the context menu and button states. Right now this method
        ///     disables everything except expand and collapse buttons.
        /// </summary>
        private void initializeMenuAndBtnStates()
        {
	        //disable all menus, leave expand/collapse buttons
	        foreach( MenuItem m in this.contextMenu1.MenuItems )
	        {
		        // This also disables the separators and mnuAddSubmenu itself; the submenu is
		        // switched back on at the end of this method.
		        m.Enabled = false;
	        }
	        //disable other context menu items
	        foreach( MenuItem m in this.mnuAddSubmenu.MenuItems )
	        {
		        m.Enabled = false;
	        }
	        foreach( MenuItem m in this.addNewMenu.MenuItems )
	        {
		        // The items of runMenu, copyMenu and viewMessageMenu are not reset here, so they
		        // stay enabled whatever is selected.
		        m.Enabled = false;
	        }
        			
	        //disable toolbar buttons
	        foreach( ToolBarButton b in this.toolBar1.Buttons )
	        {
		        // Separators are disabled too; only the four buttons below are turned back on.
		        b.Enabled = false;
	        }
        			
	        //enable not disabled buttons
	        this.tb_expand.Enabled = true;
	        this.tb_collapse.Enabled = true;
	        this.tb_add.Enabled = true;
	        this.tb_refresh.Enabled = true;
            // Only the submenu header is enabled; its seven items stay disabled until
            // enableDirItems runs.
            this.mnuAddSubmenu.Enabled = true;
        }
        #endregion

        /// <summary>
        /// Handle a node click event on the directory tree.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
	        //start off by disabling all buttons and menu items
	        this.initializeMenuAndBtnStates();
        	
	        //then adjust for the node selected (only the nodes we add tags to, all other nodes will just have buttons disabled
	        //and nothing else happens)
	        if( this.treeView.SelectedNode != null && this.treeView.SelectedNode.Tag != null )
	        {
		        // Nodes without a Tag leave everything in the reset state. ToString() accepts any
		        // Tag type.
		        enableMenusAndButtons( this.treeView.SelectedNode.Tag.ToString() );
	        }
        }

        /// <summary>
        /// Handle the click events of the context menu items here. 
        /// Like "Toolbutton.EXPAND", "Toolbutton.COLLAPSE", "Toolbutton.CUT", "Toolbutton.COPY", "Toolbutton.PASTE", "Toolbutton.DELETE",
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
	        // Most buttons forward to a context menu item with PerformClick, so each action runs
	        // wherever that item's Click is handled. tb_add has no branch, so clicking its main
	        // part does nothing and only its drop-down items act. For tb_copy and tb_run, the main
	        // part copies the file or runs the project respectively.
	        if ( e.Button == this.tb_expand ) 
	        {
		        treeView.ExpandAll();
            }
			
	        else if ( e.Button == this.tb_collapse )
	        {
		        treeView.CollapseAll();
	        }
	        
	        else if ( e.Button == this.tb_delete )
	        {
		        this.mnuDelete.PerformClick();
	        }
	        
	        else if ( e.Button == this.tb_rename )
	        {
		        this.mnuRename.PerformClick();
	        }
	        
	        else if ( e.Button == this.tb_paste )
	        {
		        this.mnuPaste.PerformClick();
	        }
	        
	        else if ( e.Button == this.tb_copy )
	        {
		        this.mnuCopy.PerformClick();
	        }
        	
	        else if ( e.Button == this.tb_edit )
	        {
		        this.mnuEdit.PerformClick();
	        }
	        
	        else if ( e.Button == this.tb_cut )
	        {
		        this.mnuCut.PerformClick();
	        }
        	
	        else if ( e.Button == this.tb_run )
	        {
		        this.mnuRunProject.PerformClick();
	        }
        	
	        else if ( e.Button == this.tb_validate )
	        {
		        this.mnuBuildProject.PerformClick();
	        }
        	
	        else if ( e.Button == this.tb_viewMessage )
	        {
		        this.mnuViewMsgFile.PerformClick();
	        }
        	
	        else if ( e.Button == this.tb_refresh )
	        {
		        this.mnuRefresh.PerformClick();
	        }
	        
	        else if( e.Button == this.tb_oa )
	        {
		        this.mnuOutputAnalyzer.PerformClick();
	        }
        }

        private void mnuRunProjectButton_Click(object sender, System.EventArgs e)
        {
	        // The drop-down entry and the button's main part trigger the same context menu item.
	        mnuRunProject.PerformClick();
        }


        private void mnuRunProjectOptions_Click(object sender, System.EventArgs e)
        {
	        // The dialog starts from the shared command-line options string and is shown modally.
	        // Nothing it returns is read here.
	        string cmdLineOptions = bassStaticCommon.commandLineOptions;
	        CommandLineOpts cmdOpts = new CommandLineOpts( cmdLineOptions );
	        cmdOpts.ShowDialog();
        }

		private void mnuAddPrjDir2_Click(object sender, System.EventArgs e)
		{
			// Each "Add" submenu handler forwards to the matching addNewMenu item, so both menus
			// trigger one action.
			mnuAddPrjDir.PerformClick();
		}

		private void mnuAddPrjFile2_Click(object sender, System.EventArgs e)
		{
			mnuAddPrjFile.PerformClick();
		}

		private void mnuAddCmmFile2_Click(object sender, System.EventArgs e)
		{
			mnuAddCmmFile.PerformClick();
		}

		private void mnuAddFshFile2_Click(object sender, System.EventArgs e)
		{
			mnuAddFshFile.PerformClick();
		}

		private void mnuAddDatFile2_Click(object sender, System.EventArgs e)
		{
            mnuAddDatFile.PerformClick();
		}

		private void mnuAddPrpFile2_Click(object sender, System.EventArgs e)
		{
			mnuAddPrpFile.PerformClick();
		}

		private void mnuAddChmFile2_Click(object sender, System.EventArgs e)
		{
			mnuAddChmFile.PerformClick();
		}



		private void mnuDelete_Click(object sender, System.EventArgs e)
		{
		}

		private void mnuRename_Click(object sender, System.EventArgs e)
		{
		}
			
        private void viewMessageMenu_Popup( object sender, System.EventArgs e )
        {
 
        }

        private void mnuViewMessage_Click(object sender, System.EventArgs e)
        {
	        // Same target as clicking the main part of tb_viewMessage.
	        mnuViewMsgFile.PerformClick();
        }

        private void mnuViewBSS_Click(object sender, System.EventArgs e)
        {

        }
        
        private void mnuCTViewBSS_Click(object sender, System.EventArgs e)
        {
	        // The context menu's BSS entry is forwarded to the toolbar drop-down's BSS item.
	        mnuViewBSS.PerformClick();
        }

        private void mnuSubCopyFile_Click(object sender, System.EventArgs e)
        {
	        // The copy drop-down's "Copy File" entry behaves like the main part of tb_copy.
	        mnuCopy.PerformClick();
        }

        private void mnuCopyName_Click(object sender, System.EventArgs e)
        {
	        //handled by main form
        }

        private void mnuSubCopyName_Click(object sender, System.EventArgs e)
        {
	        // The drop-down's "Copy Name" entry raises the context menu item's Click, so both
	        // share whatever handles that event.
	        mnuCopyName.PerformClick();
        }
        

        private void mnuRefresh_Click(object sender, System.EventArgs e)
        {
			//this handled by main menu
        }

        private void mnuOutputAnalyzer_Click( object sender, System.EventArgs e )
        {

        }
    }
}
