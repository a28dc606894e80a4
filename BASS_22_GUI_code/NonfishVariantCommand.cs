/*
 * Edits a variant command in a MetabGridForm with two radio buttons. initializeEditor splits the
 * data into biomassOnly, a copy that keeps only biomass rows, and simVariables, the editor's own
 * table with the biomass rows removed. With radio button 1 checked, setForcingFunction shows
 * biomassOnly as forcing-function data; otherwise it shows simVariables as community state.
 * dataArrived chooses the starting button from the parameter name in the loaded XML.
 */
using System;
using System.Xml.XPath;
using System.Collections;
using System.Windows.Forms;
using System.Data;

using BASS_FORM_LIBRARY;
using BASS_Interfaces;

namespace BASS_22_GUI_code
{
	public class NonfishVariantCommand : VariantCommand
	{
		/// <summary>
		/// A copy, so its edits are not seen in simVariables, which is the live table itself.
		/// </summary>
		bassDataTable biomassOnly;
		bassDataTable simVariables;


		public NonfishVariantCommand(string commandname) :  base(commandname)
		{
		}

		protected override _SuperEditorForm makeForm()
		{
			return new MetabGridForm();
		}
		public override void initializeEditor()
		{
			// Rows are gathered first and removed after each loop, because removing rows while
			// enumerating Rows throws.
			ArrayList rowsToRemove = new ArrayList();
			

			base.initializeEditor();
			// set up biomassOnly so that only the biomass rows show
			biomassOnly = (bassDataTable) this.getDataTab().Copy();
			foreach(DataRow dr in biomassOnly.Rows)
			{
				if(!dr["Parameter"].ToString().Equals("biomass"))
					rowsToRemove.Add(dr);
			}
			foreach(DataRow dr in rowsToRemove)
				biomassOnly.Rows.Remove(dr);
			// set up simVariables so that everything totally fine except biomass
			rowsToRemove.Clear();
			simVariables= this.getDataTab();
			foreach(DataRow dr in simVariables.Rows)
			{
				if(dr["Parameter"].ToString().Equals("biomass"))
					rowsToRemove.Add(dr);
			}
			foreach(DataRow dr in rowsToRemove)
				simVariables.Rows.Remove(dr);
			// assign the sepcial event handler for the radio buttons
			((MetabGridForm)this.getWindow()).getRadioButton1().CheckedChanged += new EventHandler(setForcingFunction);
		}
		protected override void dataArrived()
		{
			try
			{

				string s;
				// A null anywhere along this node chain throws NullReferenceException, which the
				// catch handles by selecting radio button 1.
				if((s=this.getDataXML().DocumentElement.FirstChild.FirstChild.FirstChild.NextSibling.InnerText)!=null)
				{
					// IsInterned returns null for text not in the intern pool. The five names
					// below are literals here and so are interned, so a match still succeeds and
					// any other text falls to the else branch.
					s = string.IsInterned(s);
					if (s=="initial_biomass" || s=="mean_weight" || s=="assimilation" || s=="respiration" || s=="refuge_biomass")
					{
						((MetabGridForm)this.getWindow()).getRadioButton1().Checked=false;
						((MetabGridForm)this.getWindow()).getRadioButton2().Checked=true;
					}
					else
					{
						((MetabGridForm)this.getWindow()).getRadioButton1().Checked=true;
						((MetabGridForm)this.getWindow()).getRadioButton2().Checked=false;
					}
				}
				else
				{
					((MetabGridForm)this.getWindow()).getRadioButton1().Checked=true;
					((MetabGridForm)this.getWindow()).getRadioButton2().Checked=false;
				}


			}
			catch(NullReferenceException)
			{
				((MetabGridForm)this.getWindow()).getRadioButton1().Checked=true;
				((MetabGridForm)this.getWindow()).getRadioButton2().Checked=false;
			}
			finally
			{
				// Runs the base handling whether or not the radio setup threw.
				base.dataArrived();
			}
		}
		public void setForcingFunction(object o, EventArgs e)
		{
			string[] sa = {"log","ln"};

			// Bound to radio button 1's CheckedChanged, which fires when either button is
			// selected. Both branches pass the log/ln choices to the grid setup.
			if(((MetabGridForm)this.getWindow()).getRadioButton1().Checked == true)
			{
				this.setDataTab(biomassOnly);
				this.setTableToView(biomassOnly);
				((GridForm)getWindow()).setVCGSForcingFunction(sa, this.getDataTab(), this.getDataXPath().bassCommand);
			}
			else if(((MetabGridForm)this.getWindow()).getRadioButton1().Checked == false ) // ALMOST REDUNDANT, RADIOBUTTON2 CHECKED == TRUE
			{
				this.setDataTab(simVariables);
				this.setTableToView(simVariables);
				((GridForm)getWindow()).setVCGSCommunityState(sa, this.getDataTab(), this.getDataXPath().bassCommand);
			}
		}
	}
}
