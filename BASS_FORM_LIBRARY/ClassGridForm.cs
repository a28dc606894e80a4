using System;
using System.Windows.Forms;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// A grid of rows that each apply to a size class, with the kind of class (age, weight or
	/// length) and its units shared by all rows.
	/// </summary>
	public class ClassGridForm : GridForm
	{
		private System.Windows.Forms.Label lblClassType;
		private System.Windows.Forms.ComboBox cboClassType;
		private System.Windows.Forms.Label lblUnits;
		public System.Windows.Forms.TextBox txtUnits;

		public ClassGridForm()
		{
			InitializeComponent();
		}

		public ComboBox getClassListBox()
		{
			return this.cboClassType;
		}

		/// <summary>
		/// Columns of the feeding options: the model type, picked from modelTypes, then the
		/// class's Min and Max and the Comments.
		/// </summary>
		public void setFeedingParamGridStyle(string mappingName, string[] modelTypes)
		{
			dataGrid1.TableStyles.Clear();
			DataGridTableStyle ts = new DataGridTableStyle();
			ts.MappingName = mappingName;
			ts.GridColumnStyles.Add(makeComboBoxColumn("Model Type", "Model Type", modelTypes, string.Empty, 200));
			ts.GridColumnStyles.Add(makeTextBoxColumn("Min", "Min", false, string.Empty, 60));
			ts.GridColumnStyles.Add(makeTextBoxColumn("Max", "Max", false, string.Empty, 60));
			ts.GridColumnStyles.Add(makeTextBoxColumn("Comments", "Comments", false, string.Empty, 200));
			dataGrid1.TableStyles.Add(ts);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblClassType = new System.Windows.Forms.Label();
			this.cboClassType = new System.Windows.Forms.ComboBox();
			this.lblUnits = new System.Windows.Forms.Label();
			this.txtUnits = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lblClassType
			// 
			this.lblClassType.Location = new System.Drawing.Point(16, 66);
			this.lblClassType.Name = "lblClassType";
			this.lblClassType.Size = new System.Drawing.Size(64, 16);
			this.lblClassType.TabIndex = 7;
			this.lblClassType.Text = "Class Type:";
			// 
			// cboClassType
			// 
			this.cboClassType.Location = new System.Drawing.Point(80, 64);
			this.cboClassType.Name = "cboClassType";
			this.cboClassType.Size = new System.Drawing.Size(104, 21);
			this.cboClassType.TabIndex = 8;
			// 
			// lblUnits
			// 
			this.lblUnits.Location = new System.Drawing.Point(200, 66);
			this.lblUnits.Name = "lblUnits";
			this.lblUnits.Size = new System.Drawing.Size(40, 16);
			this.lblUnits.TabIndex = 9;
			this.lblUnits.Text = "Units:";
			// 
			// txtUnits
			// 
			this.txtUnits.Location = new System.Drawing.Point(240, 64);
			this.txtUnits.Name = "txtUnits";
			this.txtUnits.Size = new System.Drawing.Size(80, 20);
			this.txtUnits.TabIndex = 10;
			// 
			// dataGrid1
			// 
			this.dataGrid1.Location = new System.Drawing.Point(16, 96);
			this.dataGrid1.Size = new System.Drawing.Size(512, 250);
			// 
			// ClassGridForm
			// 
			this.Controls.Add(this.lblClassType);
			this.Controls.Add(this.cboClassType);
			this.Controls.Add(this.lblUnits);
			this.Controls.Add(this.txtUnits);
			this.Name = "ClassGridForm";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
