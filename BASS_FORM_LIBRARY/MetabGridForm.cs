using System;
using System.Windows.Forms;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// The grid of a non-fish compartment, which is given either as a biomass (forcing
	/// function) or by its state variables. Neither button starts checked, so the helper's
	/// choice always raises CheckedChanged.
	/// </summary>
	public class MetabGridForm : GridForm
	{
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.RadioButton radioButton2;

		public MetabGridForm()
		{
			InitializeComponent();
		}

		public RadioButton getRadioButton1()
		{
			return this.radioButton1;
		}

		public RadioButton getRadioButton2()
		{
			return this.radioButton2;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// radioButton1
			// 
			this.radioButton1.Location = new System.Drawing.Point(16, 64);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(200, 20);
			this.radioButton1.TabIndex = 7;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "Biomass (forcing function)";
			// 
			// radioButton2
			// 
			this.radioButton2.Location = new System.Drawing.Point(224, 64);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(200, 20);
			this.radioButton2.TabIndex = 8;
			this.radioButton2.Text = "State variables";
			// 
			// dataGrid1
			// 
			this.dataGrid1.Location = new System.Drawing.Point(16, 92);
			this.dataGrid1.Size = new System.Drawing.Size(512, 254);
			// 
			// MetabGridForm
			// 
			this.Controls.Add(this.radioButton1);
			this.Controls.Add(this.radioButton2);
			this.Name = "MetabGridForm";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
