/*
 * Edits a per-fish lethality table in a grid window, with one row per fish holding units, value
 * and comments, read from the command's XML data and written back on save. Initialization adds an
 * "Add a Fish" button, builds the columns with Fish as primary key and requests fish names by
 * message; the reply comes back through handleMessage and fills the fish list that the add dialog
 * offers. When data arrives, populateTable turns each species element into a row and binds the
 * table to a view whose Fish column is read-only. saveData rebuilds the species elements from the
 * rows that have a value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml;

using BASS_FORM_LIBRARY;
using BASS_Interfaces;


namespace BASS_22_GUI_code
{
	public class Lethality : StaticGrid
	{
		/// <summary>
		/// Distinct fish names from the name request reply; null until loadRowData runs.
		/// </summary>
		private ArrayList fish;
		private System.Data.DataView dv = new System.Data.DataView();
		/// <summary>
		/// Rewritten on every selection change in the dialog's list, and read by addNewFish after
		/// OK.
		/// </summary>
		private string[] selectedFishArray;

		public Lethality()
		{
			// The window comes from the overridable makeForm, gets this object as its callback
			// handle, and is then shown.
			_SuperEditorForm editor = makeForm();
			((_Command) editor).setObjectCallbackHandle(this);
			setWindow(editor);
			editor.Show();
		}

		protected virtual _SuperEditorForm makeForm()
		{
			return new GridForm();
		}

		public override void initializeEditor()
		{
			base.initializeEditor();
			bassDataTable dataTab = new bassDataTable();
			dataTab.TableName = "LethalityTable";
			setDataTab(dataTab);

			getWindow().Controls.Add(bassStaticCommon.addSingleButtonToForm("Add a Fish", getWindow()));

			// The button is found again by its text so the click handler can be attached; only the
			// first matching control gets it.
			foreach (Control control in getWindow().Controls)
			{
				if (control.Text.Equals("Add a Fish"))
				{
					control.Click += new EventHandler(addAFishClick);
					break;
				}
			}

			//populate the table
			addColumns();
			// With Fish as key, adding a duplicate name throws ConstraintException, which
			// addNewFish catches.
			getDataTab().PrimaryKey = new DataColumn[] { getDataTab().Columns["Fish"] };
			// Calling getRowValues while fish is null sends the name request.
			fish = getRowValues("Fish");
		}

		protected virtual void addColumns()
		{
			bassDataTable dataTab = getDataTab();

			DataColumn dc = new DataColumn("Fish");
			dc.DefaultValue = string.Empty;
			dataTab.Columns.Add(dc);

			dc = new DataColumn("Units");
			dc.DefaultValue = string.Empty;
			dataTab.Columns.Add(dc);

			dc = new DataColumn("Value");
			dc.DefaultValue = string.Empty;
			dataTab.Columns.Add(dc);

			dc = new DataColumn("Comments");
			dc.DefaultValue = string.Empty;
			dataTab.Columns.Add(dc);
		}

		protected override void dataArrived()
		{
			base.dataArrived();
			XmlDocument data = getDataXML();
			if (data == null)
				return;

			bassDataTable dataTab = getDataTab();
			populateTable(dataTab, data);
			dv = new System.Data.DataView();

			// The comment sits on the same element whose children are the species entries and
			// which saveData rebuilds.
			XmlElement dataPupae = (XmlElement) data.DocumentElement.FirstChild;
			string comTemp = dataPupae.GetAttribute("comment", dataPath.XMLNAMESPACE);

			if (comTemp != string.Empty)
			{
				setCommandComment(comTemp);
			}
		}
		protected void setTableToView(bassDataTable table)
		{
			dv.Table = table;
			dv.Table.Select();
			dv.AllowNew = false;
			// Fish is read-only and AllowNew is off, so rows and names change only through the add
			// dialog.
			dv.Table.Columns["Fish"].ReadOnly = true;
			((GridForm) getWindow()).setDataViewGridBinding(dv);
		}

		protected virtual void populateTable(bassDataTable table, XmlDocument data)
		{
			if (data == null)
				return;

			System.Xml.XmlNodeList speciesList = data.DocumentElement.FirstChild.ChildNodes;
			foreach (XmlElement species in speciesList)
			{
				string speciesName = species.GetAttribute("species");

				DataRow newRow = getDataTab().NewRow();
				newRow["Fish"] = speciesName;
				newRow["Units"] = species.GetAttribute("units");
				// Value is the text of the species element's first child.
				newRow["Value"] = getChildsValue(species.FirstChild);
				newRow["Comments"] = species.GetAttribute("comment", dataPath.XMLNAMESPACE);
				getDataTab().Rows.Add(newRow);
			}

			setDataTab(getDataTab());
			setTableToView(getDataTab());
			cleanUpNullValues();
		}

		protected override void saveCommand()
		{
			base.saveCommand ();

			bassMessage msg = getSaveMessage();
			sendMessage(msg);
		}

		protected override XmlDocument saveData()
		{
			// The clone keeps the loaded document unchanged while all species children are dropped
			// and rebuilt from the table.
			XmlDocument newData = (XmlDocument) getDataXML().Clone();
			XmlNode dataInfo = newData.DocumentElement.FirstChild;

			while (dataInfo.HasChildNodes)
			{
				dataInfo.RemoveChild(dataInfo.FirstChild);
			}

			bassDataTable dataTab = getDataTab();

			foreach (DataRow dr in dataTab.Rows)
			{
				// Rows without a value are not saved, so a fish added but left empty disappears on
				// save.
				if (dr["Value"].Equals(string.Empty))
					continue;

				XmlNode oneInteraction = newData.ImportNode(createSpeciesInteractionNode(dr["Fish"].ToString(), dr["Units"].ToString(), getCurrentChemical(), dr["Value"].ToString(), dr["Comments"].ToString()), true);
				dataInfo.AppendChild(oneInteraction);
			}

			String comTemp = getCommandComment();

			// A whitespace-only comment counts as none, and the attribute is removed.
			if (comTemp.Trim() != string.Empty)
			{
				setAttributeOfElement(dataInfo, "comment", comTemp, "", true);
			}
			else
			{
				dataInfo = bassStaticCommon.removeCommentAttribute(dataInfo);
			}


			return newData;
		}

		//override
		protected virtual string getCurrentChemical()
		{
			// Subclasses override this to supply the chemical written into each saved entry.
			return string.Empty;
		}

		protected override ArrayList getColumnNames()
		{
			ArrayList names = new ArrayList();
			names.Add("Fish");
			return names;
		}

		protected override ArrayList getRowValues(string columnName)
		{
			if (columnName.Equals("Fish"))
			{
				if (fish == null)
				{
					// The filter must accept DOMdataRequestResult before the request goes out, or
					// handleMessage never routes the reply to loadRowData.
					getFilter().addProcedure(bassMessage.procedure.DOMdataRequestResult);
					
					bassMessage msg = new bassMessage();
					msg.setSourceDataPath(getDataXPath());
					msg.setProcedure(bassMessage.procedure.DOMdataRequest);
					msg.setProcedureParameter("//bass:common_name");
					// fish is set only if loadRowData ran while sendMessage was in progress;
					// otherwise the base values are returned.
					sendMessage(msg);

					if (fish != null)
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
				{
					return fish;
				}
			}
			else
			{
				return base.getRowValues(columnName);
			}
		} 

		public override void handleMessage(bassMessage msg)
		{
			// Only replies whose source path matches this editor's XPath are taken as fish names.
			if (msg.getProcedure() == bassMessage.procedure.DOMdataRequestResult && isXPathMatch(msg.getSourceDataPath()))
			{
				loadRowData(msg.getMessageData());
				// Once the names are loaded, later DOMdataRequestResult messages fall through to the base
				// handler.
				getFilter().removeProcedure(bassMessage.procedure.DOMdataRequestResult);
			}
			else
			{
				base.handleMessage (msg);
			}
		}

		protected virtual void loadRowData(XmlDocument xml)
		{
			if (xml == null)
				return;

			fish = new ArrayList();
			XmlNodeList speciesNodes = xml.DocumentElement.ChildNodes;
			foreach (XmlNode speciesNode in speciesNodes)
			{
				// Repeated names are skipped, so three name nodes holding two different names give
				// two entries.
				string speciesName = getChildsValue(speciesNode);
				if (!fish.Contains(speciesName))
				{
					fish.Add(speciesName);
				}
			}
		}

		private void addAFishClick(object sender, EventArgs e)
		{
			AddPreyFishDialog addFishDialog = new AddPreyFishDialog(fish);
			addFishDialog.Text = "Add a Fish";

			addFishDialog.getPreyFishesListBox().SelectedIndexChanged += new EventHandler(Lethality_SelectedIndexChanged);
			addFishDialog.ShowDialog();

			// On OK the selected names are added and the view is bound again to show them.
			if (addFishDialog.DialogResult.Equals(System.Windows.Forms.DialogResult.OK))
			{
				addNewFish();
				setDataTab(getDataTab());
				setTableToView(getDataTab());
			}
		}
		private void addNewFish()
		{
			try
			{
				foreach (string str in selectedFishArray)
				{
					// Single quotes are doubled for the Select filter, so x'y is matched as
					// 'x''y'.
					string what = str.Replace("'", "''"); ;

					if (getDataTab().Select("Fish = '" + what + "'").Length == 0)
					{
						DataRow newRow = getDataTab().NewRow();
						newRow["Fish"] = str;
						getDataTab().Rows.Add(newRow);
						// Each new row is committed right away.
						getDataTab().AcceptChanges();
					}
				}
			}
			catch (ConstraintException) { } //nothing to do here
		}

		private void Lethality_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The array is rebuilt from the full selection, so it matches the list as it stood
			// when the dialog closed.
			selectedFishArray = new string[((ListBox)sender).SelectedItems.Count];
			((ListBox)sender).SelectedItems.CopyTo(selectedFishArray, 0);
		}
	}
}
