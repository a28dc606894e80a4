/*
 * Shows the project directory tree in an MDI child window and turns its menu, key and label-edit
 * events into bassMessages sent through the controller. The tree arrives as a transformed XML
 * document in reply to requestTreeData, and dataArrived rebuilds every node from it, tagging each
 * node with its path and prefixing directory tags with "DIR_". Actions that need a new name
 * (rename, new file, new directory) run in two steps. A menu handler stores the operation, the
 * name rule and a pending message, then starts a label edit, and
 * DirectoryViewHelper_AfterLabelEdit checks the typed name and completes the message. Completed
 * actions go through sendAndRefresh, which resets that state and asks for the tree again, while
 * static fields keep the expanded nodes and the selected path across rebuilds and across
 * instances.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;
using BASS_Interfaces;
using BASS_FORM_LIBRARY;
using BASS_IO;

namespace BASS_22_GUI_code
{
	/// <summary>
	/// This form is a directly tree view, and will accept XML to represent the directory root.
	/// </summary>
	public class DirectoryViewHelper : ControllerObserver
	{
		/// <summary>
		/// Transformed document from the last DOMdataRequestResult. The children of its document
		/// element become the branches under the root, and it is set to null when the view closes.
		/// </summary>
		private XmlDocument treeData;
        /// <summary>
        /// Stylesheet sent with every tree request. dataArrived then reads the returned data as
        /// elements with name and path attributes, nested as the directories are.
        /// </summary>
        private XmlDocument xslt;
        private dataPath thisSourcePath;
        private DirectoryView view;
        private string fileToCopy;
        /// <summary>
        /// Set while sendRunOutputAnalyzer runs. Application.DoEvents there can dispatch another
        /// click on the same menu item, and this flag makes that nested call return at once.
        /// </summary>
        private bool readingXMLOutput = false;
        /// <summary>
        /// Resolved once from the executable's start folder. initialize loads it with
        /// XmlDocument.Load, so if the file is absent initialize throws before the view is shown.
        /// </summary>
        private readonly static string xslfile = System.Windows.Forms.Application.StartupPath + @"\xml\extractDirView.xslt";
        /// <summary>
        /// Put in front of a directory node's Tag. Code that tests for a directory checks
        /// StartsWith, and code that needs the bare path removes the prefix with Substring.
        /// </summary>
        private readonly static string dirTag = "DIR_";
        /// <summary>
        /// Rule for new file names and file renames. The first character is a lower-case letter or
        /// digit, followed by lower-case letters, digits, comma, dash, parentheses, brackets, dot
        /// or underscore, and the name ends in one of the nine listed extensions. Without
        /// IgnoreCase, "Run.prj" fails and "run_1.prj" passes.
        /// </summary>
        private readonly static Regex fileRegex = new Regex(@"^[a-z0-9]{1}[,\-\(\)\[\]\.a-z0-9_]*\.(prj|cmm|prp|fsh|dat|chm|sim|wat|hsi)$", RegexOptions.Compiled);
        /// <summary>
        /// Rule for directory names: a lower-case letter first, then letters, digits, underscore,
        /// dash, parentheses, brackets or dots, with no comma. "2runs" fails and "runs_2" passes.
        /// </summary>
        private readonly static Regex dirRegex = new Regex(@"^[a-z]{1}([a-z0-9_\-\(\)\[\]\.]*)$", RegexOptions.Compiled);
        /// <summary>
        /// Static, so it outlives a closed window: the Tag of the last selected node, which
        /// expandTo selects again after each rebuild.
        /// </summary>
        private static String previousPath = String.Empty;
        /// <summary>
        /// Static set of the texts of expanded nodes. saveExpandState fills it, expandAsBefore
        /// reads it and dataArrived clears it. Keys are node texts, not paths, so two folders with
        /// the same name share one entry, and StringDictionary compares keys without regard to
        /// case.
        /// </summary>
        private static StringDictionary openNodes = new StringDictionary();
        /// <summary>
        /// Name accepted by DirectoryViewHelper_AfterLabelEdit. The send methods read it, and
        /// sendAndRefresh and getNewName clear it.
        /// </summary>
        private string userEditedName = String.Empty;
        /// <summary>
        /// Tells DirectoryViewHelper_AfterLabelEdit what to do with an accepted name. The menu
        /// handler that starts the edit sets it.
        /// </summary>
        private enum op 
        {
            NONE=0,
            FILERENAME,
            DIRRENAME,
            NEWFILE,
            NEWDIR,
            NEWPRJ,
            NEWCMM,
            NEWDAT,
            NEWFSH,
            NEWPRP,
            NEWCHM
        }

        /// <summary>
        /// NONE outside a pending edit, and sendAndRefresh sets it back to NONE.
        /// </summary>
        private op currentOp = op.NONE;
        /// <summary>
        /// Built by newBassMessageWithSourceTag when a rename or create starts, and completed once
        /// the name is typed. Its source path is the node selected when the action started, not the
        /// placeholder selected later.
        /// </summary>
        private bassMessage pendingMessage;
        /// <summary>
        /// Either dirRegex or fileRegex, set together with currentOp. AfterLabelEdit tests the
        /// typed name against it and compares the reference with fileRegex to decide whether to add
        /// the extension hint to its error text.
        /// </summary>
        private Regex nameFilter = null;


		/// <summary>
		/// Does no setup. initialize must run before any other member, because it creates the view,
		/// loads the stylesheet and asks for the first tree.
		/// </summary>
		public DirectoryViewHelper()
        {
        }

        /// <summary>
        /// Registers the procedures this helper reacts to, builds the view, wires the menu and tree
        /// events, then shows the view and asks for the tree. requestTreeData comes last because it
        /// uses the view and its tree.
        /// </summary>
        public void initialize()
        {
            // These are the two procedures that handleMessage acts on: the tree reply and the
            // close request.
            getFilter().addProcedure(bassMessage.procedure.DOMdataRequestResult);
            getFilter().addProcedure(bassMessage.procedure.closeDirView);
            
            // The Closing handler unregisters this observer and saves the tree state before the
            // view goes away.
            view = new DirectoryView();
            view.Closing += new System.ComponentModel.CancelEventHandler(view_Closing);
            view.getTree().DoubleClick += new System.EventHandler(this.DirectoryViewHelper_DoubleClick);
            thisSourcePath = new dataPath();
            thisSourcePath.fileKind = dataPath.kindOfFile.root;
            xslt = new XmlDocument();
            // Loaded once here and passed with every later tree request.
            xslt.Load(xslfile);

            // The view becomes an MDI child only when the controller returns a form; otherwise it
            // stays a top-level window.
            Form f = getController().getMDI();
            if (f != null)
                view.MdiParent = f;

            // Several items share handlers. "edit" uses the double-click handler, "validate" and
            // "run" share one handler told apart by item text, and both clone items use sendClone.
            // "outputanalyzer" has two handlers that run in the order they are added:
            // LaunchOutputAnalyzer_Click first, then sendRunOutputAnalyzer.
            IDictionary d = view.getMenuItems();
            ((MenuItem)d["edit"]).Click += new EventHandler(DirectoryViewHelper_DoubleClick);
            ((MenuItem)d["cut"]).Click += new EventHandler(sendCut);
            ((MenuItem)d["copy"]).Click += new EventHandler(sendCopy);
            ((MenuItem)d["copyName"]).Click += new EventHandler(sendCopyName);
            ((MenuItem)d["clone"]).Click += new System.EventHandler(sendClone);
            ((MenuItem)d["paste"]).Click += new System.EventHandler(sendPaste);
            ((MenuItem)d["validate"]).Click += new EventHandler(sendRunValidateProjectMsg);
            ((MenuItem)d["run"]).Click += new EventHandler(sendRunValidateProjectMsg);
            ((MenuItem)d["info"]).Click += new EventHandler(sendViewProjectMessageFile);
            ((MenuItem)d["bss"]).Click += new EventHandler(sendViewBSSFile);
            ((MenuItem)d["delete"]).Click += new EventHandler(sendDelete);
            ((MenuItem)d["rename"]).Click += new EventHandler(sendRename);
            ((MenuItem)d["clone2"]).Click += new System.EventHandler(sendClone);
            ((MenuItem)d["newPrj"]).Click += new EventHandler(sendAddPrjFile);
            ((MenuItem)d["newCmm"]).Click += new EventHandler(sendAddCmmFile);
            ((MenuItem)d["newFsh"]).Click += new EventHandler(sendAddFshFile);
            ((MenuItem)d["newPrp"]).Click += new EventHandler(sendAddPrpFile);
            ((MenuItem)d["newdat"]).Click += new EventHandler(sendAddDatFile);
            ((MenuItem)d["newChm"]).Click += new EventHandler(sendAddChmFile);
            ((MenuItem)d["newprjdir"]).Click += new EventHandler(sendAddPrjDir);
            ((MenuItem)d["refresh"]).Click += new EventHandler(sendRefresh);
            
            ((MenuItem)d["outputanalyzer"]).Click += new System.EventHandler(LaunchOutputAnalyzer_Click);
            ((MenuItem)d["outputanalyzer"]).Click += new System.EventHandler(sendRunOutputAnalyzer);
            

            // AfterLabelEdit completes renames and creates, AfterSelect abandons an unfinished
            // edit by reloading, and KeyDown maps Enter and Delete.
            view.getTree().AfterLabelEdit += new NodeLabelEditEventHandler(DirectoryViewHelper_AfterLabelEdit);
            view.getTree().AfterSelect += new TreeViewEventHandler(DirectoryViewHelper_AfterSelect);
            view.getTree().KeyDown += new KeyEventHandler(DirectoryViewHelper_KeyDown);
            view.Show();
            // On this first call the tree is empty, so no state is saved.
            requestTreeData();
            
        }

        /// <summary>
        /// Saves the expanded state first, because dataArrived clears and rebuilds every node. The
        /// reply comes back through handleMessage as DOMdataRequestResult.
        /// </summary>
        protected void requestTreeData()
        {
            // Skipped while the tree has no nodes, because saveTreeState reads Nodes[0].
            if(view.getTree().Nodes.Count>0)
                saveTreeState();
            bassMessage req = new bassMessage();
            dataPath theSource = new dataPath();
            theSource.fileKind = dataPath.kindOfFile.root;
            req.setSourceDataPath(theSource);
            req.setProcedure(bassMessage.procedure.DOMdataRequest);
            // Asks for //bass:bass, transformed by the loaded stylesheet. dataArrived reads the
            // reply's data as that transformed tree.
            req.setProcedureParameter("//bass:bass");
            req.setShouldTransform(true);
            req.setStyleSheet(xslt);
            sendMessage(req);
        }

        /// <summary>
        /// Adds one branch below Nodes[0] for each child of the document element. A root is created
        /// only for an empty tree, which does not happen when dataArrived calls this, because
        /// dataArrived adds the root first.
        /// </summary>
        protected void populateTree(TreeView tree)
        {
            if (tree.Nodes.Count == 0)
                tree.Nodes.Add(new TreeNode("BASS_Root"));
            TreeNode tnode = tree.Nodes[0];
            // The root uses index 7, the same image addNodeAndChildren gives directory nodes.
            tnode.ImageIndex = tnode.SelectedImageIndex = 7;
            XmlElement root = treeData.DocumentElement;
            // Branches are appended in document order, so the tree keeps the order of the
            // transformed XML.
            foreach (XmlElement xnode in root.ChildNodes)
            {
                addNodeAndChildren(tnode, xnode);
            }
        }

        /// <summary>
        /// Data has arrived for the project tree.  It's an XML tree representing the directory structure.
        /// </summary>
        /// <param name="msg"></param>
        protected void dataArrived(bassMessage msg)
        {
            TreeView tree = view.getTree();
            tree.ImageList = view.nodeImages;
            // Stored so that populateTree can read it.
            treeData = msg.getMessageData();

            // Discards every node, including placeholders added by the sendAdd handlers and any
            // half-finished label edit.
            tree.Nodes.Clear();
            fileToCopy = string.Empty;  
            
            tree.Nodes.Add(new TreeNode("BASS_Root"));
            populateTree(tree);
            // Restores expansion before openNodes is cleared. The root text must be among the
            // saved texts for anything below it to reopen, because expandAsBefore stops at the
            // first unsaved node.
            expandAsBefore(tree.Nodes[0]); 
            // Emptied so the next save starts fresh. Otherwise StringDictionary.Add would throw on
            // texts already stored, and the catch in saveExpandState would skip those nodes'
            // children.
            openNodes.Clear();
            // Runs only after some earlier save recorded a selected tag. EnsureVisible in expandTo
            // opens the ancestors of that node even when expandAsBefore left them closed.
            if (previousPath != null && !previousPath.Equals(string.Empty))
                expandTo(tree.Nodes[0], previousPath);

        }

        /// <summary>
        /// Expands a node whose text was saved and descends only into its children, so a saved node
        /// under an unsaved parent stays closed. Because it matches by text, any folder named like
        /// a previously open one is reopened too.
        /// </summary>
        protected void expandAsBefore(TreeNode tnode)
        {
            if(openNodes.ContainsKey(tnode.Text))
            {
                tnode.Expand();
                foreach (TreeNode child in tnode.Nodes)
                    expandAsBefore(child);
            }
        }

        /// <summary>
        /// Records the text of each expanded node, descending only through expanded ones. Example:
        /// root and "projects" open, with "run1" open and "other" closed under it. The set becomes
        /// root, "projects" and "run1".
        /// </summary>
        protected void saveExpandState(TreeNode tnode)
        {
            try
            {
                if (tnode.IsExpanded==true)
                {
                    // A second node with text already stored makes Add throw ArgumentException.
                    // The catch in this same call then skips this node's children, and the caller
                    // still visits the remaining siblings.
                    openNodes.Add(tnode.Text, String.Empty);
                    foreach (TreeNode child in tnode.Nodes)
                        saveExpandState(child);
                }
            }
            catch (System.SystemException)
            {
                //expand state isn't a tragedy.
            }

        }

        /// <summary>
        /// Look recursively through a the given node and its child nodes for a node with a certain tag and expand so that node is highlighted and visible.
        /// </summary>
        /// <param name="tnode">The node whose descendents we're searching.</param>
        /// <param name="searchPath">The value to match</param>
        /// <returns>true if the node or one of its descendents matched.</returns>
        protected bool expandTo(TreeNode tnode, string searchPath)
        {
            // Tags are compared as whole strings, so a directory matches only with its "DIR_"
            // prefix, which previousPath keeps because it stores the raw Tag.
            if (tnode.Tag != null && tnode.Tag.Equals(searchPath))
            {
                //we hit pay dirt first time out.             
                    tnode.EnsureVisible();
                    tnode.TreeView.SelectedNode = tnode;

                    return true;
            }
            // Depth-first in node order. The first match returns true up the chain, so no later
            // sibling is searched.
            foreach (TreeNode child in tnode.Nodes)
            {
                if (expandTo(child, searchPath))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// recursive function to search xml and add nodes to tree.
        /// </summary>
        /// <param name="tnode">a tree node we need to add child nodes to if needed.</param>
        /// <param name="xnode">An xml node</param>
        protected void addNodeAndChildren(TreeNode tnode, XmlElement xnode)
        {
            // Any name that does not end in a known extension is treated as a directory. Its tag then
            // gets dirTag, which later code relies on.
            string isDir = "";
            // The node text is the name attribute. The image and the directory choice come from
            // its ending, tested case-sensitively, so "RUN.PRJ" becomes a directory. Example:
            // "lake.fsh" gets image 10 and its path as Tag, while "projects" gets image 7 and the
            // Tag "DIR_" plus its path.
            TreeNode child = new TreeNode(xnode.GetAttribute("name"));
            if (child.Text.EndsWith(".cmm"))
                child.ImageIndex = child.SelectedImageIndex = 11;
            else if (child.Text.EndsWith(".chm"))
                child.ImageIndex = child.SelectedImageIndex = 12;
            else if (child.Text.EndsWith(".fsh"))
                child.ImageIndex = child.SelectedImageIndex = 10;
            else if (child.Text.EndsWith(".prj"))
                child.ImageIndex = child.SelectedImageIndex = 13;
            else if (child.Text.EndsWith(".prp"))
                child.ImageIndex = child.SelectedImageIndex = 9;
            else if (child.Text.EndsWith(".hsi")
                || child.Text.EndsWith(".wat")
                || child.Text.EndsWith(".dat"))
                child.ImageIndex = child.SelectedImageIndex = 6;
            else
            {
                child.ImageIndex = child.SelectedImageIndex = 7;
                isDir = dirTag;
            }
                
            
            // Every handler builds its message paths from this Tag, so the prefix decides whether
            // a node is treated as a folder.
            child.Tag = isDir + xnode.GetAttribute("path");
            tnode.Nodes.Add(child);
            // Child elements become child nodes, nested to any depth.
            foreach (XmlElement xchild in xnode.ChildNodes)
                addNodeAndChildren(child, xchild);
        }

        public override void handleMessage(bassMessage msg)
        {
            base.handleMessage(msg);
            // Only replies whose source is the root kind rebuild the tree. Other
            // DOMdataRequestResult messages reach only base.handleMessage.
            if (msg.getProcedure() == bassMessage.procedure.DOMdataRequestResult 
                && msg.getSourceDataPath().fileKind == dataPath.kindOfFile.root)
            {
                dataArrived(msg);
            }
            else if (msg.getProcedure() == bassMessage.procedure.closeDirView)
            {
                // Closing the view runs view_Closing, which removes this observer from the
                // controller.
                view.Close();
            }
        }

         
        
        /// <summary>
        /// Send messages that will open file for editing.
        /// </summary>
        /// <param name="xpath"></param>
        protected void openFileEd(string xpath)
        {
            // Sends two messages for the same path, openFile first and then loadFileElements. The
            // second is built with Clone from the first, and its path with Clone from toOpen.
            bassMessage OpenMsg = new bassMessage();
            dataPath toOpen = new dataPath(xpath);
            OpenMsg.setSourceDataPath(toOpen);
            OpenMsg.setProcedure(bassMessage.procedure.openFile);
            sendMessage(OpenMsg);
           
            bassMessage NewWinMsg = OpenMsg.Clone();
            NewWinMsg.setSourceDataPath(toOpen.Clone());
            NewWinMsg.setProcedure(bassMessage.procedure.loadFileElements);
            sendMessage(NewWinMsg);
        }


        private void DirectoryViewHelper_DoubleClick(object sender, System.EventArgs e)
        {
            TreeNode tnode = view.getTree().SelectedNode;
            // Directory nodes, whose tags start with "DIR_", are not opened. This handler also
            // serves the edit menu item and the Enter key.
            if (tnode != null && tnode.Tag != null && !((String)tnode.Tag).StartsWith(dirTag))
                openFileEd((String)tnode.Tag);
        }

        protected void saveTreeState()
        {
            if (view != null && view.getTree() != null)
            {
                TreeView tv = view.getTree();
                // Ends label editing, and the setting stays off on the rebuilt tree.
                if (tv.LabelEdit == true)
                    tv.LabelEdit = false; 
                try
                {
                    // On an empty tree Nodes[0] throws ArgumentOutOfRangeException, which derives
                    // from ArgumentException and is caught below.
                    saveExpandState(tv.Nodes[0]);
                    // The root has no Tag, so selecting it leaves the earlier previousPath in
                    // place.
                    if (tv.SelectedNode != null && tv.SelectedNode.Tag != null)
                        previousPath = (string)view.getTree().SelectedNode.Tag;
                }
                catch (System.ArgumentException)
                {
                    //No problem, we're just shutting down.
                }
            }
        }

        private void view_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Unregistered first, so no further messages reach this helper. Tree state is saved
            // while view is still set, because saveTreeState reads it, and only then are the
            // references dropped.
            getController().removeObserver(this);
            saveTreeState();            
            view = null;
            xslt = null;
            treeData = null;
        }

        /// <summary>
        /// send and handle new bassmessage from selected node. set source datapath and add a default procedure in case the source is null.
        /// </summary>
        /// <returns></returns>
        private bassMessage newBassMessageWithSourceTag()
        {           
            bassMessage newMsg = new bassMessage();
            TreeView tv = view.getTree();
            if (tv.SelectedNode != null && tv.SelectedNode.Tag != null)
            {
                string path = tv.SelectedNode.Tag.ToString();
                // Directory tags lose the "DIR_" prefix, so the source path holds the bare path.
                if (path.StartsWith(dirTag))
                    path = path.Substring(dirTag.Length);
                newMsg.setSourceDataPath(new dataPath(path));                        
                
            }
            else
            {
                // errorReport marks "nothing selected". Callers compare against it before setting
                // their own procedure, and in that case they send this message with an explanatory
                // text as the parameter.
                newMsg.setSourceDataPath(new dataPath());
                newMsg.setProcedure(bassMessage.procedure.errorReport);               
            }
            return newMsg;
        }

        /// <summary>
        /// Send a message to post a GDD tree.
        /// </summary>
        private void sendViewBSSFile(object sender, System.EventArgs e)
        {
            bassMessage newMsg = new bassMessage();
            newMsg.setProcedure(bassMessage.procedure.viewBSSFile);
            TreeNode tn = view.getTree().SelectedNode;
            if (tn.Tag != null)
            {
                // The Tag goes through CleanRef and then loses its first and last characters. The
                // result serves as both the parameter and the source path.
                // sendViewProjectMessageFile, sendRunOutputAnalyzer, sendRunValidateProjectMsg and
                // LaunchOutputAnalyzer_Click shape the path in the same way.
                string path = BASS_Interfaces.bassStaticCommon.CleanRef(System.Convert.ToString(tn.Tag));
                path = path.Remove(0, 1);
                path = path.Remove(path.Length - 1, 1);
                dataPath source = new dataPath(path);
                newMsg.setProcedureParameter(path);
                newMsg.setSourceDataPath(source);
                sendMessage(newMsg);
            }
        }

        /// <summary>
        /// Send a message to post infromation about project.
        /// </summary>
        private void sendViewProjectMessageFile(object sender, System.EventArgs e)
        {
            bassMessage newMsg = new bassMessage();
            newMsg.setProcedure(bassMessage.procedure.viewProjectMessageFile);
            TreeNode tn = view.getTree().SelectedNode;
            if (tn.Tag != null)
            {
                // Same path shaping as sendViewBSSFile, sent with viewProjectMessageFile.
                string path = BASS_Interfaces.bassStaticCommon.CleanRef(System.Convert.ToString(tn.Tag));
                path = path.Remove(0, 1);
                path = path.Remove(path.Length - 1, 1);
                dataPath source = new dataPath(path);
                newMsg.setProcedureParameter(path);
                newMsg.setSourceDataPath(source);
                sendMessage(newMsg);
            }
        }

        /// <summary>
        /// Send messages to view output file in the output analyzer window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sendRunOutputAnalyzer(object sender, System.EventArgs e)
        {
            // A click that arrives while an earlier call is still inside DoEvents is dropped here.
            if (readingXMLOutput)
            {
                return;
            }
            readingXMLOutput = true;
            bassMessage newMsg = new bassMessage();
            newMsg.setProcedure(bassMessage.procedure.startOutputAnalyzer);
            TreeNode tn = view.getTree().SelectedNode;
            // Proceeds only when the node has a Tag and bassStaticCommon.publicMDI is set.
            if (tn.Tag != null && BASS_Interfaces.bassStaticCommon.publicMDI != null)
            {
                bassStaticCommon.commonfeedBack.setStatusBar();
                // Processes pending window messages so the status bar change can paint before the
                // message is sent.
                System.Windows.Forms.Application.DoEvents();
                string path = BASS_Interfaces.bassStaticCommon.CleanRef(System.Convert.ToString(tn.Tag));
                path = path.Remove(0, 1);
                path = path.Remove(path.Length - 1, 1);
                dataPath source = new dataPath(path);
                newMsg.setProcedureParameter(path);
                newMsg.setSourceDataPath(source);
                sendMessage(newMsg);           
                readingXMLOutput = false;
                // The cursor is reset on both the view and its MDI parent after sending.
                view.Cursor = Cursors.Default;
                view.MdiParent.Cursor = Cursors.Default;
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Send message to validate or run the project.
        /// </summary>
        private void sendRunValidateProjectMsg(object sender, System.EventArgs e)
        {
            bassMessage newMsg = new bassMessage();
            // The procedure depends on the clicked item's text, including the "&" mnemonic. Any
            // other text sends a message whose procedure was never set here.
            if (((MenuItem)sender).Text.Equals("&Validate Project"))
                newMsg.setProcedure(bassMessage.procedure.validateProject);
            else if (((MenuItem)sender).Text.Equals("&Run Project"))
                newMsg.setProcedure(bassMessage.procedure.startModel);
            TreeNode tn = view.getTree().SelectedNode;
            if (tn.Tag != null)
            {
                string path = BASS_Interfaces.bassStaticCommon.CleanRef(System.Convert.ToString(tn.Tag));
                path = path.Remove(0, 1);
                path = path.Remove(path.Length - 1, 1);
                dataPath source = new dataPath(path);
                newMsg.setProcedureParameter(path);
                newMsg.setSourceDataPath(source);
                sendMessage(newMsg);
                view.adjustControls();
            }
        }


        /// <summary>
        /// The menu item and the Delete key come here, with verify set to true.
        /// </summary>
        private void sendDelete(object sender, System.EventArgs e)
        {
            this.sendDelete(sender, e, true);
        }

        /// <summary>
        /// A project directory always asks for confirmation, with No as the default button. A file
        /// asks only when verify is true, and sendCut passes false.
        /// </summary>
        private void sendDelete(object sender, System.EventArgs e, bool verify)
        {
            if (view.projectDirectorySelected)
            {
                DialogResult resp = MessageBox.Show("Are you sure you wish to delete this project directory?", "Delete Project Directory?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                if (!resp.Equals(DialogResult.Yes))
                    return;
                TreeNode node = view.getTree().SelectedNode;
                bassMessage newMsg = newBassMessageWithSourceTag();
                if (bassMessage.procedure.errorReport != newMsg.getProcedure())
                {
                    newMsg.setProcedure(bassMessage.procedure.deleteProjectDir);
                    // The parameter is the Tag without "DIR_", the same path
                    // newBassMessageWithSourceTag put in the source.
                    newMsg.setProcedureParameter(node.Tag.ToString().Substring(dirTag.Length));
                    sendAndRefresh(newMsg);
                    view.adjustControls();
                }
                else
                {
                    newMsg.setProcedureParameter("The XPATH to the file for deleting was null");
                    sendMessage(newMsg);
                }
            }
            else
            {
                if (verify)
                {
                    DialogResult resp = MessageBox.Show("Are you sure you wish to delete this file?  It cannot be undone.", "Delete File", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (!resp.Equals(DialogResult.Yes))
                        return;
                }
                TreeNode node = view.getTree().SelectedNode;
                bassMessage newMsg = newBassMessageWithSourceTag();
                if (bassMessage.procedure.errorReport != newMsg.getProcedure())
                {
                    newMsg.setProcedure(bassMessage.procedure.deleteFile);
                    // File tags carry no prefix, so the whole Tag is the parameter.
                    newMsg.setProcedureParameter(node.Tag.ToString());
                    sendAndRefresh(newMsg);
                    view.adjustControls();
                }
                else
                {
                    newMsg.setProcedureParameter("The XPATH to the file for deleting was null");
                    sendMessage(newMsg);
                }
            }

        }

        private void sendCopy(object sender, System.EventArgs e)
        {
            // With nothing selected, the errorReport message goes out instead of copyFile.
            bassMessage newMsg = newBassMessageWithSourceTag();
            if (bassMessage.procedure.errorReport != newMsg.getProcedure())
            {
                // The source path goes out with the copyFile message. The pasted name is later
                // read back from bassStaticCommon.clipboard.
                newMsg.setProcedure(bassMessage.procedure.copyFile);           
                sendMessage(newMsg);
            }
            else
            {
                newMsg.setProcedureParameter("The XPATH to the file for copying was null");
                sendMessage(newMsg);
            }
        }

        private void sendPaste(object sender, System.EventArgs e)
        {
            TreeNode target = view.getTree().SelectedNode;
            if (target == null || target.Tag == null)
                return;
            bassMessage newMsg = new bassMessage();
            string targetPath = target.Tag.ToString();
            // Pasting needs a folder as target; a file node ends the call without sending.
            if (targetPath.StartsWith(dirTag))
                targetPath = targetPath.Substring(dirTag.Length);
            else
                return;
            ArrayList existingNames = new ArrayList();
            // Children without a Tag, such as name placeholders from the sendAdd handlers, are not
            // counted.
            foreach (TreeNode child in target.Nodes)
            {
                if (child.Tag!=null)
                    existingNames.Add(child.Text);
            }
            string name = bassStaticCommon.clipboard.getFileName();
            // An empty clipboard name means nothing is pasted.
            if (name.Equals(string.Empty))
                return;
            if (existingNames.Contains(name))
            {               
                int copyFound = 0;
                foreach (string node in existingNames)
                {
                    // The name is escaped so it matches literally in the pattern.
                    string escapedName = Regex.Escape(name);
                    // The pattern is not anchored, so "copy_of_", "copy_2_of_" and names that only
                    // contain such a part all count.
                    string copyRegex = @"copy_\d*_*of_" + escapedName;
                    RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace;
                    if(Regex.IsMatch(node,copyRegex,ro))//if some other copy has been defined.
                    {
                        copyFound++;
                    }
                }
                // Example: the folder holds "a.prj" and "copy_of_a.prj", and "a.prj" is pasted.
                // One name matches, so the new name is "copy_1_of_a.prj". When there is no clash,
                // the name passes through unchanged.
                if (copyFound == 0)//if no copy exists yet.
                    name = "copy_of_" + name;
                else//other copies exist.
                    name = "copy_" + copyFound + "_of_" + name;
            }
            newMsg.setProcedureParameter(name);//setting the new file name.
            dataPath source = new dataPath(targetPath);
            newMsg.setSourceDataPath(source);
            newMsg.setProcedure(bassMessage.procedure.pasteFile);
            // The paste goes to the bare folder path, and the tree is reloaded afterwards.
            sendAndRefresh(newMsg);
        }


        private void sendClone(object sender, System.EventArgs e)
        {
            bassMessage newMsg = newBassMessageWithSourceTag();
            ArrayList existingNames = new ArrayList();
            // The clone's name is built from the selected node's text.
            string cloneFile = view.getTree().SelectedNode.Text;
            TreeNode parentNode = new TreeNode();

            // Earlier copies are looked for only under the root child named "projects", in any
            // case. If there is none, the empty TreeNode has no children, so the name becomes
            // "copy_of_" plus the text.
            foreach (TreeNode node in view.getTree().Nodes[0].Nodes)
	        {
                if (node.Text.ToLower().Equals("projects"))
                {
                    parentNode = node;
                    break;
                }
	        }
            int copyFound = 0;
                
            foreach (TreeNode node in parentNode.Nodes)
            {
                // As for paste, the pattern matches copy_of_ and copy_N_of_ followed by the escaped
                // name.
                string copyRegex = @"copy_\d*_*of_" + Regex.Escape(cloneFile);
                RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace;
                if(Regex.IsMatch(node.Text,copyRegex,ro))//if some other copy has been defined.
                {
                    copyFound++;
                }
            }
            if(copyFound == 0)//if no copy exists yet.
                cloneFile = "copy_of_" + cloneFile;
            else//other copies exist.
                cloneFile = "copy_" + copyFound + "_of_" + cloneFile;
            if (bassMessage.procedure.errorReport != newMsg.getProcedure())
            {
                newMsg.setProcedure(bassMessage.procedure.cloneProject);
                newMsg.setProcedureParameter(cloneFile);
                sendAndRefresh(newMsg);
            }
            else
            {
                newMsg.setProcedureParameter("The XPATH to the folder for cloning was null");
                sendMessage(newMsg);
            }
        }

        private void sendCut(object sender, System.EventArgs e)
        {
            // The name is read before sendCopy runs. The file is deleted without a prompt only if
            // the clipboard file name equals it once sendCopy returns, so a copy that did not
            // update the clipboard leaves the file in place.
            string buffer = view.getTree().SelectedNode.Text;
            sendCopy(sender, e);
            if (buffer.Equals(bassStaticCommon.clipboard.getFileName()))//if copy was successful.
                sendDelete(sender, e, false);
        }

        private void getNewName()
        {
            // Does nothing while an edit is already running, so a second menu click does not
            // restart it. Clearing userEditedName keeps a leftover name from being sent.
            if (view.getTree().LabelEdit == false)
            {
                view.getTree().LabelEdit = true;
                userEditedName = string.Empty;
                view.getTree().SelectedNode.BeginEdit();
            }
        }

        private void sendFileRename()
        {
            // Reuses the message built when the rename started, so the source is the node selected
            // then and the parameter is the new name.
            bassMessage newMsg = pendingMessage;
            if (bassMessage.procedure.errorReport != newMsg.getProcedure())
            {
                newMsg.setProcedure(bassMessage.procedure.renameFile);
                newMsg.setProcedureParameter(userEditedName);
                sendAndRefresh(newMsg);
            }
            else
            {
                newMsg.setProcedureParameter("The XPATH to the file to rename was null");
                sendMessage(newMsg);
            }
        }

        private void sendDirRename()
        {
            // Same as sendFileRename but with renameProjDir; the source path has "DIR_" removed.
            bassMessage newMsg = pendingMessage;
            if (bassMessage.procedure.errorReport != newMsg.getProcedure())
            {
                newMsg.setProcedure(bassMessage.procedure.renameProjDir);
                newMsg.setProcedureParameter(userEditedName);
                sendAndRefresh(newMsg);
            }
            else
            {
                newMsg.setProcedureParameter("The XPATH to the file to rename was null");
                sendMessage(newMsg);
            }
        }

        private void sendRename(object sender, System.EventArgs e)
        {
            pendingMessage = newBassMessageWithSourceTag();
            if (bassMessage.procedure.errorReport != pendingMessage.getProcedure())
                if (view.getTree().SelectedNode.Tag.ToString().StartsWith(dirTag))
                {
                    currentOp = op.DIRRENAME;
                    nameFilter = dirRegex;
                    getNewName();
                }
                else
                {
                    currentOp = op.FILERENAME;
                    nameFilter = fileRegex;
                    getNewName();
                }
        }

        private void sendAddFile()
        {
            bassMessage newMsg = pendingMessage;
            // The destination is a copy of the pending source, the selected folder, with the typed
            // name as file name and a kind chosen by currentOp. Example: NEWFSH with "lake.fsh"
            // gives the kind fish. Operations without a case keep the kind of the copy.
            dataPath source = newMsg.getSourceDataPath().Clone();
            source.fileName = userEditedName;
            newMsg.setProcedureParameter(userEditedName);
            switch(currentOp)
            {
                case (op.NEWPRJ):
                    source.fileKind = dataPath.kindOfFile.project;
                    break;
                case (op.NEWPRP):
                    source.fileKind = dataPath.kindOfFile.chemicalProperty;
                    break;
                case (op.NEWFSH):
                    source.fileKind = dataPath.kindOfFile.fish;
                    break;
                case (op.NEWDAT):
                    source.fileKind = dataPath.kindOfFile.datFile;
                    break;
                case (op.NEWCMM):
                    source.fileKind = dataPath.kindOfFile.community;
                    break;
                case (op.NEWCHM):
                    source.fileKind = dataPath.kindOfFile.chemicalExposure;
                    break;
            }
            newMsg.setDestinationDataPath(source);
            newMsg.setProcedure(bassMessage.procedure.createFile);
            sendAndRefresh(newMsg);
        }

        private void sendAddDir()
        {
            bassMessage newMsg = pendingMessage;
            // createDir carries the typed name as its parameter; the source is the selected
            // folder.
            newMsg.setProcedureParameter(userEditedName);
            newMsg.setProcedure(bassMessage.procedure.createDir);
            sendAndRefresh(newMsg);
        }

        private void sendAddPrjFile(object sender, System.EventArgs e)
        {
            currentOp = op.NEWPRJ;
            nameFilter = fileRegex;
            pendingMessage = newBassMessageWithSourceTag();
            if (bassMessage.procedure.errorReport != pendingMessage.getProcedure())
            {
                // Adds a child showing only the extension, selects it and starts its label edit,
                // and the user types the full name over it. The placeholder has no Tag and
                // disappears on the next rebuild.
                TreeNode dNode = new TreeNode(".prj");
                view.getTree().SelectedNode.Nodes.Add(dNode);
                // AfterSelect fires here while LabelEdit is still off, so selecting the
                // placeholder does not trigger a reload; getNewName turns editing on afterwards.
                view.getTree().SelectedNode = dNode;
                getNewName();
            }
        }

        private void sendAddCmmFile(object sender, System.EventArgs e)
        {
            currentOp = op.NEWCMM;
            nameFilter = fileRegex;
            pendingMessage = newBassMessageWithSourceTag();
            if (bassMessage.procedure.errorReport != pendingMessage.getProcedure())
            {
                // Same steps as sendAddPrjFile, with ".cmm" and NEWCMM.
                TreeNode dNode = new TreeNode(".cmm");
                view.getTree().SelectedNode.Nodes.Add(dNode);
                view.getTree().SelectedNode = dNode;
                getNewName();
            }
        }

        private void sendAddFshFile(object sender, System.EventArgs e)
        {
            currentOp = op.NEWFSH;
            nameFilter = fileRegex;
            pendingMessage = newBassMessageWithSourceTag();
            if (bassMessage.procedure.errorReport != pendingMessage.getProcedure())
            {
                // Same steps as sendAddPrjFile, with ".fsh" and NEWFSH.
                TreeNode dNode = new TreeNode(".fsh");
                view.getTree().SelectedNode.Nodes.Add(dNode);
                view.getTree().SelectedNode = dNode;
                getNewName();
            }
        }

        private void sendAddPrpFile(object sender, System.EventArgs e)
        {
            currentOp = op.NEWPRP;
            nameFilter = fileRegex;
            pendingMessage = newBassMessageWithSourceTag();
            if (bassMessage.procedure.errorReport != pendingMessage.getProcedure())
            {
                // Same steps as sendAddPrjFile, with ".prp" and NEWPRP.
                TreeNode dNode = new TreeNode(".prp");
                view.getTree().SelectedNode.Nodes.Add(dNode);
                view.getTree().SelectedNode = dNode;
                getNewName();
            }
        }

        private void sendAddDatFile(object sender, System.EventArgs e)
        {
            currentOp = op.NEWDAT;
            nameFilter = fileRegex;
            pendingMessage = newBassMessageWithSourceTag();
            if (bassMessage.procedure.errorReport != pendingMessage.getProcedure())
            {
                // Same steps as sendAddPrjFile, with ".dat" and NEWDAT.
                TreeNode dNode = new TreeNode(".dat");
                view.getTree().SelectedNode.Nodes.Add(dNode);
                view.getTree().SelectedNode = dNode;
                getNewName();
            }
        }

        private void sendAddChmFile(object sender, System.EventArgs e)
        {
            currentOp = op.NEWCHM;
            nameFilter = fileRegex;
            pendingMessage = newBassMessageWithSourceTag();
            if (bassMessage.procedure.errorReport != pendingMessage.getProcedure())
            {
                // Same steps as sendAddPrjFile, with ".chm" and NEWCHM.
                TreeNode dNode = new TreeNode(".chm");
                view.getTree().SelectedNode.Nodes.Add(dNode);
                view.getTree().SelectedNode = dNode;
                getNewName();
            }
        }

        private void sendAddPrjDir(object sender, System.EventArgs e)
        {
            currentOp = op.NEWDIR;
            nameFilter = dirRegex;
            pendingMessage = newBassMessageWithSourceTag();
            if (bassMessage.procedure.errorReport != pendingMessage.getProcedure())
            {
                // The directory placeholder uses a full sample name, and the typed name is checked
                // against dirRegex.
                TreeNode dNode = new TreeNode("new_project");
                view.getTree().SelectedNode.Nodes.Add(dNode);
                view.getTree().SelectedNode = dNode;
                getNewName();
            }
        }

        private void DirectoryViewHelper_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            TreeView tree = view.getTree();
            string editStatus = string.Empty;
            // A null label changes nothing, and LabelEdit stays on; a later AfterSelect turns it
            // off and reloads the tree.
            if (e.Label != null)
            {
                if (e.Label.Length > 0)
                {
                    bool foundDuplicate = false;
                    // The edited node's own current text is among the siblings, and the comparison
                    // is case-sensitive. Typing ".prj" over the ".prj" placeholder therefore
                    // counts as a duplicate.
                    foreach (TreeNode node in e.Node.Parent.Nodes)
                    {
                        if (node.Text.Equals(e.Label))
                            foundDuplicate = true;
                    }
                    if (foundDuplicate)
                    {
                        // Cancelling keeps the old text, and BeginEdit reopens the box so the user
                        // can try again without going back to the menu.
                        e.CancelEdit = true;
                        MessageBox.Show("A file by that name already exists in the folder.  Please specify another name.", "Duplicate File Name");
                        e.Node.BeginEdit();
                   
                    }
                    if (!foundDuplicate)
                    {
                        // The name is tested against the rule chosen when the edit started.
                        if (nameFilter.IsMatch(e.Label))
                        {
                            e.Node.EndEdit(false);
                            editStatus = e.Label;
                        }
                        else
                        {
                            e.CancelEdit = true;
                            string dialog = "Sorry, that is an invalid BASS name.\n Use lower case letters, numbers, parentheses, brackets, dash, and underscore.";
                            if(nameFilter == fileRegex)
                                dialog +="\nValid extensions are prj, cmm, fsh, prp, chm, dat, wat, and hsi. ";
                            MessageBox.Show(dialog, "Name Edit");
                            e.Node.BeginEdit();
                        }
                    }

                }
                else
                {
                    e.CancelEdit = true;
                    MessageBox.Show("The name cannot be blank", "Name Edit");
                    e.Node.BeginEdit();
                }

                // editStatus is set only for a name that is non-empty, unique and valid.
                if (editStatus != String.Empty)
                {
                    userEditedName = editStatus;
                    // Editing is turned off before sending. When the rebuild reselects a node and
                    // AfterSelect fires, it finds LabelEdit off and does not ask for the tree
                    // again.
                    tree.LabelEdit = false;
                    // On their normal path, rename and create cases end in sendAndRefresh, which
                    // resets the pending state.
                    switch(currentOp)
                    {
                        case op.FILERENAME:
                            sendFileRename();
                            break;
                        case op.DIRRENAME:
                            sendDirRename();
                            break;
                        case op.NEWPRJ:
                        case op.NEWCMM:
                        case op.NEWDAT:
                        case op.NEWFSH:
                        case op.NEWPRP:
                        case op.NEWCHM:
                            sendAddFile();
                            break;
                        case op.NEWDIR:
                            sendAddDir();
                            break;
                    }
                  }
               
            }
        }


        public void sendAndRefresh(bassMessage m)
        {
            // Resets the pending operation first. m is often the same object as pendingMessage,
            // but it is still sent because the method holds its own reference.
            pendingMessage = null;
            currentOp = op.NONE;
            userEditedName = String.Empty;
            sendMessage(m);            
            // The tree is reloaded so the change shows, keeping expansion and selection through
            // requestTreeData.
            requestTreeData();
        }

        public override int getFileCode()
        {
            // Returns projectCode.
            return (int)fileCodes.projectCode;
        }

        /// <summary>
        /// User pressed cancel; close the view.
        /// </summary>
        public override void CancelClicked()
        {
            // Closing the view runs view_Closing.
            view.Close();                
        }

        /// <summary>
        /// Handle the keystrokes open and delete. They are taken when the key goes down: the Enter
        /// that ends a name edit goes down in the edit box, and only comes up in the tree.
        /// </summary>
        private void DirectoryViewHelper_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Enter))
            {
                // While a name is being edited, Enter belongs to the edit box, not to opening a
                // file.
                if (view.getTree().LabelEdit == true)
                    return;
                // The view decides whether the selection can be opened or deleted.
                if (view.isSelectionEditable())
                    this.DirectoryViewHelper_DoubleClick(sender, e);
            }                
            else if (e.KeyCode.Equals(Keys.Delete))
            {
                if(view.isSelectionDeletable())
                    this.sendDelete(sender, e);
            }
        }

        /// <summary>
        /// Cancel file and directory rename options because of mouse selection other than edit label.
        /// </summary>
        private void DirectoryViewHelper_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (view.getTree().LabelEdit == true)
            {
                view.getTree().LabelEdit = false;
                // The reload removes any placeholder left by an unfinished create. currentOp and
                // pendingMessage stay as they are until the next menu action replaces them.
                requestTreeData();
            }
        }

        private void sendCopyName(object sender, System.EventArgs e)
        {
            // Passing true keeps the text on the system clipboard after the application exits.
            Clipboard.SetDataObject(view.getTree().SelectedNode.Text, true);
        }

        private void sendRefresh(object sender, System.EventArgs e)
        {
            // Refresh saves the expansion and selection and reloads, so the tree reopens as it
            // was.
            this.saveTreeState();
            this.requestTreeData();
        }

        private void LaunchOutputAnalyzer_Click(object sender, System.EventArgs e)
        {
            bassMessage ovrmsg = new bassMessage();
            ovrmsg.setProcedure(BASS_Interfaces.bassMessage.procedure.launchVB6OutputAnalyzer);
            // The parameter starts as the raw Tag. When a Tag exists it is replaced by the shaped
            // path, and only then is the message sent.
            ovrmsg.setProcedureParameter(Convert.ToString(view.getTree().SelectedNode.Tag));
            TreeNode tn = view.getTree().SelectedNode;
            if (tn.Tag != null)
            {
                string path = BASS_Interfaces.bassStaticCommon.CleanRef(System.Convert.ToString(tn.Tag));
                path = path.Remove(0, 1);
                path = path.Remove(path.Length - 1, 1);
                dataPath source = new dataPath(path);
                ovrmsg.setProcedureParameter(path);
                ovrmsg.setSourceDataPath(source);
                sendMessage(ovrmsg);
                view.adjustControls();
            }
        }
	}
}
