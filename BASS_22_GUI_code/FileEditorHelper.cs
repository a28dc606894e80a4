/*
 * Backs an editor window that lists the commands of one input file as rows of a DataTable and lets
 * the user insert, reorder, mark for removal and open them, reporting each step as a bassMessage.
 * Each row carries a command name and three integers: order drives the sorted view, neworder holds
 * a pending move until sortTable copies it into order, and originalorder keeps the position the
 * file itself knows until applyChanges sends deletions and a reorder fragment. Incoming messages
 * pass the filter set up in setMessages and reach handleMessage, which stores each as the current
 * message before dispatching, so the handlers read their data through getCurrentMsg. For project
 * files it also fills a reference list from a reply that lists the included files, and can open
 * those files or a newly named include.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml ;
using System.Xml.XPath;
using System.Data;
using System.ComponentModel;
using BASS_Interfaces;
using BASS_FORM_LIBRARY;    
using BASS_IO;
#endregion
namespace BASS_22_GUI_code
{
  /// <summary>
  /// Implements ICommandEditorHelper on top of EditorWindowHelper; the window is an
  /// InputFileEditor, and every window access casts getWindow() to that type.
  /// </summary>
  public class FileEditorHelper : EditorWindowHelper, ICommandEditorHelper
  {
    /// <summary>
    /// One row per command. The columns are added in initializeEditor, not in the constructor, so
    /// no rows can be inserted before that call.
    /// </summary>
    private DataTable table;
    /// <summary>
    /// Default view of table sorted by order; list indices from the window are positions in this
    /// view, not in table.Rows.
    /// </summary>
    private DataView view;
    /// <summary>
    /// Set by every insert, move and sortTable and cleared after data loads or changes are applied;
    /// while it is true openEditor refuses to open a command editor.
    /// </summary>
    private bool dataChanged;
    /// <summary>
    /// Toggled by the TextView button; a modifiedFile message refreshes the text view only while
    /// this is true.
    /// </summary>
    private bool isShowingTextView; 
    /// <summary>
    /// Decides whether NewReference builds the canonical-language path; it holds whatever the last
    /// handled DOMdataRequestResult left, and false before any.
    /// </summary>
    private bool useCanonical;
    /// <summary>
    /// Suffix appended to a row's Element to mark it for deletion; applyChanges strips it to
    /// recover the command name.
    /// </summary>
    private static readonly String REMOVED = "-REMOVED";
    /// <summary>
    /// Row index waiting for the echoed removeCommand message; written by remove and read by
    /// removeCommand.
    /// </summary>
    private int removedNDX;

    /// <summary>
    /// Holds the File, Xpath and ShortFile columns shown in the references list; it is rebuilt from
    /// scratch on each include-list reply.
    /// </summary>
    private System.Data.DataTable incsDataTable = new DataTable("Includes");
    public FileEditorHelper() : base()
    {
      // The window is created first because initializeEditor and every handler reach the list,
      // combo and labels through getWindow().
      setWindow(new InputFileEditor(this));

      table = new DataTable("elements");
      isShowingTextView = false;    // matches initial button state
      dataChanged = false;
    }


    /// <summary>
    /// Builds the table columns and binds the list to the view, titles and shows the window, fills
    /// the command combo from the command-name XML, and for project files asks for the include
    /// list.
    /// </summary>
    public override void initializeEditor()
    {
      base.initializeEditor();
      // Registers the procedures this helper accepts before any message can be handled.
      this.setMessages();

      // create columns for name and staus and order;
      DataColumn column = new DataColumn("Element", System.Type.GetType("System.String"));
      // Column order matters: insertAt adds rows positionally as Element, order, neworder,
      // originalorder.
      table.Columns.Add(column);

      column = new DataColumn("order", System.Type.GetType("System.Int32"));
      table.Columns.Add(column);
      
      column = new DataColumn("neworder", System.Type.GetType("System.Int32"));
      table.Columns.Add(column);   
   
      column = new DataColumn("originalorder", System.Type.GetType("System.Int32"));
      table.Columns.Add(column);   
   
      view = table.DefaultView;
      // Sorting on order keeps list positions in step with command order after every sortTable.
      view.Sort = "order";
      view.ApplyDefaultSort = true;
      ((InputFileEditor)getWindow()).getList().DataSource = view;
      ((InputFileEditor)getWindow()).getList().DisplayMember = "Element";

      // The file kind names both the window title and the XML element whose children list the
      // allowed commands.
      String kind = getCurrentMsg().getSourceDataPath().fileKind.ToString();
      String title = kind + " file: " + getCurrentMsg().getSourceDataPath().fileName;
      getWindow().Text = title;
      getWindow().Closing += 
             new System.ComponentModel.CancelEventHandler(this.FileEditorHelper_Closing);
      getWindow().Show();

      // Create XML doc for command names schema
      XmlDocument schemaData = new XmlDocument();
      // On any load failure the method returns here, so the command combo stays empty and the
      // project-file setup below is skipped.
      try
      {
        schemaData.Load(Application.StartupPath + "\\xml\\bassCommandNames.xml");
      }
      catch (System.Xml.XmlException)
      {
        Console.WriteLine("temp names code XML problem");
        return;
      }
      catch (System.IO.FileNotFoundException)
      {
        Console.WriteLine("temp names code not found");
        return;
      }

      catch (System.IO.IOException)
      {
        Console.WriteLine("temp names code IO");
        return;
      }

      String path = "//bass:" + kind + "/*";

      XmlNodeList commands = schemaData.SelectNodes(path, dataPath.getNamespaceManager());
      foreach (XmlNode command in commands)
      {
        ((InputFileEditor)getWindow()).getCommandCombo().Items.Add(command.LocalName);
      }

      /* Set up the comboBox1 contents to show choice of project files if
       * the file being edited is a project file.
       */
      String name = getCurrentMsg().getSourceDataPath().fileName;
      // A name merely containing ".prj" anywhere counts as a project file.
      if (name.IndexOf(".prj") >= 0)
      {
        ((InputFileEditor)getWindow()).setProjectFile(true);
        if (getCurrentMsg().getSourceDataPath().fileName.IndexOf(".prj") >= 0)
        { // send a message to load the other comboBox.
          // The reply arrives as DOMdataRequestResult and is turned into the references list in
          // handleMessage.
          bassMessage msg = new bassMessage();
          msg.setSourceDataPath(getCurrentMsg().getSourceDataPath());
          msg.setProcedure(bassMessage.procedure.reportFoundsIncludes);
          // DOMdataRequestResult is added to the filter just before the request, and handleMessage
          // removes it again after one matching reply.
          getFilter().addProcedure(bassMessage.procedure.DOMdataRequestResult);
          sendMessage(msg);

        }
      }
      else  // not a project file
      {
        ((InputFileEditor)getWindow()).panel1.Visible = false;
        ((InputFileEditor)getWindow()).setControlsForNonProjectFile();
      }

    }


    /// <summary>
    /// Each procedure added here lets that message through to handleMessage; DOMdataRequestResult
    /// is added and removed separately around each request.
    /// </summary>
    protected void setMessages()
    {
      getFilter().addProcedure(bassMessage.procedure.fileElementsInserted);
      getFilter().addProcedure(bassMessage.procedure.transformedFileInserted);
      getFilter().addProcedure(bassMessage.procedure.updateLabel);
      getFilter().addProcedure(bassMessage.procedure.closeFile);
      getFilter().addProcedure(bassMessage.procedure.modifiedFile);
      getFilter().addProcedure(bassMessage.procedure.removeCommand);
    }
      #region Message Handlers

    /// <summary>
    /// Rebuilds all rows from the current message's fragment, taking each child's local name as the
    /// command and its bass:order attribute as both order and originalorder.
    /// </summary>
    public void dataArrived()
    {
      //  build the table
      XmlDocument data = getCurrentMsg().getMessageData();
      
      // An empty reply leaves the existing rows untouched and only clears the changed flag.
      if (data == null)
      {
        dataChanged = false;
        return;

      }
      table.Rows.Clear();
      table.AcceptChanges();
      // Every child is treated as an XmlElement; status and references children are not commands
      // and are skipped.
      foreach (XmlElement element in data.DocumentElement.ChildNodes)
      {
        String name = element.LocalName;
        // skip the second fragment node
        if (name.Equals("status") || name.Equals("references") )
        { 
        }
        else
        {
          // GetAttribute returns an empty string when the attribute is absent, which Convert
          // rejects with FormatException, so such commands get order -1 and sort first.
          String orderVal = element.GetAttribute("order", dataPath.XMLNAMESPACE);
          int order = -1;
          try
          {
            order = Convert.ToInt32(orderVal);
          }
          catch (FormatException)
          {
            order = -1;
          }
          // insertAt sets dataChanged for each row, which is why it is cleared again after the
          // loop.
          insertAt(order, order, name);
        }
      }
      dataChanged = false;
      // The transformed text is requested on every load, even while the text view is hidden.
      refreshTextView();
      if (((InputFileEditor)getWindow()).getList().Items.Count > 0)
        ((InputFileEditor)getWindow()).getList().SelectedIndex = 0;
    }   // dataArrived

    /// <summary>
    /// Replaces the references list with one cleaned entry per child element of refs; null or
    /// childless refs leaves the list empty.
    /// </summary>
    protected void doReferences(XmlNode refs)
    {
      ListBox temp = ((InputFileEditor)getWindow()).getReferences();
      temp.Items.Clear();
      if (refs != null)
      {
        if (refs.HasChildNodes)
        {
          foreach (XmlElement element in refs.ChildNodes)
          {
            temp.Items.Add(CleanRef(element.InnerText));
          }
        }
      }

    }

    /// <summary>
    /// Same as the XmlNode overload but for a list of include strings.
    /// </summary>
    protected void doReferences(ArrayList includes)
    {
      ListBox temp = ((InputFileEditor)getWindow()).getReferences();
      temp.Items.Clear();
      foreach (String include in includes)
      {
        temp.Items.Add(CleanRef(include));
      }
    }
    protected String CleanRef(String xpath)
    {
      /* this method is used to take xpath data like this
       * XPATH\FILENAME?order=40
       * and trim off the 'XPATH' and '?order=40' leaving
       * just the file name (with leading back-slash
       */
      int index = xpath.IndexOf("'");
      if (index != -1)
      {
        String name = String.Empty;
        int endIndex = xpath.IndexOf("'", index + 1);
        if (endIndex > index)
          name = "\\" + xpath.Substring(index + 1, endIndex - index - 1);

        // Skipping endIndex + 3 passes the closing quote and the two characters after it, such as
        // "']" plus the following slash.
        return name + this.CleanRef(xpath.Substring(endIndex + 3));
      }
      else
        return "\\" + xpath;
    }

    // called after recalc or clicking of ok button...
    protected void applyChanges()
    {
      /* Remove all changed commands for a remove and then insert
       * the commands in sorted order
       */
      foreach (DataRow row in table.Rows)
      {
        // A row counts as marked when the suffix appears anywhere in its name.
        String element = row["Element"].ToString();
        if (element.IndexOf(REMOVED) != -1)
        {
          // Deletion addresses the command by name and originalorder, the position the file still
          // has, not the edited order.
          dataPath path = getDataXPath().Clone();
          path.bassCommand = element.Substring(0, element.IndexOf(REMOVED));
          path.fileOrder = (int) row["originalorder"];
          bassMessage msg = new bassMessage();
          msg.setSourceDataPath(path);
          msg.setProcedure(bassMessage.procedure.deleteElementFromFile);
          sendMessage(msg);
        }
      }
      // Marked rows are dropped only after every delete request is sent, because the loop above
      // reads their originalorder.
      DataRow[] deletedRows = table.Select("Element Like '*" + REMOVED + "'");
      foreach (DataRow row in deletedRows)
        table.Rows.Remove(row);
      table.AcceptChanges();

      //rebuild the file               
      bassMessage rebuild = new bassMessage();
      // The fragment pairs each remaining row's originalorder with its new order, so the reset to
      // originalorder must come after this; rows inserted here carry originalorder 0.
      rebuild.setSourceDataPath(this.getDataXPath());
      rebuild.setProcedure(bassMessage.procedure.reorderElements);
      rebuild.setMessageData(this.buildContent());
      rebuild.setAutocommit(true);
      sendMessage(rebuild);

      // reset originalorder = order
      foreach (DataRow row in this.table.Rows)
      {
        // From here the file and the table agree, so later moves and deletes start from the new
        // positions.
        row["originalorder"] = row["order"];
      }
      table.AcceptChanges();
      
      dataChanged = false;

      // update textView if showing.
      this.refreshTextView();
    } // applyChanges;

    /// <summary>
    /// Toggles the text-view flag; switching on requests fresh transformed text, switching off
    /// sends nothing.
    /// </summary>
    protected void showTextView()
    {
      /* if the button is not depressed, then close down the textView and show the
       * list view and send
       */
      if (!isShowingTextView)
      {
        this.isShowingTextView = true;
        this.refreshTextView();
      }
      else
        this.isShowingTextView = false;
    }
    
    /// <summary>
    /// Asks for the transformed file text for the current message; the reply arrives as
    /// transformedFileInserted and is written into the text view.
    /// </summary>
    protected void refreshTextView()
    {
      bassMessage msg = this.getCurrentMsg().Clone();
      msg.setProcedure(bassMessage.procedure.loadTransformedFile);
      sendMessage(msg);
    }

    #endregion Message Handlers

    #region Actions

    /// <summary>
    /// Serializes the rows, in table order, as one fragment element per command. For a row named
    /// Foo with originalorder 3 and order 4 it emits a bass:Foo element with bass:order='3' and
    /// bass:neworder='4'.
    /// </summary>
    protected XmlDocument buildContent()
    {
      XmlDocument result = new XmlDocument();
      // Both the default namespace and the bass prefix map to the same namespace URI.
      String s = "<fragment xmlns=\""+dataPath.XMLNAMESPACE+"\" " 
                   +"xmlns:bass=\""+dataPath.XMLNAMESPACE + "\"  >";

      foreach (DataRow row in table.Rows)
      {
        // The command name becomes the element name, so it must be a valid XML name and no longer
        // carry the removal suffix.
        s += "<"+ dataPath.XMLPREFIX+":" + row["Element"]+ " ";
        s += dataPath.XMLPREFIX+":order='" + row["originalorder"].ToString() + "' ";
        s += dataPath.XMLPREFIX + ":neworder='" + row["order"].ToString() + "' ";
        s += " />";
      }
      s += "</fragment>";
      result.LoadXml(s);

      return result;
    }
    
    /// <summary>
    /// Opens a command editor for the row at a view position, addressing it by the row's current
    /// order and name within this file's path.
    /// </summary>
    protected void openEditor(int elementIndex)
    {
      // Until changes are applied the file's positions differ from the table's, so an editor could
      // be pointed at the wrong command.
      if (dataChanged)
      {
        MessageBox.Show("Elements have been added, removed, or re-ordered. You must apply changes before opening editor.");
        return;
      }
      int order = 0;
      String element = "";
      DataRowView x;
      DataRow b;
      // The bound is table.Rows.Count, the same as the view's count because the view has no
      // filter; a negative index such as no selection does nothing.
      if (elementIndex >= 0 && elementIndex < table.Rows.Count)
      {
        x = view[elementIndex];
        b = x.Row;
        element = b["Element"].ToString();
        order = (int)b["order"];
      }
      else
        return;

      // Cloned so the helper's own data path keeps its file-level fields.
      dataPath temp = getDataXPath().Clone();
      temp.fileOrder = order;
      temp.bassCommand = element;
      

      // If this command path is already open, a bringWindowToFront is sent instead of a second editor.
      if (dataPathAlreadyExists(temp))
      {
        bassMessage msg = new bassMessage();
        msg.setProcedure(bassMessage.procedure.bringWindowToFront);
        msg.setSourceDataPath(temp);
        sendMessage(msg);

      }
      else
      {
        // The editor is opened before loadCommand is sent, so the fragment has an editor to land
        // in.
        bassMessage msg = new bassMessage();
        msg.setProcedure(bassMessage.procedure.openEditor);
        msg.setSourceDataPath(temp);
        sendMessage(msg);
        // add the xml fragment representing the command
        // to the editor.
        bassMessage tempMsg = msg.Clone();
        // The clone keeps the same path, so the new editor receives the command it was opened for.
        tempMsg.setProcedure(bassMessage.procedure.loadCommand);
        sendMessage(tempMsg);
      }
    }


    /// <summary>
    /// Inserts the combo's selected command just after the row at elementIndex.
    /// </summary>
    protected void elementInsert(int elementIndex)
    {
      String element = ((InputFileEditor)getWindow()).getCommandCombo().SelectedItem.ToString();
      insert(elementIndex, element);
    } // elementInsert

    /// <summary>
    /// Pushes a run of consecutive orders up by one, starting at start, and stops at the first gap.
    /// With orders 1, 2, 3 and start 2, the rows at 2 and 3 get neworder 3 and 4, and shift(4)
    /// finds nothing.
    /// </summary>
    protected void shift(int start)
    {
      // The search is on order, not neworder, so it still sees the positions from before this
      // shift until sortTable copies neworder across.
      DataRow[] shiftMe = table.Select("order = '" + start + "'");
      if (shiftMe.Length > 0)  // should never be more than one
      {  //shift order
        int temp = start + 1;
        shiftMe[0]["neworder"] = temp;
        this.shift(temp);  // neworder is +1, so on down the table
      }
    }
    /// <summary>
    /// Adds one row with order and neworder both set to itsOrder; the positional values follow the
    /// column order set in initializeEditor.
    /// </summary>
    public void insertAt(int itsOrder, int original, String element)
    {
      DataRowCollection c = this.table.Rows;
      c.Add(element, itsOrder, itsOrder, original);
      table.AcceptChanges();
      dataChanged = true;
    }

    /// <summary>
    /// Returns the order given to the new row, one past the current maximum or 1 for an empty
    /// table.
    /// </summary>
    public int insertAtEnd(String element)
    {
      return insert(-1, element);
    }
    /// <summary>
    /// Places element right after the row at view position ndx, or at the end when ndx is out of
    /// range. With orders 1, 2, 3 and ndx 0 the new order is 2, the old 2 and 3 move to 3 and 4,
    /// and the new row takes 2.
    /// </summary>
    public int insert(int ndx, String element)
    {
      int order = 0;
      if (ndx >= 0 && ndx < table.Rows.Count)
      {
        
        DataRowView x = view[ndx];
        DataRow b = x.Row;
        order = (int)b["order"] + 1;
      }
      else
      {
        // The aggregate filter returns the row or rows holding the largest order.
        DataRow[] maxOrder = table.Select("order = Max(order)");
        if (maxOrder.Length > 0)
          order = (int)maxOrder[0]["order"] + 1;
        else
          order = 1; // for developers, this is also valid
      }
      // The slot is freed and committed before the row is added, so the new row never shares an
      // order with an existing one.
      this.shift(order);
      this.sortTable();
      insertAt(order, 0, element);
      return order;
    }

    /// <summary>
    /// Swaps the row at ndx with the next one and returns the index the moved row now has, or ndx
    /// itself when it is already last or out of range.
    /// </summary>
    public int moveDown(int ndx)
    {
      if (ndx >= 0 && ndx < table.Rows.Count - 1)
      {
        DataRowView x = view[ndx];
        DataRowView y = view[ndx + 1];

        DataRow b = x.Row;

        // The moved row takes its order plus one and the next row takes the moved row's old order.
        // With orders 4 and 5 they become 5 and 4; with 4 and 9 they become 5 and 4, which still
        // swaps them.
        b["neworder"] = (int)b["order"] + 1;
        DataRow bb = y.Row;
        bb["neworder"] = b["order"];
        
        sortTable();
        return ndx + 1;
      }
      return ndx;
    }

    /// <summary>
    /// Mirror of moveDown: swaps the row at ndx with the previous one and returns ndx - 1, or ndx
    /// when it is 0 or negative.
    /// </summary>
    public int moveUp(int ndx)
    {
      if (ndx > 0)
      {
        DataRowView y = view[ndx];
        DataRowView x = view[ndx - 1];

        DataRow b = y.Row;
        // With orders 4 and 5 at ndx - 1 and ndx, the selected row gets 4 and the previous row
        // gets 5.
        b["neworder"] = (int)b["order"] - 1;
        DataRow bb = x.Row;
        bb["neworder"] = b["order"];
        sortTable();
        return ndx - 1;
      }
      return ndx;
    }

    /// <summary>
    /// Toggles the removal mark on the row at removedNDX, so a second remove on a marked row
    /// restores it.
    /// </summary>
    public void removeCommand()
    {
      if (removedNDX >= 0 && removedNDX < table.Rows.Count)
      {
        DataRowView x = view[removedNDX];
        DataRow b = x.Row;

        // needed to be able to restore.
        if (b["Element"].ToString().IndexOf("-REMOVED") != -1)
        {
          // The suffix is removed with Replace rather than by trimming the end, so every
          // occurrence in the name goes.
          String temp = b["Element"].ToString();
          temp = temp.Replace("-REMOVED", String.Empty);
          b["Element"] = temp;

        }
        else
          b["Element"] = b["Element"] + "-REMOVED";

        // Committing at once keeps the edit from showing as a pending change on the row.
        b.Table.AcceptChanges();
      }
    } // remove

    /// <summary>
    /// The mark is not made here but when the removeCommand message comes back through
    /// handleMessage, so removedNDX must still hold this index then. Removing several selections in
    /// a row depends on each echo arriving before the next call overwrites it.
    /// </summary>
    public void remove(int ndx)
    {

      // Sending a clone keeps the current message's procedure unchanged for later clones.
      removedNDX = ndx;
      bassMessage msg = getCurrentMsg().Clone();
      msg.setProcedure(bassMessage.procedure.removeCommand);
      sendMessage(msg);
     }
    
    /// <summary>
    /// Commits every pending neworder as the row's order, which re-sorts the view, and marks the
    /// table as changed.
    /// </summary>
    public void sortTable()
    {
      foreach (DataRow row in table.Rows)
      {
        row["order"] = row["neworder"];
      }
      table.AcceptChanges();
      dataChanged = true;
    } // sortTable;
    #endregion Actions

    #region Observing

    /// <summary>
    /// Acts only on messages for this helper's file; it first stores each one as current, since the
    /// handlers and later clones read it through getCurrentMsg.
    /// </summary>
    override public void handleMessage(bassMessage msg)
    {
      // Messages without a path or a file XPath cannot be matched to a file and are ignored.
      if (msg.getSourceDataPath() == null)
        return;
      if (msg.getSourceDataPath().getXPathToFile() == null)
        return;
      if (this.isFileXPathMatch(msg.getSourceDataPath()))
      {
        // This happens before the switch, so even a filtered but unhandled message replaces the
        // current message.
        this.setCurrentMsg(msg);
        switch (msg.getProcedure())
        {
          // A load reply replaces all rows.
          case bassMessage.procedure.fileElementsInserted:
            this.dataArrived();
            break;
          // Stops observing before the window closes, so no further message reaches a helper
          // without a window.
          case bassMessage.procedure.closeFile:
            /* OK, I may not do all of the clean up here, I don't think
             * App is preventing a kill from coming when every window
             * has already been killed.
             */
            getController().removeObserver(this);
            closeWindow();
            break;
          // Another editor changed the file; only a visible text view is refreshed.
          case bassMessage.procedure.modifiedFile:
            if (isShowingTextView)
              this.refreshTextView();
            break;
          // The transformed text travels in the procedure parameter, not the message data.
          case bassMessage.procedure.transformedFileInserted:
            ((InputFileEditor)getWindow()).getTextView().Text = msg.getProcedureParameter();
            ((InputFileEditor)getWindow()).showValueInLabel();
            break;
          case bassMessage.procedure.updateLabel:
            //the label spot in the project file editor has no editor, so do nothing.
            break;
          // The echo of remove, which applies the mark to the row at removedNDX.
          case bassMessage.procedure.removeCommand:
            this.removeCommand();
            break;
          // Reply to one of the DOMdataRequest calls, either the include-list request or the
          // status query sent by NewReference.
          case bassMessage.procedure.DOMdataRequestResult:
            if (msg.getProcedure() != bassMessage.procedure.DOMdataRequestResult)
              break;
            // Only a reply whose full path matches is handled; otherwise the filter entry stays
            // for a later one.
            if (this.isXPathMatch(msg.getSourceDataPath()))
            {
              // No message data means the include list arrived as newline-separated text in the
              // parameter. With data, the else pairs with the nearest if, so useCanonical becomes
              // false when the data's root has a child and true when its root is empty.
              if (msg.getMessageData() == null)
              {
                if (msg.getProcedureParameter() != null)
                {
                  /* isolate the xpaths in the procedureParameter field and
                   * build a table with three columns:
                   * FileName      Path        Short FileName
                   * xxx.cmm       xpath       *xxx.cmm
                   * as in
                   * /AB4-wells/*AB4-wells.cmm
                   * /AB12-Multi4/*AB12-Multi-4.prp
                   */
                  String[] tempStrings = msg.getProcedureParameter().Split('\n');
                  // Counts entries dropped below, used to size the compacted array.
                  int refRemoved = 0;
                  /* the list of xpaths is in pairs of full file name and short name.
                   * this structure makes the code below less readable, so I.
                   * 1. step through and note values to remove
                   * 2. transform data to place desired values first
                   */
                  for (int ndx = 0; ndx < (tempStrings.Length-1); ndx += 3)
                  {
                    // Entries come in groups of three; when the group after this one is marked
                    // missing, its text overwrites this group and its own slots are flagged for
                    // removal.
                    if (tempStrings[ndx + 3].IndexOf("(missing)") > -1)
                    {
                      char[] symbols = { '-' };
                      // howDeep counts every dash in the current entry's name, used as the nesting
                      // level for the replacement.
                      int howDeep = tempStrings[ndx].Split(symbols).Length - 1;
                      String level = String.Empty;
                      for (int i = 0; i < howDeep; i++)
                        level += "-";
                      // Trimming and skipping howDeep + 1 characters removes the leading marker
                      // from the missing entry before the dashes are put back. With one dash, the
                      // first two characters are dropped and one dash is added again.
                      tempStrings[ndx] = tempStrings[ndx + 3].Trim().Substring(howDeep+1);
                      tempStrings[ndx] = level + tempStrings[ndx];
                      // The missing entry's path and short name move up with it.
                      tempStrings[ndx + 1] = tempStrings[ndx + 4];
                      tempStrings[ndx + 2] = tempStrings[ndx + 5];
                      tempStrings[ndx + 3] = "REMOVED";
                      tempStrings[ndx + 4] = "REMOVED";
                      tempStrings[ndx + 5] = "REMOVED";
                      refRemoved++;
                    }
                  }
                  // subset
                  String[] properRefs = new String[tempStrings.Length - (refRemoved * 3)];
                  // Copies only groups whose first slot is not flagged, keeping each group's three
                  // fields together.
                  int count = 0;
                  for (int ndx = 0; ndx < (tempStrings.Length - 1); ndx += 3)
                  {
                    if (!tempStrings[ndx].Equals("REMOVED"))
                    {
                      properRefs[count] = tempStrings[ndx];
                      properRefs[count + 1] = tempStrings[ndx + 1];
                      properRefs[count + 2] = tempStrings[ndx + 2];
                      count += 3;
                    }
                  }
                  tempStrings = properRefs;


                  // The table is emptied of its columns and rows first, so a later reply (after
                  // New Reference re-arms the filter) builds it again.
                  incsDataTable.Reset();
                  // Reset clears columns as well as rows, so they are added anew each time.
                  DataColumn column = new DataColumn("File");
                  incsDataTable.Columns.Add(column);
                  column = new DataColumn("Xpath");
                  incsDataTable.Columns.Add(column);
                  column = new DataColumn("ShortFile");
                  incsDataTable.Columns.Add(column);
                  incsDataTable.AcceptChanges();

                  // Each group of three becomes one row: display name, XPath and short file name,
                  // which OpenReference reads back.
                  for (int i = 0; i < properRefs.Length - 1; i += 3)
                  {
                    DataRow theRow = incsDataTable.NewRow();
                    theRow["File"] = properRefs[i];
                    theRow["Xpath"] = properRefs[i + 1];
                    theRow["ShortFile"] = properRefs[i + 2];

                    incsDataTable.Rows.Add(theRow);

                  }
                  ((InputFileEditor)getWindow()).getReferences().DataSource = incsDataTable;
                  ((InputFileEditor)getWindow()).getReferences().DisplayMember = "File";

                }
              }
              else
              {
                // data is the format of the alternative canonical language
                if  (msg.getMessageData() != null)
                  if (msg.getMessageData().DocumentElement.FirstChild != null)
                    useCanonical = false;
                else
                  useCanonical = true;
              }
              // The request is answered, so further replies of this procedure are filtered out
              // until NewReference or initializeEditor adds it again.
              getFilter().removeProcedure(bassMessage.procedure.DOMdataRequestResult);
            } break;
          default:
            Console.WriteLine("Message filtered but not handled: "
              + msg.getProcedure());
            break;
        }// switch
      }
    }
    #endregion Observing

    #region Win Form Events handlers
    /// <summary>
    /// Maps a button number from the window to the BUTTONS enum; index is the list's primary
    /// selection, or -1 when nothing is selected.
    /// </summary>
    public void ButtonClick(int which)
    {
      InputFileEditor.BUTTONS button = (InputFileEditor.BUTTONS)which;

      int index = ((InputFileEditor)getWindow()).getList().SelectedIndex;

      switch (button)
      {
        // The list is switched to single selection while its index is set, so only the moved row
        // stays selected, then multi-selection returns.
        case InputFileEditor.BUTTONS.Down:
          ((InputFileEditor)getWindow()).getList().SelectionMode = SelectionMode.One;
          ((InputFileEditor)getWindow()).getList().SelectedIndex = moveDown(index);
          ((InputFileEditor)getWindow()).getList().SelectionMode = SelectionMode.MultiExtended;
          break;
        case InputFileEditor.BUTTONS.Up:
          ((InputFileEditor)getWindow()).getList().SelectionMode = SelectionMode.One;
          ((InputFileEditor)getWindow()).getList().SelectedIndex = moveUp(index);
          ((InputFileEditor)getWindow()).getList().SelectionMode = SelectionMode.MultiExtended;
          break;
        case InputFileEditor.BUTTONS.Remove:
          // The selected indices are copied into an array first, so remove runs over a fixed
          // snapshot rather than the live collection while each message is sent.
          int[] items = new int[((InputFileEditor)getWindow()).getList().SelectedIndices.Count];
          ((InputFileEditor)getWindow()).getList().SelectedIndices.CopyTo(items, 0);
          foreach (int ndx in items)
            remove(ndx);
          break;
        case InputFileEditor.BUTTONS.TextView:
          showTextView();
          break;
        case InputFileEditor.BUTTONS.Recalc:
          applyChanges();
          break;
        case InputFileEditor.BUTTONS.Edit:
          openEditor(index);
          break;
        case InputFileEditor.BUTTONS.Insert:
          elementInsert(index);
          break;
        case InputFileEditor.BUTTONS.OpenReference:
          // Opens the selected include as a file of its own: an openFile message with the
          // include's XPath, then a loadFileElements request for it.
          bassMessage open = getCurrentMsg();
          if (open != null)
          {
            open = open.Clone();
            DataRowView view2 = (DataRowView) ((InputFileEditor)getWindow()).getReferences().SelectedItem;
            // The short name decides both the file name and, by its extension, the file kind.
            String name =  view2["ShortFile"].ToString();
            // a missing file's entry has no file name, only the navigator's marker: nothing to open.
            if (name.LastIndexOf(".") < 0)
              break;
            open.getSourceDataPath().fileName = name;
            // Other extensions leave the kind the new dataPath starts with.
            dataPath path = new dataPath(view2["Xpath"].ToString());
            path.fileName = name;
            // save the number 'kind' and put back in path for opening
            String ending = name.Substring(name.LastIndexOf("."));
            switch (ending)
            {
              case ".cmm":
                path.fileKind = dataPath.kindOfFile.community;
                break;
              case ".chm":
                path.fileKind = dataPath.kindOfFile.chemicalExposure;
                break;
              case ".fsh":
                path.fileKind = dataPath.kindOfFile.fish;
                break;
              case ".prp":
                path.fileKind = dataPath.kindOfFile.chemicalProperty;
                break;
              case ".dat":
              case ".hsi":
              case ".wat":
                path.fileKind = dataPath.kindOfFile.datFile;
                break;
            }

            // Opening comes first so the loadFileElements request finds the file open.
            open.setProcedure(bassMessage.procedure.openFile);
            open.setProcedureParameter(view2["Xpath"].ToString());
            open.setSourceDataPath(path);
            this.sendMessage(open);

            bassMessage msg = open.Clone();
            msg.setProcedure(bassMessage.procedure.loadFileElements);   
            sendMessage(msg);
          }         
          break;

        case InputFileEditor.BUTTONS.NewReference:
          bassMessage msg2 = getCurrentMsg();
          // Armed before the current-message check so the status reply can get through; the
          // handler removes it again after one matching reply.
          getFilter().addProcedure(bassMessage.procedure.DOMdataRequestResult);
          if (msg2 != null)
          {
            msg2 = msg2.Clone();
            // send message to update XML tree to get proper order.
            bassMessage update = msg2.Clone();

            /* the label value text box contains the command and option and the file name, extract the file
             * name indicated by the ! or !! command, and then figure out if this
             * reference is a file open or a directory open
             */
            Label boxValue = ((InputFileEditor)getWindow()).getValueLabel();
            // Only text before the first '!' is taken as the include name.
            String[] names = boxValue.Text.Split('!');
            
            String fileName = names[0].Trim();
            
            try
            {  // this call can throw an exception
              // A name with no dot also ends in the catch below, since Substring(-1) throws
              // ArgumentOutOfRangeException, a subclass of ArgumentException.
              fileName = BassFileInclude.extractIncFile(fileName);
              msg2.getSourceDataPath().fileName = fileName;

              String ending = fileName.Substring(fileName.LastIndexOf("."));
              switch (ending)
              {
                case ".cmm":
                  msg2.getSourceDataPath().fileKind = dataPath.kindOfFile.community;
                  break;
                case ".chm":
                  msg2.getSourceDataPath().fileKind = dataPath.kindOfFile.chemicalExposure;
                  break;
                case ".fsh":
                  msg2.getSourceDataPath().fileKind = dataPath.kindOfFile.fish;
                  break;
                case ".prp":
                  msg2.getSourceDataPath().fileKind = dataPath.kindOfFile.chemicalProperty;
                  break;
                case ".dat":
                case ".hsi":
                case ".wat":
                  msg2.getSourceDataPath().fileKind = dataPath.kindOfFile.datFile;
                  break;
              }
            }
            catch (ArgumentException) // file name invalid
            {
              // Reports through a label update with an empty path instead of opening anything.
              bassErrorMessage error = new bassErrorMessage();
              dataPath p1 = new dataPath("");
              error.setSourceDataPath(p1);
              error.setProcedure(bassMessage.procedure.updateLabel);
              error.setProcedureParameter("The file name for the include file was not valid.");
              sendMessage(error);
              break;
            }
            msg2.setProcedure(bassMessage.procedure.openFile);
            // The status query is sent using the path of the file being edited, cloned before the
            // include name and kind were set.
            String orderQuery = msg2.getSourceDataPath().getXPathToFile() + "/bass:status";

            // this message is for future reference when arrived
            // isEditableFile
            update.setProcedure(bassMessage.procedure.DOMdataRequest);
            update.setProcedureParameter(orderQuery);
            sendMessage(update);


            // Canonical files are addressed by a fresh path holding only kind, name and base
            // directory, plus a subdirectory for community, fish and property kinds.
            if (this.useCanonical)
            { // hack into the CL flavor:
              dataPath test = new dataPath();
              dataPath orig = msg2.getSourceDataPath();
              test.fileKind = orig.fileKind;
              test.fileName = orig.fileName;
              test.bassDir = orig.bassDir;
              switch (test.fileKind)
              {
                case dataPath.kindOfFile.community:
                  test.addDirectory("community");
                  break;
                case dataPath.kindOfFile.fish:
                  test.addDirectory("fish");
                  break;
                case dataPath.kindOfFile.chemicalProperty:
                  test.addDirectory("property");
                  break;
              }

              // The path's XPath goes in the parameter, as with the non-canonical branch.
              msg2.setProcedureParameter(test.getXPath());
              msg2.setSourceDataPath(test);
              sendMessage(msg2);
              bassMessage msg3 = msg2.Clone();
              msg3.setProcedure(bassMessage.procedure.loadFileElements);
              sendMessage(msg3);
            }
            else
            {
              // Same openFile then loadFileElements pair, using the include's own path.
              msg2.setProcedureParameter(msg2.getSourceDataPath().getXPath());
              sendMessage(msg2);
              bassMessage msg3 = msg2.Clone();
              msg3.setProcedure(bassMessage.procedure.loadFileElements);
              sendMessage(msg3);
            }
          }
          break;
      }
    }
    /// <summary>
    /// Returns input up to and including its numSlashes-th slash, or an empty string when there are
    /// fewer slashes or numSlashes is 0 or less. For example "/a/b/c" with 2 gives "/a/".
    /// </summary>
    public String getXPathToNumSlashes(int numSlashes, String input)
    {
      int target = numSlashes;
      int found = 0; //index of the slash found so far
      int count = 0; // number of chars tested so far
      foreach (char character in input.ToCharArray())
      {
        if (character == '/')
        {
          found++;
          if (found == target)
          {
            // count is the index of this slash, so count + 1 keeps the slash.
            input = input.Substring(0, count + 1);
            return input;
          }
        }
        count++;
      }
      return String.Empty;
    }

    /// <summary>
    /// Applies all pending edits to the file, then asks for the file to close.
    /// </summary>
    public void OKClicked()
    {
      this.applyChanges();
      this.closeFile();
    }

    /// <summary>
    /// Closes without applying, so inserts, moves and removal marks not yet applied are dropped.
    /// </summary>
    public override void CancelClicked()
    {
      this.closeFile();
    }

    public void CloseForm()
    {
      CancelClicked();
    }

    /// <summary>
    /// Only a request; the window is closed when the closeFile message comes back through
    /// handleMessage.
    /// </summary>
    protected void closeFile()
    {
      bassMessage msg = getCurrentMsg().Clone();

      msg.setProcedure(bassMessage.procedure.closeFile);
      sendMessage(msg);
    }
    #endregion Win Form Events handlers

    #region event handler
    /// <summary>
    /// Handles the window's Closing event without cancelling it and without sending anything, so
    /// closing the window by itself does not send closeFile.
    /// </summary>
    private void FileEditorHelper_Closing(object sender, CancelEventArgs e)
    {
    }

    #endregion event handler
  }
}
