/*
 * Edits diet parameters: a table of per-class, per-month-range prey values that is read from and
 * written back to "dietParam" XML. Two related tables hold the data. classRangeData has one row
 * per size class, and timeRangeData has one value per class, month range and prey item. dvTable is
 * the grid view of one class: rows are prey items and columns are month ranges. initializeEditor
 * must build the table schema before dataArrived fills it. dataArrived then binds the editor and
 * hooks cell changes to updateDietTable, which copies grid edits back into timeRangeData.
 * changeDietTable rebuilds dvTable whenever the class or refresh changes, and saveData turns
 * timeRangeData back into XML.
 */
namespace BASS_22_GUI_code
{
	using System;
	using BASS_Interfaces;
	using System.Collections;
	using System.Data;
	using System.Windows.Forms;
	using BASS_FORM_LIBRARY;
	using System.Xml;
	
	public class EcoParam : VariantCommand, iEcoParamHelper

	{
		/// <summary>
		/// Values 1 to 12 let getMonthNumValue turn month names into numbers. Enum.Parse is called
		/// without ignoreCase, so month names in the data must be lowercase exactly as written
		/// here.
		/// </summary>
		private enum months
		{
			january = 1,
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
		};

		#region ATTRIBUTES
		/// <summary>
		/// Key "MinDashMax" is the class minimum and maximum joined by a dash, e.g. "2-5";
		/// removeAWLclass and saveData replace this reference with the editor's table.
		/// </summary>
		private bassDataTable classRangeData = new bassDataTable();
		/// <summary>
		/// Holds one string Value per (class key, month range, prey item); "-1" marks a value that
		/// is not set and is left out when saving.
		/// </summary>
		private bassDataTable timeRangeData = new bassDataTable();
		/// <summary>
		/// awl and units are taken from each dietParam in turn in dataArrived, so the last one read
		/// wins.
		/// </summary>
		private string awl = "";
		private string units = "";
		private bool boolAddToAllClasses = false;
		private Type monthnames = typeof(months);
		/// <summary>
		/// The grid's backing table: column 0 is "Prey Item" and each further column is a month
		/// range such as "may-august" for the selected class.
		/// </summary>
		private DataTable dvTable = new DataTable("dvTable");
		public ArrayList preyFishes = new ArrayList();

		/// <summary>
		/// Stays null until loadRowData runs; getRowValues sends a fish-name request only while it
		/// is null.
		/// </summary>
		private ArrayList fish; //list of fishes

		/// <summary>
		/// These seed the first rows of dvTable in this order; isNonFishSelected relies on their
		/// row positions.
		/// </summary>
		private string[] nonfishItems = {"benthos","insects","periphyton","phytoplankton","zooplankton"};
		/// <summary>
		/// Filled by preyItemListSelectionChange and read by addNewPreyFish.
		/// </summary>
		private string[] selectedPreyArray;
		#endregion
		/// <summary>
		/// Registers this object as the editor's callback before showing the window; the cast works
		/// because makeForm builds an EcoParamEditor.
		/// </summary>
		public EcoParam(string commandname)
			: base(commandname)
		{
			((EcoParamEditor)getWindow()).setObjectCallbackHandle(this);	
			getWindow().Show();
		}

		protected override _SuperEditorForm makeForm()
		{
			return new EcoParamEditor();
		}

		public override void initializeEditor()
		{
			base.initializeEditor();

			// Class rows are keyed by the "min-max" string alone, so adding a class with the same
			// bounds twice raises ConstraintException.
			classRangeData.Columns.Add("MinDashMax", System.Type.GetType("System.String"));
			classRangeData.Columns.Add("Min", System.Type.GetType("System.Int32"));
			classRangeData.Columns.Add("Max", System.Type.GetType("System.Int32"));		
			DataColumn[] classPrimary = new DataColumn[1];
			classPrimary[0] = classRangeData.Columns["MinDashMax"];
			classRangeData.PrimaryKey = classPrimary;

			timeRangeData.Columns.Add("fkMinDashMax", System.Type.GetType("System.String"));
			timeRangeData.Columns.Add("BegMonth",typeof(System.Int32));
			timeRangeData.Columns.Add("EndMonth",typeof(System.Int32));
			timeRangeData.Columns.Add("MonthRange",System.Type.GetType("System.String"));
			timeRangeData.Columns.Add("PreyItem", System.Type.GetType("System.String"));
			timeRangeData.Columns.Add("Value", System.Type.GetType("System.String"));
			// The composite key order (class, month range, prey) is the order updateDietTable uses
			// when it calls Rows.Contains.
			DataColumn[] timePrimary = new DataColumn[3];
			timePrimary[0] = timeRangeData.Columns["fkMinDashMax"];
			timePrimary[1] = timeRangeData.Columns["MonthRange"];
			timePrimary[2] = timeRangeData.Columns["PreyItem"];			
			timeRangeData.PrimaryKey = timePrimary;

			// Value is a string column, so this default is stored as "-1", the text that saveData
			// skips.
			timeRangeData.Columns["Value"].DefaultValue = -1;
			DataColumn[] parentCols = new DataColumn[1];
			parentCols[0] = classRangeData.Columns["MinDashMax"];
			DataColumn[] childCols = new DataColumn[1];
			childCols[0] = timeRangeData.Columns["fkMinDashMax"];
			// With cascade rules, deleting or re-keying a class row deletes or re-keys its time
			// rows in the same way.
			ForeignKeyConstraint fk = new ForeignKeyConstraint("classToTime",parentCols,childCols);
			fk.DeleteRule = Rule.Cascade;
			fk.UpdateRule = Rule.Cascade;
			fk.AcceptRejectRule = AcceptRejectRule.Cascade;
			timeRangeData.Constraints.Add(fk);
						
			dvTable.Columns.Add("Prey Item");
			ArrayList preyitems = new ArrayList();
			preyitems.AddRange(nonfishItems);
			// Fish names are fetched once here for the add-prey dialog; the grid is seeded with
			// only the non-fish items.
			preyFishes.AddRange(getRowValues("Fish"));			
			foreach (string item in preyitems)
			{
				DataRow dr = dvTable.NewRow();
				dr["Prey Item"] = item;
				dvTable.Rows.Add(dr);
			}

			// While performAssociation is true, handleMessage passes DOMdataRequestResult messages
			// to the base class instead of loading them as fish names.
			getFilter().addProcedure(bassMessage.procedure.DOMdataRequestResult);
			bassMessage bm = new bassMessage();
			bm.setSourceDataPath(getDataXPath());
			bm.setProcedure(bassMessage.procedure.commandAssociationRequest);
			performAssociation = true;
			sendMessage(bm);

			((EcoParamEditor)getWindow()).getClassListBox().SelectedValueChanged += new System.EventHandler(this.changeDietTable);
			((EcoParamEditor)getWindow()).getRefreshButton().Click += new System.EventHandler(this.changeDietTable);
			((EcoParamEditor)getWindow()).getRemoveAWLbutton().Click += new System.EventHandler(removeAWLclass);
			((EcoParamEditor)getWindow()).getAddPreyFishButton().Click += new System.EventHandler(this.popAddPreyFishDialog);
			((EcoParamEditor)getWindow()).getRemovePreyButton().Click += new System.EventHandler(this.popRemovePreyFishDialog);
					}

		/// <summary>
		/// Removes the selected class and all its diet values once the user confirms, then
		/// refreshes the grid through the refresh button's Click handler (changeDietTable).
		/// </summary>
		private void removeAWLclass(object sender, System.EventArgs e)
		{
			if(((EcoParamEditor)getWindow()).getClassListBox().Items.Count == 0) return;
			DialogResult response = MessageBox.Show("Removing an age, weight, or length class will remove all its data irretrivably.  Do you wish to continue?", "Remove class?", MessageBoxButtons.YesNo);
			if(response == DialogResult.No) return;

			string minAWL = (string)((EcoParamEditor)getWindow()).getClassListBox().SelectedValue;
			if(minAWL == null) return;
			
			// Uses the editor's current class table so that classes added in the editor are
			// searched too.
			classRangeData = (bassDataTable)((EcoParamEditor)getWindow()).getClassRangeTable();
			
			DataRow[] drs = classRangeData.Select("MinDashMax = '" + minAWL + "'");
			foreach (DataRow dr in drs)classRangeData.Rows.Remove(dr);

			// Time rows are also removed explicitly; when the cascade has already removed them,
			// Select returns none.
			drs = timeRangeData.Select("fkMinDashMax = '" + minAWL + "'");
			foreach (DataRow dr in drs) timeRangeData.Rows.Remove(dr);

			classRangeData.AcceptChanges();
			timeRangeData.AcceptChanges();
			((EcoParamEditor)getWindow()).setClassListData(classRangeData,"ASC");

			((EcoParamEditor)getWindow()).getRefreshButton().PerformClick();
		}
		
		/// <summary>
		/// Runs on every grid cell change and writes each grid cell into timeRangeData. Column
		/// "january-june" with row "benthos" for class "2-5" becomes key ("2-5", "january-june",
		/// "benthos") with BegMonth 1 and EndMonth 6. monthHash maps each column index to its
		/// month-range name for the editor.
		/// </summary>
		private void updateDietTable(object sender, System.EventArgs e)
		{
			// Get the active classname.
			string classname = (string)((EcoParamEditor)getWindow()).getClassListBox().SelectedValue;

			Hashtable monthHash = new Hashtable();

			// Loop through the months (columns).
			for(int i=1; i < dvTable.Columns.Count; i++)
			{
				DataColumn dc = dvTable.Columns[i];
				string columnName = dc.ColumnName;
				monthHash.Add(i,columnName);
				
				// Loop through the prey type (rows).
				foreach (System.Data.DataRow dataRow in dvTable.Rows)
				{
					Object[] keyVals = new Object[3];
					char[] delim  = {'-'};
					// Column names are "start-end" month names, so [0] is the start month and [1]
					// is the end month.
					string[] columnmonths = columnName.Split(delim);
					string preyitem = (string)dataRow["Prey Item"];
					keyVals[0] = classname;
					keyVals[1] = columnName;
					keyVals[2] = preyitem;
										
					// An existing key has its Value overwritten; otherwise a new row is added.
					if(timeRangeData.Rows.Contains(keyVals))
					{
						//if contains, update
						foreach(DataRow dr in timeRangeData.Select("fkMinDashMax = '" + classname + "' AND PreyItem = '" + preyitem.Replace("'","''") + "' AND MonthRange = '" + columnName + "'", "BegMonth ASC"))
						{
							dr["fkMinDashMax"] = classname;
							dr["BegMonth"] = getMonthNumValue(columnmonths[0]);
							dr["EndMonth"] = getMonthNumValue(columnmonths[1]);
							dr["PreyItem"] = preyitem;
							dr["MonthRange"] = columnName;
							dr["Value"] = dataRow[columnName];
						}
						timeRangeData.AcceptChanges();
					}
					else
					{
						//if dne, create
						DataRow dataRowLocal = timeRangeData.NewRow();
						dataRowLocal["fkMinDashMax"] = classname;
						dataRowLocal["BegMonth"] = getMonthNumValue(columnmonths[0]);
						dataRowLocal["EndMonth"] = getMonthNumValue(columnmonths[1]);
						dataRowLocal["PreyItem"] = preyitem;
						dataRowLocal["MonthRange"] = columnName;
						dataRowLocal["Value"] = dataRow[columnName];
						timeRangeData.Rows.Add(dataRowLocal);
					}
				}
				
			}
			
			((EcoParamEditor)getWindow()).setMonthHash(monthHash);
		}



		/// <summary>
		/// For "march", Enum.Parse gives months.march and format "d" gives "3", which converts to
		/// 3; a name that is not in the enum throws ArgumentException.
		/// </summary>
		private int getMonthNumValue(string val)
		{
			return Convert.ToInt32(Enum.Format(monthnames,Enum.Parse(monthnames,val),"d"));
		}

		/// <summary>
		/// Rebuilds dvTable for the selected class and rebinds the grid. The work is done on a
		/// copy, so the bound table is only replaced at the end.
		/// </summary>
		protected void changeDietTable(object o, System.EventArgs e)
		{
			DataTable tempTable = dvTable.Copy();
			
			// With no classes, only the "Prey Item" column is kept, so the grid shows prey names
			// alone.
			if(((EcoParamEditor)getWindow()).getClassListBox().Items.Count == 0)
			{
				//empty.  Remove all extra candidates
				ArrayList al = new ArrayList();
				foreach(DataColumn dc in tempTable.Columns)
				{
					if(dc.ColumnName != "Prey Item") al.Add(dc);
				}
				foreach(DataColumn dc in al)
				{
					tempTable.Columns.Remove(dc);
				}
			}
			else
			{
				//check not just new class , prevents exceptions.
				if(((EcoParamEditor)getWindow()).getClassListBox().SelectedIndex == -1) return;
				// While the list box binding is being set up, SelectedValue can still be a
				// DataRowView instead of a key string; building the grid then is skipped.
				if(((EcoParamEditor)getWindow()).getClassListBox().SelectedValue.ToString().Equals("System.Data.DataRowView")) return;
			
				string classname = (string)((EcoParamEditor)getWindow()).getClassListBox().SelectedValue;

				//reset everything
				while(tempTable.Columns.Count > 1)
				{
					if(tempTable.Columns[tempTable.Columns.Count-1].ColumnName != "Prey Item")
						tempTable.Columns.RemoveAt(tempTable.Columns.Count-1);
				}

				//add current months
				DataRow[] dr = timeRangeData.Select("fkMinDashMax = '" + classname + "'", "BegMonth ASC");
				foreach(DataRow r in dr)
				{
					if(!tempTable.Columns.Contains((string)r["MonthRange"]))
					{
						tempTable.Columns.Add((string)r["MonthRange"]);
						// Existing rows get DBNull when the column is added, because the default
						// is set afterwards; the loop at the end turns those into -1.
						tempTable.Columns[((string)r["MonthRange"])].DefaultValue = -1;
					}
				}
				//fill in classes with the current data.
				foreach(DataRow r in dr)
				{
					// Copies each stored value into the grid row whose prey name matches, in the
					// column for its month range.
					foreach(DataRow rTo in tempTable.Rows)
					{
						if(rTo["Prey Item"].Equals(r["PreyItem"]))
						{
							string colname = (string)r["MonthRange"];
							if(r["Value"] != System.DBNull.Value)
							{
								string val = ((string)r["Value"]);
								rTo[colname] = val;
							}
						}
					}
				}
				tempTable.AcceptChanges();			
			}
			
			// Any cell still DBNull, such as a prey item with no stored value for a range, is
			// shown as -1.
			dvTable = tempTable.Copy();
			DataView dv = new DataView(dvTable);
			foreach(DataRow r in dvTable.Rows)
				for(int i = 1;i < dvTable.Columns.Count;i++)
					if(r[dvTable.Columns[i].ColumnName] == System.DBNull.Value)
						r[dvTable.Columns[i].ColumnName] = -1;
			
			dv.Table.Select();
			// The grid can only edit values: rows cannot be added or deleted and prey names are
			// read-only.
			dv.AllowNew = false;
			dv.AllowDelete = false ;
			dv.Table.Columns["Prey Item"].ReadOnly = true;
			((EcoParamEditor)getWindow()).setDietGridBinding(dv);
			((EcoParamEditor)getWindow()).setDietGridStyle(dvTable);
			
		}



		/// <summary>
		///  the fish table
		/// </summary>
		/// <param name="columnName">columnName: Fish</param>
		protected override ArrayList getRowValues(string columnName)
		{
			if(columnName.Equals("Fish"))
				if(fish == null)
				{
					// Request FISH prey list
					getFilter().addProcedure(bassMessage.procedure.DOMdataRequestResult);
					bassMessage bm = new bassMessage();
					bm.setSourceDataPath(getDataXPath());
					bm.setProcedure (bassMessage.procedure.DOMdataRequest);
					bm.setProcedureParameter("//bass:common_name");
					sendMessage(bm);
				   
					if(fish != null)
					{
						return fish;
					}
					else
					{
						Console.WriteLine("Lethality failed to get fish names");
						return base.getRowValues(columnName);
					}
				}
				else
					return fish;

			return base.getRowValues(columnName);
            
		}       
		
		
		//Loads the list of fishes
		protected virtual void loadRowData(XmlDocument xml)
		{
			if(xml == null)return;
			fish  = new ArrayList ();
			
			XmlNodeList nl = xml.DocumentElement.ChildNodes;
			
			foreach(XmlNode node in nl)
			{
				string currFish = getChildsValue(node);
				if(!fish.Contains(currFish))fish.Add(currFish);				
			}
			

		}
				
		/// <summary>
		/// Only a DOMdataRequestResult for this command's data path, sent while no association is
		/// pending, is taken as the fish-name reply; any other message goes to the base handler.
		/// </summary>
		public override void handleMessage(bassMessage msg)
		{
			// Is this the data we are listening to?
			if(msg.getProcedure() == bassMessage.procedure.DOMdataRequestResult &&
				isXPathMatch(msg.getSourceDataPath()) && !performAssociation)
			{
				// After the first non-null reply, DOMdataRequestResult is removed from the filter, so
				// later documents no longer replace the fish list.
				if(msg.getMessageData() != null)
				{
					loadRowData(msg.getMessageData());
					getFilter().removeProcedure(bassMessage.procedure.DOMdataRequestResult);
			    }
			}
			else
				base.handleMessage(msg);

		}
		

		/// <summary>
		/// Parses each dietParam node. Its first child is the selection class, with awl and units
		/// attributes and min and max children. The next sibling is either selectionTime or the
		/// first dietPrey, and the rest are dietPrey nodes.
		/// </summary>
		protected override void dataArrived()
		{
			base.dataArrived();

			XmlNodeList classRanges = getDataXML().SelectNodes("//bass:dietParam", BASS_Interfaces.dataPath.getNamespaceManager());

			foreach(XmlNode node in classRanges)
			{
				awl = node.FirstChild.Attributes.GetNamedItem("awl", getDataXML().NamespaceURI).Value;
				units = node.FirstChild.Attributes.GetNamedItem("units", getDataXML().NamespaceURI).Value;

				XmlNode child = node.FirstChild;
				// The loop body runs at most once, for the selection class node.
				for(;child != null; child = null)	//only gets the first entry
				{
					DataRow dr = classRangeData.NewRow();					
					string mintemp = child.FirstChild.InnerText;
					string maxtemp = child.FirstChild.NextSibling.InnerText;
					// An empty maximum takes the minimum's value, so a class with min "3" gets key
					// "3-3".
					if(maxtemp.Equals(String.Empty) || maxtemp.Equals(null))maxtemp = mintemp;					
					dr["Max"] = maxtemp;
					dr["Min"] = mintemp;					
					dr["MinDashMax"] = mintemp + "-" + maxtemp;
					// The same class appears in one dietParam per time range; repeats raise
					// ConstraintException and are ignored, so the class is listed once.
					try
					{
						classRangeData.Rows.Add(dr);
					}
					catch(System.Data.ConstraintException)
					{
					}
					XmlNode nextsib = child.NextSibling;


					
					string begMonth;
					string endMonth;
					// If selectionTime has no second child, the NullReferenceException is caught
					// and "december" is used as the end month.
					if(nextsib.LocalName.Equals("selectionTime"))
					{
						begMonth = nextsib.FirstChild.InnerText;
						try
						{
							endMonth = nextsib.FirstChild.NextSibling.InnerText;
						}
						catch(NullReferenceException)
						{
							endMonth = "december";
						}
					}
					else
					{
						// Without selectionTime, the prey values cover the whole year,
						// "january-december".
						begMonth = "january";
						endMonth = "december";
					}
					
					XmlNode preyNode;
					if(nextsib.LocalName.Equals("dietPrey")) preyNode = nextsib;
					else preyNode = nextsib.NextSibling;
					for(;preyNode != null;preyNode = preyNode.NextSibling)
					{
						//have both time and prey parameters
						try
						{
							dr = timeRangeData.NewRow();
							dr["fkMinDashMax"] = mintemp + "-" + maxtemp;
							dr["BegMonth"] = getMonthNumValue(begMonth);
							dr["EndMonth"] = getMonthNumValue(endMonth);
							dr["MonthRange"] = begMonth + "-" + endMonth;
							string preyitem = preyNode.Attributes.GetNamedItem("preyType").InnerText.Trim();
							// A prey type not yet in the grid, such as a fish species, is added as
							// a grid row.
							if(dvTable.Select("[Prey Item] = '" + preyitem.Replace("'","''") + "'").Length <= 0)
							{
								//dataview doesn't have, update dataview.
								DataRow preyrow = dvTable.NewRow();
								preyrow["Prey Item"] = preyitem;
								dvTable.Rows.Add(preyrow);
							}
							dr["PreyItem"] = preyitem;
							string val = preyNode.InnerText.Trim();
							dr["Value"] = val;
							// A repeated (class, range, prey) key raises ConstraintException, so
							// only the first value read is kept.
							timeRangeData.Rows.Add(dr);
						}
						catch(System.Data.ConstraintException)
						{
						}
					}
				}
			}
			((EcoParamEditor)getWindow()).setClassListData(classRangeData,"ASC");
			((EcoParamEditor)getWindow()).setDietTable(timeRangeData);
			string[] cu = ((EcoParamEditor)getWindow()).getClassAndUnits();
			((EcoParamEditor)getWindow()).setClassAndUnits(awl,units);
			((EcoParamEditor)getWindow()).getDietDataGrid().CurrentCellChanged += new System.EventHandler(updateDietTable);
		}

		protected override void saveCommand()
		{
			// Save values
			base.saveCommand();
			
		}

		/// <summary>
		/// Drops time rows with an empty prey name, then replaces DBNull with -1 in Value and with
		/// an empty string in other columns before saving.
		/// </summary>
		private void cleanUpNullValues()
		{
			//remove rows with nothing in them.
			ArrayList al = new ArrayList();
			foreach(DataRow dr in timeRangeData.Select("PreyItem = ''"))
				al.Add(dr);
			foreach(DataRow dr in al)
				timeRangeData.Rows.Remove(dr);
			timeRangeData.AcceptChanges();
			
			//replace the null values with something.
			foreach(DataRow dr in timeRangeData.Rows)
				foreach(DataColumn dc in timeRangeData.Columns)
					if(dc.ColumnName == "Value" && dr[dc.ColumnName].Equals(System.DBNull.Value)) dr[dc.ColumnName] = -1;
					else if(dr[dc.ColumnName].Equals(System.DBNull.Value)) dr[dc.ColumnName] = string.Empty;
			timeRangeData.AcceptChanges();
		}
		
		/// <summary>
		/// Writes one dietParam per (class, month range) pair. For example, class "2-5", range
		/// "may-august" and benthos "0.4" give a selectionClass with min 2 and max 5, a
		/// selectionTime with may and august, and a dietPrey with preyType benthos and value 0.4.
		/// Each dietParam is appended under the first child of the base document's root.
		/// </summary>
		protected override XmlDocument saveData()
		{
			XmlDocument dataXML = base.saveData();
			
			// Remove the comment attribute when there is no comment
			if(getCommandComment().Equals(String.Empty))bassStaticCommon.removeCommentAttribute(dataXML.DocumentElement.FirstChild);

			classRangeData = (bassDataTable)((EcoParamEditor)getWindow()).getClassRangeTable();
			
			cleanUpNullValues();

			// The default namespace and the bass prefix share one URI, so unprefixed elements such
			// as dietParam are in the same namespace, and "//bass:dietParam" finds them.
			string dietParamXMLholder = "<fragment xmlns=\"" + dataPath.XMLNAMESPACE + "\" xmlns:bass=\"" + dataPath.XMLNAMESPACE + "\">";
			string dietParamXML = "";
			string[] classandunits = ((EcoParamEditor)getWindow()).getClassAndUnits();
			
			//get only one of each class
			ArrayList uniqueClassAgeArray = new ArrayList();
			// The distinct class keys, in table order.
			foreach(DataRow dr in classRangeData.Select("MinDashMax <> ''"))
				if(!uniqueClassAgeArray.Contains(dr["MinDashMax"]))uniqueClassAgeArray.Add(dr["MinDashMax"]);

			
			foreach (string classage in uniqueClassAgeArray)
			{
				ArrayList uniqueTimesArray = new ArrayList();
				// The distinct month ranges of this class, in order of start month.
				foreach(DataRow dr in timeRangeData.Select("fkMinDashMax = '" + classage + "'", "BegMonth ASC"))
				   {
						if(uniqueTimesArray.Contains(dr["MonthRange"]))
						{
							continue;								
						}
						uniqueTimesArray.Add(dr["MonthRange"]);					   
				   }
				
				
				foreach(string rangeTimePeriod in uniqueTimesArray)
				{
					dietParamXML = "<dietParam>";
					string[] rangeData = classage.Split('-');
					string[] monthData = rangeTimePeriod.Split('-');
					dietParamXML = dietParamXML + 
						"<bass:selectionClass awl=\"" + classandunits[0] + "\" units=\"" + classandunits[1] + "\">" + 
						"<bass:selectionClassMin>" + rangeData[0] + 
						"</bass:selectionClassMin><bass:selectionClassMax>" + rangeData[1] + 
						"</bass:selectionClassMax>" + "</bass:selectionClass>" +
						"<selectionTime>" + 
						"<bass:startMonth>" + monthData[0] + 
						"</bass:startMonth>" +
						"<endMonth>" + monthData[1] +
						"</endMonth>" +
						"</selectionTime>";
					
					foreach(DataRow dr in timeRangeData.Select("MonthRange = '" + rangeTimePeriod + "' AND fkMinDashMax = '" + classage + "'"))
					{
						string val = System.Convert.ToString(dr["Value"]);
						val = val.TrimEnd();						
						// Empty, null and "-1" values are left out; a range whose values are all
						// left out still gets a dietParam with class and time only.
						if(!dr["Value"].Equals(String.Empty) & !dr["Value"].Equals(System.DBNull.Value) & !dr["Value"].Equals("-1"))
						{
							// Prey names and values are escaped, so '"', '<' or '&' keep LoadXml below
							// from throwing.
							dietParamXML = dietParamXML + "<bass:dietPrey preyType=\"" + System.Security.SecurityElement.Escape((string)dr["PreyItem"]) + "\">" + System.Security.SecurityElement.Escape((string)dr["Value"]) + "</bass:dietPrey>";
						}
					}
					dietParamXML = dietParamXML + "</dietParam>";
					dietParamXMLholder = dietParamXMLholder + dietParamXML;

				}
				
			}
			
			dietParamXML = dietParamXMLholder + "</fragment>";
			XmlDocument dietDoc = new XmlDocument();
			dietDoc.LoadXml(dietParamXML);
			XmlNodeList xnl = dietDoc.SelectNodes("//bass:dietParam",dataPath.getNamespaceManager());
			foreach(XmlNode xn in xnl)
			{
				XmlNode newNode = dataXML.ImportNode(xn,true);
				dataXML.DocumentElement.FirstChild.AppendChild(newNode);
			}
			
			System.Console.Out.Write(dataXML.InnerXml);
			return dataXML;
		}

		/// <summary>
		/// Maps 3 to "march"; a number outside 1 to 12 gives null.
		/// </summary>
		private string getMonthName(int val)
		{
			return Enum.GetName(monthnames,val);
		}

		/// <summary>
		/// Returns null until the fish names have been loaded.
		/// </summary>
		public ArrayList getPreyFishes()
		{
			return fish;
		}
		public void addNewPreyFish(string[] fishname, bool classOnly) {
		}
		/// <summary>
		/// Adds grid rows for newly selected prey. Then, for each class and each of its month
		/// ranges, adds a (class, range, prey) row with value "-1" if none exists. For a class with
		/// "january-june" and "july-december", one new prey yields two rows. The same range is
		/// visited once per existing prey row, so the Select check keeps this from adding
		/// duplicates.
		/// </summary>
		public void addNewPreyFish()
		{
			// selectedPreyArray is filled when the dialog's selection changes; the dialog enables OK
			// only after that.
			foreach (string item in selectedPreyArray)
				if(dvTable.Select("[Prey Item] = '" + item.Replace("'","''") + "'").Length <= 0)
				{
					//dataview doesn't have, update dataview.
					DataRow dr = dvTable.NewRow();
					dr["Prey Item"] = item;
					dvTable.Rows.Add(dr);
				}

			DataRow [] classdr = classRangeData.Select();
			string[] clrng = new string[classdr.Length];
			for(int c=0;c<classdr.Length;c++)
			{
				DataRow rcl = classdr[c];
				clrng[c] = rcl["MinDashMax"].ToString().Trim();
			}
			

			for(int i=0;i<clrng.Length;i++)
			{
				DataRow[] curdr = timeRangeData.Select("fkMinDashMax='"+clrng[i]+"'");
				for(int j=0;j<selectedPreyArray.Length;j++)
				{
					foreach(DataRow currentdr in curdr)
					{
						if(timeRangeData.Select("PreyItem = '" + selectedPreyArray[j].Replace("'","''") + "' AND MonthRange = '" + currentdr["MonthRange"] + "' AND fkMinDashMax = '" + clrng[i] + "'").Length <= 0)
						{
							DataRow newDr = timeRangeData.NewRow();
							newDr["fkMinDashMax"] = clrng[i];
							newDr["BegMonth"] = currentdr["BegMonth"];
							newDr["EndMonth"] = currentdr["EndMonth"];
							newDr["MonthRange"] = currentdr["MonthRange"];
							newDr["PreyItem"] = selectedPreyArray[j];
							newDr["Value"] = "-1";
							timeRangeData.Rows.Add(newDr);
							timeRangeData.AcceptChanges();
						}
					}
				}
			}

			((EcoParamEditor)getWindow()).getRefreshButton().PerformClick();
		}
		public void removePreyFish(string[] fishname, bool classOnly) {
		}

		/// <summary>
		/// The selection handler is attached before ShowDialog so that selectedPreyArray tracks the
		/// user's picks; prey are added only on OK.
		/// </summary>
		public void popAddPreyFishDialog(object sender, System.EventArgs e)
		{
			AddPreyFishDialog preyFishForm = new AddPreyFishDialog(preyFishes);
			preyFishForm.getPreyFishesListBox().SelectedIndexChanged += new System.EventHandler(this.preyItemListSelectionChange);
			preyFishForm.ShowDialog();
			if(preyFishForm.DialogResult.Equals(DialogResult.OK)) addNewPreyFish();
	   	}
		/// <summary>
		/// Non-fish rows cannot be deleted. Otherwise each selected prey is removed from the grid
		/// table and from timeRangeData for every class, and then the grid is rebuilt.
		/// </summary>
		public void popRemovePreyFishDialog(object sender, System.EventArgs e)
		{
			if (isNonFishSelected(((EcoParamEditor)getWindow()).getDietDataGrid()))
				MessageBox.Show("Deleting nonfish prey items are not allowed.  Change their values to -1 to keep them from appearing in the bass files."); 
			else
			{
				DialogResult response = MessageBox.Show("Deleting this species from the diet will remove it from all classes.  Do you wish to continue?\r\n(Changing its values to -1 will remove it from this class only.)", "Remove species?", MessageBoxButtons.YesNo,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button2);
				if(response.Equals(System.Windows.Forms.DialogResult.Yes))
				{
					foreach (string item in this.GetSelectedRows(((EcoParamEditor)getWindow()).getDietDataGrid()))
					{
						DataRow[] foundRows = dvTable.Select("[Prey Item] = '" + item.Replace("'","''") + "'");
						foreach (DataRow dr in foundRows)
						{
							dvTable.Rows.Remove(dr);
							dvTable.AcceptChanges();
						}
						DataRow[] foundRows2 = timeRangeData.Select("PreyItem = '" + item.Replace("'","''") + "'");
						foreach (DataRow dr in foundRows2)
						{
							timeRangeData.Rows.Remove(dr);
							timeRangeData.AcceptChanges();
						}
					}
				}
				((EcoParamEditor)getWindow()).getRefreshButton().PerformClick();
			}
		}

		/// <summary>
		/// Treats grid rows 0 to 4 (nonfishItems.Length - 1) as the non-fish items, which holds
		/// while those seeded rows stay first in the view.
		/// </summary>
		public bool isNonFishSelected(DataGrid dg)
		{
			CurrencyManager cm = (CurrencyManager)((EcoParamEditor)getWindow()).BindingContext[dg.DataSource, dg.DataMember];
			DataView dv = (DataView)cm.List;
			for (int i=0; i<dv.Count; i++)
			{
				if(dg.IsSelected(i)) 
				{
					if(i<= nonfishItems.Length-1)
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Collects column 0, the prey name, of each selected grid row.
		/// </summary>
		public ArrayList GetSelectedRows(DataGrid dg)
		{
			ArrayList selItems = new ArrayList ();

			CurrencyManager cm = (CurrencyManager)((EcoParamEditor)getWindow()).BindingContext[dg.DataSource, dg.DataMember];
			DataView dv = (DataView)cm.List;
			for (int i=0; i<dv.Count; i++)
			{
				if(dg.IsSelected(i)) selItems.Add(dg[i,0]);
			}
			return selItems;
		}
		private void addPreyAllClassesCheckChange(object sender, System.EventArgs e)
		{
			// Stores the check box state each time it changes.
			boolAddToAllClasses = Convert.ToBoolean(((CheckBox)sender).Checked);
		}

		private void preyItemListSelectionChange(object sender, System.EventArgs e)
		{
			// Copies the list box's current selection into a new array sized to the selection
			// count, replacing the previous one.
			selectedPreyArray = new string[((ListBox)sender).SelectedItems.Count];
			ICollection hi = ((ListBox)sender).SelectedItems;
			hi.CopyTo(selectedPreyArray,0);

		}
	}
}
