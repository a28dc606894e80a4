/*
 * Edits a time table held as XML, with an upper grid of column definitions (number, name, units,
 * selector, comment) and a lower grid of series values, one numbered column per definition. The
 * base editor hands the document to dataArrived, which loads it through DatFileData and turns the
 * Series cells (Row, Column, Value) into a wide RowData table. It also requests chemical and
 * common names; handleMessage collects the replies for the add-column dialog. The add and remove
 * buttons keep definition rows, RowData columns, colsHash and the lower grid headers in step.
 * saveData turns RowData back into one Series row per cell.
 */
namespace BASS_22_GUI_code
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using BASS_Interfaces;
	using System.Xml;
	using System.Data;
	using BASS_FORM_LIBRARY;

	public class TimeTableData : StaticGrid
	{
		/// <summary>
		/// Null until initializeEditor runs; dataArrived tests it to choose between clearing the
		/// loaded set and first-time setup.
		/// </summary>
		private DatFileData datfiledata;
		private DataGrid grid;
		/// <summary>
		/// View over the Definition table that feeds the upper grid; row deletion through it is
		/// allowed only while removeAColumn is deleting.
		/// </summary>
		private DataView dv;
		/// <summary>
		/// Makes initializeEditor do its setup once, even when it is called again from dataArrived.
		/// </summary>
		private bool initialized = false;
		private DataGrid lowerGrid = new DataGrid();
		/// <summary>
		/// Maps a column number (an int) to the lower grid header text, either "Name" or "Name
		/// (Selector)". Header lookups convert RowData column names back to int, so the keys must
		/// be ints.
		/// </summary>
		private Hashtable colsHash = new Hashtable();
		/// <summary>
		/// Used as a set of common names taken from replies, with empty values, and passed to
		/// AddColumn.
		/// </summary>
		private System.Collections.Specialized.StringDictionary fish = new System.Collections.Specialized.StringDictionary();
		private System.Collections.Specialized.StringDictionary exposures = new System.Collections.Specialized.StringDictionary();
		/// <summary>
		/// Name to activebutton pairs read from this editor's config entry, passed to AddColumn.
		/// </summary>
		private System.Collections.Hashtable colsAndButtons = new System.Collections.Hashtable();
		/// <summary>
		/// Widest measured header text plus 5 pixels; every width-taking lower grid column style
		/// uses it.
		/// </summary>
		int cellWidth = 0;
		
		/// <summary>
		/// Creates the GridForm window, registers this editor as its callback target, hides the
		/// comment area and shows the window before any data arrives.
		/// </summary>
		public TimeTableData() : base()
		{
			_SuperEditorForm _form = new GridForm();
			_form.setObjectCallbackHandle(this);
			this.setWindow(_form);
			((GridForm)_form).setVisibleOfComment(false);
            		_form.Show();
		}

		public override void initializeEditor()
		{
			if (this.initialized)
				return;
			else
				this.initialized = true;
			// The window joins the controller's MDI parent only when one exists.
			Form mdi = base.getController().getMDI();
			if (mdi != null)
				this.getWindow().MdiParent = mdi;
			dataPath path = this.getDataXPath();
			if (path != null)
			{
				this.getWindow().Text = path.bassCommand;
                this.getWindow().setSourceText("Source: " + path.bassCommand + " of " + path.fileName);
			}
            
			// DatFileData is built from the schema file in the xml folder under the application's
			// folder, and its data set is bound to the upper grid.
			this.datfiledata = new DatFileData(Application.StartupPath+ @"\xml\dat-file.xsd");
			
			((GridForm)getWindow()).dataGrid1.DataSource = this.datfiledata.getDataSet();
			((GridForm)getWindow()).dataGrid1.DataMember = this.datfiledata.getDataMember();

			Button addColumn = new Button();
			addColumn.Text = "Add Column";
			addColumn.Width = 80;
			Point loc = ((GridForm)getWindow()).dataGrid1.Location;
			// Each button sits its own height plus 15 pixels above the grid's top edge; Remove is
			// shifted 105 pixels right, just past Add's 80-pixel width.
			loc.Y -= (addColumn.Height + 15);
			addColumn.Location = loc;
			addColumn.Visible = true;
			((GridForm)getWindow()).Controls.Add(addColumn);
			addColumn.Click += new EventHandler(addAColumn);

			Button removeColumn = new Button();
			removeColumn.Text = "Remove Column";
			removeColumn.Width = 100;
			loc = ((GridForm)getWindow()).dataGrid1.Location;
			loc.Y -= (removeColumn.Height + 15);
			loc.X += 105;
			removeColumn.Location = loc;
			removeColumn.Visible = true;
			((GridForm)getWindow()).Controls.Add(removeColumn);
			removeColumn.Click += new EventHandler(removeAColumn);

			XmlNode config = this.getConfigData();
			// Each child of this config command adds one pair. A duplicate name makes
			// Hashtable.Add throw, and so does a child missing either attribute.
			XmlNode node = config.SelectSingleNode("/bassconfig/command_editors/command[@name='bass:timeTableData']");
			if (node != null) { 
				foreach(XmlNode n in node.ChildNodes)
				{
					this.colsAndButtons.Add(n.Attributes.GetNamedItem("name").Value, n.Attributes.GetNamedItem("activebutton").Value);
				}
			}
		}

		protected override void dataArrived()
		{
			if (this.datfiledata != null)
				this.datfiledata.Clear();
			else
				this.initializeEditor();
			XmlDocument doc = this.getDataXML();
			if (doc != null)
			{
				grid = ((GridForm)this.getWindow()).dataGrid1;
				// The column headers of an earlier load are dropped before this one adds its own.
				this.colsHash.Clear();
				// Column is made Int32 before loading, so column numbers compare numerically in
				// the "Column > 0" filter and sort as 9 before 10.
				datfiledata.getDataSet().Relations.Remove("Series data");
				datfiledata.getDataSet().Tables["Definition"].Columns["Column"].DataType = System.Type.GetType(@"System.Int32");
				// The view blocks adding and deleting from the grid itself; rows change only
				// through the two buttons.
				dv = new DataView(datfiledata.getDataSet().Tables["Definition"]);
				dv.AllowNew = false;
				dv.AllowDelete = false;
				dv.Table.Columns[0].ReadOnly = true;

				// The view is bound to the grid only when loading the document succeeds.
				if (this.datfiledata.loadSetFromDoc(doc, "timeTableData"))
				{
					grid.DataSource = dv;
					grid.Refresh();
				}
				// Edits to Name or Selector in the upper grid are passed to the lower grid's
				// headers by updateColumnName.
				dv.Table.ColumnChanged += new DataColumnChangeEventHandler(updateColumnName);

				Size size = grid.Size;
				// The upper grid shrinks to half its height and moves up 10 pixels. The lower grid
				// takes the same size 15 pixels below it and, anchored at the bottom too,
				// stretches with the window.
				size.Height = (int)(size.Height * .5);
				grid.Size = size;
				Point loc = grid.Location;
				loc.Y -= 10;
				grid.Location = loc;
				grid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				//Grid 2, lower
				Point point = grid.Location;
				point.Y += (grid.Height + 15);
				lowerGrid = new DataGrid();
				lowerGrid.Location = point;
				lowerGrid.Size = size;
				lowerGrid.Visible = true;
				lowerGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				base.getWindow().Controls.Add(this.lowerGrid);

				// create datatable for lower grid
				DataTable dt = new DataTable("RowData");

				// Adds one Double column per definition with Column above 0, in ascending order
				// and named by its number. For example, definition 1 "Time" and definition 2
				// "Flow" with selector "A" give columns "1" and "2", headed "Time" and "Flow (A)".
				// A repeated column number makes colsHash.Add throw.
				foreach (DataRow row in this.datfiledata.getDataSet().Tables["Definition"].Select("Column > 0", "Column ASC"))
				{		
					if (row["Selector"].ToString().Equals(string.Empty))
					{
						this.colsHash.Add(row["Column"], row["Name"]);
						storeCellWidth(row["Name"].ToString());
					}
					else 
					{
						this.colsHash.Add(row["Column"], row["Name"] + " (" + row["Selector"] + ")");
						storeCellWidth(row["Name"] + " (" + row["Selector"] + ")");
					}
					dt.Columns.Add(row["Column"].ToString(), System.Type.GetType("System.Double"));
					dt.AcceptChanges();
				}
				// This counts Series cells, not rows, so i runs past the last row number. For
				// example, 3 rows by 2 columns give 6 Series rows; i from 4 to 6 matches nothing,
				// builds an all-null row and adds nothing.
				int countData = this.datfiledata.getDataSet().Tables["Series"].Rows.Count;
				for (int i = 1; i <= countData; i++)
				{
					DataRow newRow = dt.NewRow();
					DataRow[] selectRows = this.datfiledata.getDataSet().Tables["Series"].Select("Row = '" + i + "'");
					foreach (DataRow selectRow in selectRows)
						newRow[selectRow["Column"].ToString()] = selectRow["Value"];
					
					// Rows whose cells are all null or empty are skipped, so gaps in the row
					// numbering disappear.
					if (!this.testRowForAllNull(newRow))
					{
						dt.Rows.Add(newRow);
						dt.AcceptChanges();
					}

					// Adds a blank row for typing while no row with data has been added yet. If
					// Row 1 is all null, this blank row stays ahead of later data. With no Series
					// rows at all, the loop never runs and the table stays empty.
					if (dt.Rows.Count == 0)
					{
						dt.Rows.Add(dt.NewRow());
						dt.AcceptChanges();
					}
				}
				lowerGrid.DataSource = dt;
				DataGrid[] grids = {grid,lowerGrid};
				// Index 0 must be the upper grid and index 1 the lower grid, matching how
				// applyDataColumnStyles uses them.
				applyDataColumnStyles(grids, this.colsHash);

				// Both requests are sent now; their replies arrive later through handleMessage and
				// fill exposures and fish.
				this.getChemNames();
				this.getFishNames();
			}
		}

		public override void handleMessage(bassMessage msg)
		{
			// Chemical replies are tested first. isFish returns true for any non-null document, so
			// any other matching reply is taken as fish names. Each accepted reply drops
			// DOMdataRequestResult from the filter.
			if (msg.getProcedure() == bassMessage.procedure.DOMdataRequestResult && this.isXPathMatch(msg.getSourceDataPath()) && this.isChemical(msg.getMessageData()))
				this.getFilter().removeProcedure(bassMessage.procedure.DOMdataRequestResult);
			else if (msg.getProcedure() == bassMessage.procedure.DOMdataRequestResult && this.isXPathMatch(msg.getSourceDataPath()) && this.isFish(msg.getMessageData()))
				this.getFilter().removeProcedure(bassMessage.procedure.DOMdataRequestResult);
			else
				base.handleMessage(msg);
		}

		/// <summary>
		/// Adds the text of each bass:chemical element to exposures, once per distinct text. It
		/// returns true only when at least one is found, which is how handleMessage recognises
		/// chemical replies.
		/// </summary>
		public bool isChemical(XmlDocument xdoc)
		{
			if (xdoc == null)
				return false;
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
			nsmgr.AddNamespace("bass", dataPath.XMLNAMESPACE);
			XmlNodeList list = xdoc.SelectNodes("//bass:chemical",nsmgr);
			if (list.Count > 0)
			{
				foreach( XmlNode chemNode in list) 
					if (!this.exposures.ContainsKey(chemNode.InnerText))
						this.exposures.Add(chemNode.InnerText, "");
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Adds the value getChildsValue gives for each direct child of the root to fish, once per
		/// distinct value.
		/// </summary>
		private bool isFish(XmlDocument xdoc)
		{
			if (xdoc == null)
			{
				return false;
			}
			XmlNodeList nodes = xdoc.DocumentElement.ChildNodes;
			foreach(XmlNode node in nodes)
			{
				string childValue = this.getChildsValue(node);
				if (!this.fish.ContainsKey(childValue))
					this.fish.Add(childValue, "");
			}
			return true;
		}


		/// <summary>
		/// The Definition style shows five columns with Column read-only. Each RowData header comes
		/// from ht, looked up by the column name as an int; a number missing from ht throws on
		/// ToString.
		/// </summary>
		private void applyDataColumnStyles(DataGrid[] grids, Hashtable ht)
		{
			DataGridTableStyle tableStyle1 = new DataGridTableStyle();
			tableStyle1.MappingName = "Definition";
			tableStyle1.GridColumnStyles.Add(this.makeTextBoxStyle("Column", "Column", true));
			tableStyle1.GridColumnStyles.Add(this.makeTextBoxStyle("Name", "Name", false));
			tableStyle1.GridColumnStyles.Add(this.makeTextBoxStyle("Units", "Units", false));
			tableStyle1.GridColumnStyles.Add(this.makeTextBoxStyle("Selector", "Selector", false));
			tableStyle1.GridColumnStyles.Add(this.makeTextBoxStyle("Comment", "Comment", false));
			grids[0].TableStyles.Add(tableStyle1);

			DataGridTableStyle tableStyle2 = new DataGridTableStyle();
			tableStyle2.MappingName = "RowData";
			foreach (DataColumn column in ((DataTable)(grids[1].DataSource)).Columns)
				tableStyle2.GridColumnStyles.Add(this.makeTextBoxStyle(column.ColumnName, ht[Convert.ToInt32( column.ColumnName)].ToString(), false, this.cellWidth));
			grids[1].TableStyles.Add(tableStyle2);
		}

		/// <summary>
		/// NullText is empty, so DBNull cells show blank.
		/// </summary>
		private DataGridColumnStyle makeTextBoxStyle(string colName, string headerText, bool readOnly)
		{
			DataGridColumnStyle column = new DataGridTextBoxColumn();
			column.MappingName = colName;
			column.HeaderText = headerText;
			column.NullText = string.Empty;
			column.ReadOnly = readOnly;
			return column;
		}

		private DataGridColumnStyle makeTextBoxStyle(string colName, string headerText, bool readOnly, int width)
		{
			DataGridColumnStyle column = this.makeTextBoxStyle(colName,headerText, readOnly);
			column.Width = width;
			return column;
		}
		/// <summary>
		/// True only when the table has at least one column and every cell is DBNull or has empty
		/// text. A table with no columns gives false, so its rows are kept.
		/// </summary>
		private bool testRowForAllNull(DataRow dr)
		{
			bool allNull = dr.Table.Columns.Count > 0;
			foreach (DataColumn dc in dr.Table.Columns)
				if (!(dr[dc.ColumnName] == System.DBNull.Value || dr[dc.ColumnName].ToString().Equals(string.Empty)))
					allNull = false;
			return allNull;
		}
		
		/// <summary>
		/// The base save runs first, then the save message is sent.
		/// </summary>
		protected override void saveCommand()
		{
			base.saveCommand();
			bassMessage update = this.getSaveMessage();
			this.sendMessage(update);
		}

		protected override XmlDocument saveData()
		{
			// Returns null when no data set has been set up yet.
			if (datfiledata != null)
			{
				this.datfiledata.getDataSet().AcceptChanges();
				this.datfiledata.loadDocFromSet(dataPath.XMLNAMESPACE);
			} else
				return null;

			// Series is rebuilt from the lower grid. For example, 2 rows by 3 columns give six
			// rows: Row 1 with Column 1 to 3, then Row 2 with Column 1 to 3.
			DataTable seriesTable = this.datfiledata.getDataSet().Tables["Series"];
			DataTable rowDataTable = (DataTable)lowerGrid.DataSource;
			seriesTable.Rows.Clear();
			int row = 0;
			int column= 0;
			DataRow[] theseColumns;
			// Sorting on column "1" renumbers rows by the first column's values; for example,
			// values 5, 1, 3 are saved as rows 1, 2, 3 holding 1, 3, 5. Without a column "1",
			// table order is kept.
			if(rowDataTable.Columns.Contains("1")) 
				theseColumns = rowDataTable.Select("", "1 ASC");
			else
				theseColumns = rowDataTable.Select();
			foreach (DataRow rowData in theseColumns)
			{
				row++;
				column = 0;
				// Reads columns by the names "1" to N, where N is the column count, so the names
				// must be consecutive; removeAColumn keeps them that way.
				for (int cols = 0; cols < rowDataTable.Columns.Count; cols++)
				{
					column++;
					DataRow newRow = seriesTable.NewRow();
					newRow["Column"] = column.ToString();
					newRow["Row"] = row.ToString();
					newRow["Value"] =  rowData[column.ToString()];
					seriesTable.Rows.Add(newRow);
					seriesTable.AcceptChanges();
				}
			}

			return this.datfiledata.loadDocFromSet(dataPath.XMLNAMESPACE);
		}

		private void updateNameColumn(object sender, DataColumnChangeEventArgs e)
		{
			if (e.Column.ColumnName.Equals("Name"))
			{
			}
		}

		/// <summary>
		/// Lets DOMdataRequestResult replies through the filter to handleMessage, then asks for
		/// every bass:chemical node under this editor's data path.
		/// </summary>
		private void getChemNames()
		{
			this.getFilter().addProcedure(bassMessage.procedure.DOMdataRequestResult);
			bassMessage m = new bassMessage();
			m.setSourceDataPath(this.getDataXPath());
			m.setProcedure(bassMessage.procedure.DOMdataRequest);
			m.setProcedureParameter("//bass:chemical");
			this.sendMessage(m);
		}

		/// <summary>
		/// Does the same as getChemNames, but for bass:common_name nodes.
		/// </summary>
		private void getFishNames()
		{
			this.getFilter().addProcedure(bassMessage.procedure.DOMdataRequestResult);
			bassMessage m = new bassMessage();
			m.setSourceDataPath(this.getDataXPath());
			m.setProcedure(bassMessage.procedure.DOMdataRequest);
			m.setProcedureParameter("//bass:common_name");
			this.sendMessage(m);
		}

		private void addAColumn(object sender, EventArgs e)
		{//datarow count minus one is the last row, not count.
			// The new number is the last Definition row's Column plus 1, or 1 when there are no
			// rows. For example, a last row numbered 4 gives 5. Table order decides which row is
			// last, not the largest number.
			int countD = ((DataView)grid.DataSource).Table.Rows.Count;
			int newCol = 0;
			if (countD > 0) 
				newCol = (int)((DataView)grid.DataSource).Table.Rows[countD-1]["Column"];//given 1 is the first row, this is count.
			newCol++;
			// The dialog gets the collected names and config pairs, and its label shows the new
			// number.
			AddColumn pnlAdd = new AddColumn(this.fish, this.exposures, this.colsAndButtons);
			pnlAdd.label1.Text += " " + newCol.ToString();
			pnlAdd.ShowDialog();
			if (pnlAdd.DialogResult.Equals(System.Windows.Forms.DialogResult.OK))
			{
				((DataView)grid.DataSource).AllowNew = true;
				DataRow row = ((DataView)grid.DataSource).Table.NewRow();
				row["Column"] = newCol;
				row["Name"] = pnlAdd.cboName.Text;
				row["Units"] = pnlAdd.txtUnits.Text;
				row["Selector"] = pnlAdd.txtSelector.Text;
				row["Comment"] = pnlAdd.txtComment.Text;
				((DataView)grid.DataSource).Table.Rows.Add(row);
				((DataView)grid.DataSource).AllowNew = false;

				//Add new column to this table
				DataColumn dtcol = new DataColumn(newCol.ToString(), typeof(double));
				dtcol.DefaultValue = 0.0000;
				((DataTable)this.lowerGrid.DataSource).Columns.Add(dtcol);
				// Only the name is used as the header, even when a selector was entered.
				this.colsHash.Add(newCol, pnlAdd.cboName.Text);

				//add column style to lowerGrid
				try
				{
					// A SystemException while adding the style is ignored; the data column stays
					// added.
					this.lowerGrid.TableStyles["RowData"].GridColumnStyles.Add(this.makeTextBoxStyle(newCol.ToString(), pnlAdd.cboName.Text, false));
				}
				catch(SystemException) 
				{
				}
			}
		}

		private void removeAColumn(object sender, EventArgs e)
		{
			DialogResult dr = MessageBox.Show("Removing a column(s) removes the column and its data.  It cannot be undone.  Do you wish to proceed?",
				"Remove A Column", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			if (dr.Equals(DialogResult.Yes))
			{
				int i = 0;
				// Selection is tested by position, so the i-th table row is matched to the i-th
				// grid row.
				DataTable dt = ((DataView)((GridForm)this.getWindow()).dataGrid1.DataSource).Table;
				ArrayList rows = new ArrayList();
				foreach (DataRow row in dt.Rows)
				{
					if (((GridForm)this.getWindow()).dataGrid1.IsSelected(i))
						rows.Add(row);
					i ++;
				}
				if (rows.Count > 0)
				{
					dv.AllowDelete = true;
					foreach (DataRow row in rows)
					{
						// The column number is read before removal and used as the RowData column
						// name, so removing definition 3 also removes column "3".
						string removeCol = row["Column"].ToString();
						dt.Rows.Remove(row);
						((DataTable)this.lowerGrid.DataSource).Columns.Remove(removeCol);
					}
					dv.AllowDelete = false;

					//Update column numbers
					i = 0;
					this.colsHash.Clear();
					((DataView)grid.DataSource).Table.Columns["Column"].ReadOnly = false;
					foreach(DataRow row in dt.Rows)
					{
						row["Column"] = ++i;//a hack to enable updating column number entry
						if (row["Selector"].ToString().Equals(string.Empty))
							this.colsHash.Add(i, row["Name"]);
						else
							this.colsHash.Add(i,row["Name"] + " (" + row["Selector"] + ")");
					}

					//Update column name headings
					this.lowerGrid.TableStyles.RemoveAt(0);
					i = 1;
					foreach (DataColumn column in ((DataTable)this.lowerGrid.DataSource).Columns)
					{
						// Renaming in column order expects RowData columns to follow the same
						// order as the definition rows.
						column.ColumnName = i.ToString();
						i++;
					}
					DataGridTableStyle tableStyle = new DataGridTableStyle();
					tableStyle.MappingName = "RowData";
					foreach (DataColumn column in ((DataTable)(this.lowerGrid.DataSource)).Columns)
						tableStyle.GridColumnStyles.Add(this.makeTextBoxStyle(column.ColumnName, this.colsHash[Convert.ToInt32( column.ColumnName)].ToString(), false, this.cellWidth));
					this.lowerGrid.TableStyles.Add(tableStyle);
					((DataView)grid.DataSource).Table.Columns["Column"].ReadOnly = true;
				}
				else
				{
				MessageBox.Show("Please select a column to remove by highlighting its column definition.  Click the gray record selector with the small black pointer on the left side of the upper grid to highlight and select the column definition.",
					"Select A Column Definition", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// Raises cellWidth to text width plus 5 only when the text is wider than the current
		/// value. For example, widths 60.3 then 62 give 65 and leave it at 65.
		/// </summary>
		private void storeCellWidth(string text)
		{
			// The Graphics object comes from the window and is disposed after measuring.
			Graphics g = this.getWindow().CreateGraphics();
			Font font = this.getWindow().Font;
			SizeF size = g.MeasureString(text, font);
			if (size.Width > this.cellWidth)
				this.cellWidth = (int)size.Width + 5;
			g.Dispose();
		}

		/// <summary>
		/// Reacts only to Name or Selector changes, so renumbering Column in removeAColumn does not
		/// reach here. The header is set to "Name" or "Name (Selector)" for the RowData column
		/// named by the row's number.
		/// </summary>
		private void updateColumnName(object sender, DataColumnChangeEventArgs e)
		{
			if (e.Column.ColumnName.Equals("Name") || e.Column.ColumnName.Equals("Selector"))
			{
				string key = e.Row["Column"].ToString();
				// A column without a style yet gets one on its first edit, with the default width.
				if (this.lowerGrid.TableStyles["RowData"].GridColumnStyles[key.ToString()] == null)
				{
					DataGridColumnStyle column;
					if (e.Row["Selector"].ToString().Equals(string.Empty))
						column = this.makeTextBoxStyle(key.ToString(), e.Row["Name"].ToString(), false);
					else
						column = this.makeTextBoxStyle(key.ToString(), e.Row["Name"] + " (" + e.Row["Selector"] + ")", false);

					this.lowerGrid.TableStyles["RowData"].GridColumnStyles.Add(column);
				}

				if (e.Row["Selector"].ToString().Equals(string.Empty))
					this.lowerGrid.TableStyles["RowData"].GridColumnStyles[key.ToString()].HeaderText = e.Row["Name"].ToString();
				else
					this.lowerGrid.TableStyles["RowData"].GridColumnStyles[key.ToString()].HeaderText = e.Row["Name"] + " (" + e.Row["Selector"] + ")";

				this.lowerGrid.Refresh();
				// DoEvents lets pending paint messages run, so the new header shows at once.
				Application.DoEvents();
			}
		}

		private void deletingRow(object sender, DataRowChangeEventArgs e)
		{
		}
	}
}
