using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Xml;
using System.Collections;
using System.Collections.Specialized;
using System.Security;

using BASS_FORM_LIBRARY;
using BASS_Interfaces;


namespace BASS_22_GUI_code
{
	/// <summary>
	/// Summary description for InitialConditions.
	/// </summary>
	public class InitialConditions : StaticGrid 
	{
		/// <summary>
		/// The editor form is created with the field, so the constructor can register this object
		/// as its callback before showing it.
		/// </summary>
		private _SuperEditorForm window = new GridForm();
		
		//use to add new columns
		private DataSet dsInitCond = new DataSet("InitConditions");
		
		//stores exposures and related information for the drop down combo boxes
		private StringDictionary exposures = new StringDictionary();

		
		//GUI tables
		private DataGrid rowDataGrid;
		private DataGrid grid;

		
		public InitialConditions() 
		{
			((GridForm)window).setObjectCallbackHandle(this);
			setWindow(window);
			window.Show();
			
			// The "Definition" table and its columns come from this schema; dataArrived fills that
			// table, so the schema must be read before any data arrives.
			dsInitCond.ReadXmlSchema(Application.StartupPath + @"\xml\initial_conditions.xsd");
			
			
		}
		
		
		public override void initializeEditor()
		{
			base.initializeEditor();
		}
		
		private void timer1_Tick(object o, EventArgs e)
		{
			((GridForm) getWindow()).timer1.Enabled = false;
		}

		protected override void dataArrived()
		{

			XmlDocument xdoc = getDataXML();
			setCommandComment(bassStaticCommon.getCommentStringFromNode(getDataXML().DocumentElement.FirstChild));
			
			//get the elements for the xmlnames and create the structures
			//for the XmlDocuments
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
			nsmgr.AddNamespace("bass", dataPath.XMLNAMESPACE);
			//get all of the conditionParam with the correspoding 
			//units and add them as columns to the table
			DataTable dtTestParam = dsInitCond.Tables["Definition"];
			//create the destination data table
			DataTable dtRowData = new DataTable("RowData");
			//save all of the conditionsParam to the first Data Table
			XmlNodeList nlParams = xdoc.SelectNodes("//bass:initialConditionsParam", nsmgr);
			
			
			// Each initialConditionsParam becomes one row in "Definition" and one column in
			// "RowData", both in document order, so definition row i names data column i.
			foreach(XmlNode xn in nlParams)
			{
				// A param without a name stops loading at once; rows already added to "Definition"
				// stay, and "RowData" is never added to the data set.
				if(xn.Attributes.GetNamedItem("name")==null)
				{
					bassMessage bass = new bassMessage();
					bass.setProcedureParameter("Column name not found in initial conditions data.");
					bass.setProcedure(bassMessage.procedure.errorReport);
					sendMessage(bass);
					return;
				}
				DataRow drCurRow  = dtTestParam.NewRow();
				drCurRow["Name"] = xn.Attributes.GetNamedItem("name").Value;
				dtRowData.Columns.Add(xn.Attributes.GetNamedItem("name").Value);
				//if the value exists
				if(xn.Attributes.GetNamedItem("units")!=null)
					drCurRow["Units"] = xn.Attributes.GetNamedItem("units").Value;
				else drCurRow["Units"]=string.Empty;
				if(xn.Attributes.GetNamedItem("bass:comment")!=null)
					drCurRow["Comment"] = xn.Attributes.GetNamedItem("bass:comment").Value;
				else drCurRow["Comment"]=string.Empty;
				//add this row to the dataset
				dtTestParam.Rows.Add(drCurRow);
			}
			//get a nodeList of the corresponding number lists
			nlParams = xdoc.SelectNodes("//bass:numberList", nsmgr);
			// The number lists form a matrix: each list is one column, and each position within a
			// list is one row of "RowData".
			if(nlParams.Count>0)
			{
				//set up the array of strings to add
				//the first dimension of the number list array is the size of the data table
				//get the size of the number list
				int dim1 = nlParams.Count;
				XmlNode xNode = nlParams[0];
				char[] delim = {' '};
				// The longest list sets the row count; a shorter list leaves its last rows empty.
				// Runs of spaces count as one separator.
				string[] temp_value_array = xNode.InnerText.Trim().Split(delim, StringSplitOptions.RemoveEmptyEntries);
				int dim2 = temp_value_array.Length;
				foreach (XmlNode list in nlParams)
					dim2 = Math.Max(dim2, list.InnerText.Trim().Split(delim, StringSplitOptions.RemoveEmptyEntries).Length);
				//create a 2D array
				Array nodeListArray = Array.CreateInstance(typeof(string), dim2, dim1);
				//fill the array
				for(int nlistNum = nodeListArray.GetLowerBound(1);
					nlistNum <= nodeListArray.GetUpperBound(1);
					nlistNum++)
				{
					xNode = nlParams[nlistNum];
					temp_value_array = xNode.InnerText.Trim().Split(delim, StringSplitOptions.RemoveEmptyEntries);
					for(int x = nodeListArray.GetLowerBound(0);
						x <= nodeListArray.GetUpperBound(0);
						x++)
						nodeListArray.SetValue(x < temp_value_array.Length ? temp_value_array[x] : string.Empty, x, nlistNum);
					
				}
				for(int currentRowNum = nodeListArray.GetLowerBound(0);
					currentRowNum <= nodeListArray.GetUpperBound(0);
					currentRowNum++)
				{
					DataRow row = dtRowData.NewRow();
					for(int currentColumn = nodeListArray.GetLowerBound(1);
						currentColumn <= nodeListArray.GetUpperBound(1);
						currentColumn++)
						row[currentColumn] = nodeListArray.GetValue(currentRowNum, currentColumn);
					dtRowData.Rows.Add(row);

				}

			
		
			}
			// "RowData" is added to the data set only after it is filled, and the new grid looks
			// it up by name there.
			dsInitCond.Tables.Add(dtRowData);
            
           
			//now that we've set up the initial conditions add the data from the xml file.
			DataView dv = new DataView(dsInitCond.Tables["Definition"]);
			// The definition grid cannot add or delete rows by itself; the Add and Remove Column
			// buttons turn these flags on briefly so the definition rows and the data columns
			// change together.
			dv.AllowDelete = false;
			dv.AllowNew = false;
			((GridForm) getWindow()).dataGrid1.DataSource = dv;
			 
			//calls the function that will deal with the aesthetics and location
			//of the gui controls
			makeGUIChanges();
			
			// these methods deal with the creation of the editing grids.
			configureDataGrids();
			
			//get the chemical names for the editor.
			getChemNames();
		}

		private void makeGUIChanges()
		{
			// The window grows by yShift. The buttons and upper grid move down, and the upper
			// grid's height is halved to make room for the second grid below it.
			int yShift = 15;
			((GridForm) getWindow()).dataGrid1.Anchor = AnchorStyles.Left|AnchorStyles.Right|AnchorStyles.Top;
			getWindow().Height += yShift;
			Point curLocation = ((GridForm) getWindow()).butOK.Location;
			curLocation.Y += yShift - 5;
			((GridForm) getWindow()).butOK.Location = curLocation;
			curLocation = ((GridForm) getWindow()).butCancel.Location;
			curLocation.Y += yShift - 5;
			((GridForm) getWindow()).butCancel.Location = curLocation;
			curLocation = ((GridForm) getWindow()).dataGrid1.Location;
			curLocation.Y += yShift;
			((GridForm) getWindow()).dataGrid1.Location = curLocation;
			((GridForm) getWindow()).dataGrid1.Height = ((GridForm) getWindow()).dataGrid1.Height/2 - 15;
			
			//create a new data grid to add
			DataGrid newGrid = new DataGrid();
			newGrid.Visible = true;
			newGrid.Anchor = AnchorStyles.Left|AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Right;
			
			newGrid.DataSource = dsInitCond.Tables["RowData"];

			curLocation = ((GridForm) getWindow()).dataGrid1.Location;
			// The new grid's default height is used here, before its size is set to match the
			// upper grid.
			curLocation.Y +=newGrid.Height +yShift+25;
			newGrid.Size = ((GridForm) getWindow()).dataGrid1.Size;
			
			Size newSize = newGrid.Size;
			newSize.Height +=30;
			newGrid.Size = newSize;
			

			

			newGrid.Location = curLocation;
			
			((GridForm) getWindow()).Controls.Add(newGrid );
			
			//create the button
			Button butAddColumn = new Button();
			butAddColumn.Text = "Add Column";
			butAddColumn.Width = 80;
			curLocation = ((GridForm) getWindow()).dataGrid1.Location;
			// Both buttons sit just above the upper grid, which has already been moved down by
			// yShift.
			curLocation.Y -= butAddColumn.Height + 5;
			butAddColumn.Location = curLocation;
			butAddColumn.Visible = true;
			((GridForm) getWindow()).Controls.Add(butAddColumn);
			butAddColumn.Click += new EventHandler(addAColumn);

			//create remove column button
			butAddColumn = new Button();
			butAddColumn.Text = "Remove Column";
			butAddColumn.Width = 100;
			curLocation = ((GridForm) getWindow()).dataGrid1.Location;
			curLocation.Y -= butAddColumn.Height + 5;
			curLocation.X += 105;
			butAddColumn.Location = curLocation;
			butAddColumn.Visible = true;
			((GridForm) getWindow()).Controls.Add(butAddColumn);
			butAddColumn.Click += new EventHandler(removeAColumn);

			rowDataGrid = newGrid;
			grid = ((GridForm) getWindow()).dataGrid1;
		}
		private void addAColumn(object sender, EventArgs e)
		{
			
			// The dialog's name choices come from exposures, which isChemical fills once the
			// chemical list arrives.
			AddColumn frmAddColumn = new AddColumn(exposures);
			frmAddColumn.label1.Text=string.Empty;
			frmAddColumn.ShowDialog();
			if(frmAddColumn.DialogResult.Equals(DialogResult.OK))
			{
				//multiple rows cannot be added simultaneously and saved
				try
				{
					((DataView) grid.DataSource).AllowNew = true;
// use a try loop because of the unique constraint
// (one chemical per column - no duplicates)
					DataRow drNew = ((DataView) grid.DataSource).Table.NewRow();
					drNew["Name"] = frmAddColumn.cboName.Text;
					drNew["Units"] = frmAddColumn.txtUnits.Text;
					drNew["Comment"] = frmAddColumn.txtComment.Text;
					try
					{
						((DataView) grid.DataSource).Table.Rows.Add(drNew);
					}
					catch(NoNullAllowedException nnaex1)
					{
						MessageBox.Show(nnaex1.Message, "Null Value Error");
						// If the definition row is rejected, the data column is not created, so
						// the two grids stay matched.
						return;
					}
					catch(ConstraintException ce)
					{
// When a constraint exception is thrown due to a chemical attempted to be added twice,
// then this message is shown.
// Two chemicals cannot be added with the same value.
						MessageBox.Show("A row already exists for this chemical.  Duplicate chemicals are not allowed.", "Duplicate chemical detected.");
						return;
					
					}
				}
				finally
				{
					((DataView) grid.DataSource).AllowNew = false;
				}
				
// data columns must be added manually
				DataColumn colNew = new DataColumn(frmAddColumn.cboName.Text);
				// Existing rows of "RowData" take 0 in the new column instead of null, so every
				// number list saved has a value for each row.
				colNew.DefaultValue = 0;
				
				((DataTable) rowDataGrid.DataSource).Columns.Add(colNew);
				
				// Any failure to add the column style is ignored, so the column is still kept in
				// the table.
				try
				{
					rowDataGrid.TableStyles["RowData"].GridColumnStyles.Add(makeTextBoxStyle(frmAddColumn.cboName.Text,
						frmAddColumn.cboName.Text, false));
					// The grid takes a style's columns when the style is added, so it is added
					// again with the new one.
					DataGridTableStyle dgtsRow = rowDataGrid.TableStyles["RowData"];
					rowDataGrid.TableStyles.Remove(dgtsRow);
					rowDataGrid.TableStyles.Add(dgtsRow);
				}
				catch(SystemException se)
				{
					//nothing goes here, but do not remove 
				}
			}
		}
		private void removeAColumn(object sender, EventArgs e)
		{
			
DialogResult dr = MessageBox.Show("Removing a column(s) removes the column and its data.  It cannot be undone.  Do you wish to proceed?", "Remove A Column", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
			if(dr.Equals(DialogResult.OK))
			{
//get the selected rows, get there index and remove them.
				int curRow = 0;
				DataTable dtTemp = ((DataView)((GridForm ) getWindow()).dataGrid1.DataSource).Table;
				ArrayList deleteList = new ArrayList();
				// Selection is checked by row position in the grid, which assumes the grid shows
				// the table rows in their stored order.
				foreach(DataRow dr1 in dtTemp.Rows)
				{
					if(((GridForm ) getWindow()).dataGrid1.IsSelected(curRow))
						deleteList.Add(dr1);
					curRow++;
				}
				if(deleteList.Count<=0)
					MessageBox.Show("Please select a column to remove by highlighting its " +
						"column definition.  Click the gray record selector with the small black pointer on the left side of the upper grid to highlight and select the column definition.", "Select A Column Definition",
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				else
				{
					DataView dvDataDef = (DataView)((GridForm ) getWindow()).dataGrid1.DataSource;
					dvDataDef.AllowDelete = true;
					foreach(DataRow dr1 in deleteList)
					{
						//remove all references to these rows
						string column = dr1["Name"].ToString();
						// The definition row and the data column with the same name are removed
						// together, so the name-based lookup in saveData still finds every column.
						dtTemp.Rows.Remove(dr1);
						((DataTable)rowDataGrid.DataSource).Columns.Remove(column);
					}
					dvDataDef.AllowDelete = false;
					
					// remove one table style and then add a new one
					rowDataGrid.TableStyles.RemoveAt(0);
					DataGridTableStyle dgtsRow = new DataGridTableStyle();
					dgtsRow.MappingName = "RowData";
					foreach(DataColumn dc in ((DataTable) rowDataGrid.DataSource).Columns)
						dgtsRow.GridColumnStyles.Add(makeTextBoxStyle(dc.ColumnName,dc.ColumnName, false));
					rowDataGrid.TableStyles.Add(dgtsRow);



				}

			}
		}
		private void configureDataGrids()
		{
			//create some table styles
			DataGrid[] dg = {((GridForm ) getWindow()).dataGrid1, rowDataGrid};

			applyDataColumnStyles(dg);


		}
		private void applyDataColumnStyles(DataGrid[] grids)
		{
			DataGridTableStyle tableStyle = new DataGridTableStyle();
			tableStyle.MappingName = "Definition";
			tableStyle.GridColumnStyles.Add(makeTextBoxStyle("Name", "Name", true));
			tableStyle.GridColumnStyles.Add(makeTextBoxStyle("Units", "Units", false));
			tableStyle.GridColumnStyles.Add(makeTextBoxStyle("Comment", "Comment", false));
			grids[0].TableStyles.Add(tableStyle);
			
			
		

			DataGridTableStyle tableStyle1 = new DataGridTableStyle();
			tableStyle1.MappingName = "RowData";
			foreach(DataColumn dc in ((DataTable) grids[1].DataSource).Columns)
			tableStyle1.GridColumnStyles.Add(makeTextBoxStyle(dc.ColumnName,
				dc.ColumnName.ToString(), false, 120));
			grids[1].TableStyles.Add(tableStyle1);
		}
		private DataGridColumnStyle makeTextBoxStyle(string colName, string headerText,
			bool readOnly)
		{
			DataGridColumnStyle text = new DataGridTextBoxColumn();
			text.MappingName = colName;
			text.HeaderText = headerText;
			text.NullText = string.Empty;
			text.ReadOnly = readOnly;
			return text;
		}
		private DataGridColumnStyle makeTextBoxStyle(string colName, string headerText, 
			bool readOnly, int width)
		{
			DataGridColumnStyle dgt = makeTextBoxStyle(colName, headerText, readOnly);
			dgt.Width = width;
			return dgt;
		}

		private void getChemNames()
		{
			// The filter is told to expect DOMdataRequestResult replies; handleMessage removes that entry
			// once a reply carries chemical names.
			getFilter().addProcedure(bassMessage.procedure.DOMdataRequestResult);
			bassMessage msg = new bassMessage();
			msg.setSourceDataPath(getDataXPath());
			msg.setProcedure(bassMessage.procedure.DOMdataRequest);
			msg.setProcedureParameter("//bass:chemical");
			sendMessage(msg);
		}

		public override void handleMessage(bassMessage msg)
		{
			// Other messages, and replies with no chemical, go to the base handler.
			if(msg.getProcedure() == bassMessage.procedure.DOMdataRequestResult &&
				isXPathMatch(msg.getSourceDataPath()) &&
				isChemical(msg.getMessageData()))
				getFilter().removeProcedure(bassMessage.procedure.DOMdataRequestResult);
			else
				base.handleMessage(msg);
		}
		public bool isChemical(XmlDocument xdoc)
		{
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
			nsmgr.AddNamespace("bass", dataPath.XMLNAMESPACE);
			XmlNodeList chemNames = xdoc.SelectNodes("//bass:chemical", nsmgr);
			// These fixed names are offered along with the chemicals; the indexer keeps a second
			// call here from adding them twice.
			exposures["age"] = "";
			exposures["wt"] = "";
			exposures["pop"] = "";
			if(chemNames.Count>0)
			{
				foreach(XmlNode xn in chemNames)
					if(!exposures.ContainsKey(xn.InnerText))
						exposures.Add(
							xn.InnerText, "");
				return true;
			}
			return false;
		}
		protected override void saveCommand()
		{
			base.saveCommand();
			bassMessage msg = getSaveMessage();
			sendMessage(msg);
			
		}
		protected override XmlDocument saveData()
		{
			// Edits are made to a clone; the source XML is left unchanged until the save message
			// is sent.
			XmlDocument xdoc = (XmlDocument) getDataXML().Clone();
			
			//add the command comment
			XmlNode originalParams = xdoc.DocumentElement.FirstChild;
			
			if(getCommandComment()!=string.Empty)
				setAttributeOfElement(originalParams, "comment", getCommandComment().Trim(),"", true);
			else
				originalParams = bassStaticCommon.removeCommentAttribute(originalParams);
			
			
			//get the data pull it from the two gridst and create
			//the xml
			
			//remove all of the children nodes from the original XML doc
			XmlNode parameterLocation = xdoc.DocumentElement.FirstChild;
			
			// Every child of the first element is removed and then rebuilt from the two grids.
			while(xdoc.DocumentElement.FirstChild.HasChildNodes)
				parameterLocation.RemoveChild(parameterLocation.FirstChild);
			
			//temporary variables
			//used for to hold values during creation of an initialConditionsParam
			string name;
			string units;
			string comment;
			
			
			// to access the exposure values we need to access the row data in rowdatagrid
			// which is the second one	
			DataTable bdt = (DataTable) rowDataGrid.DataSource;
			//foreach row in the definition table get all of the column
			//names from the associated DataTable
			foreach(DataRow rw in ((DataView) grid.DataSource).Table.Rows)
			{
				//create the param from the name
				name = Convert.ToString(rw["Name"]);
				units = Convert.ToString(rw["Units"]);
				comment = Convert.ToString(rw["Comment"]);
				
				//get the values out of the column
				//****please not that these could have been added
				//****together, but have not been
				ArrayList values = new ArrayList();
				// Values are read by column name, so each definition Name must match a "RowData"
				// column.
				foreach(DataRow dr in bdt.Rows)
					values.Add(dr[name].ToString());
				//create the param
				if(values.Count>0)
				{
					XmlNode createdParam = createInitialConditionsParam(name, units, comment, values);
					xdoc.DocumentElement.FirstChild.AppendChild(xdoc.ImportNode(createdParam, true));
				}
				
			}
			
			return xdoc;
		}
		private XmlNode createInitialConditionsParam(string Name, string Units, string Comments ,ArrayList Numbers)
		{
			//add a check so that the comment attribute is only exported to 
			//the xml filter when it actually exists
			XmlDocument xdoc = new XmlDocument();
			
			// The wrapper declares both the default and the bass prefix so that the bass:comment
			// attribute in the fragment can be parsed.
			xdoc.LoadXml(@"<fragment xmlns=""" + dataPath.XMLNAMESPACE +
							@""" xmlns:bass=""" + dataPath.XMLNAMESPACE +
							@"""  />");
			XmlNode xmlFragParam = xdoc.DocumentElement;
			string xmlText = string.Empty;
			if(Comments.Equals(string.Empty))
			{
				// Escaping keeps quotes, ampersands and angle brackets in user text from breaking
				// the XML. The comment attribute is left out when the comment is empty.
				xmlText = "<initialConditionsParam name=\"" +
					SecurityElement.Escape(Name) + "\" units=\"" +
					SecurityElement.Escape(Units) + "\"><numberList>"; 
				foreach(object o in Numbers)
					xmlText = xmlText + SecurityElement.Escape(Convert.ToString(o)) + " ";
				//remove the last space
				xmlText = xmlText.TrimEnd();
				xmlText += "</numberList></initialConditionsParam>";
			}else
			{
				xmlText = "<initialConditionsParam name=\"" +
					SecurityElement.Escape(Name) + "\" units=\"" +
					SecurityElement.Escape(Units) + "\" bass:comment=\"" +
					SecurityElement.Escape(Comments) + "\"><numberList>"; 
				foreach(object o in Numbers)
					xmlText = xmlText + SecurityElement.Escape(Convert.ToString(o)) + " ";
				//remove the last space
				xmlText = xmlText.TrimEnd();
				xmlText += "</numberList></initialConditionsParam>";
			}
			xmlFragParam.InnerXml = xmlText;
			return xmlFragParam.FirstChild;
		}
	}
}
