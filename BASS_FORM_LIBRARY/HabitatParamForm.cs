/*
 * Adds a grid for the HSI equations at the foot of the inherited form, moves the inherited OK and
 * Cancel buttons below it, and makes the window taller.
 */
using System;
using System.Windows.Forms;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Habitat parameters: the parameter grid, the temperature preferences and the equations of
	/// the habitat suitability index.
	/// </summary>
	public class HabitatParamForm : DualGridForm
	{
		public System.Windows.Forms.DataGrid dgHSIEquation;

		public HabitatParamForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.dgHSIEquation = new System.Windows.Forms.DataGrid();
			((System.ComponentModel.ISupportInitialize)(this.dgHSIEquation)).BeginInit();
			this.SuspendLayout();
			// 
			// dgHSIEquation
			// 
			this.dgHSIEquation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.dgHSIEquation.DataMember = "";
			this.dgHSIEquation.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgHSIEquation.Location = new System.Drawing.Point(16, 376);
			this.dgHSIEquation.Name = "dgHSIEquation";
			this.dgHSIEquation.Size = new System.Drawing.Size(544, 120);
			this.dgHSIEquation.TabIndex = 8;
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(408, 508);
			// 
			// butCancel
			// 
			this.butCancel.Location = new System.Drawing.Point(496, 508);
			// 
			// HabitatParamForm
			// 
			this.ClientSize = new System.Drawing.Size(576, 546);
			this.Controls.Add(this.dgHSIEquation);
			this.Name = "HabitatParamForm";
			((System.ComponentModel.ISupportInitialize)(this.dgHSIEquation)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
