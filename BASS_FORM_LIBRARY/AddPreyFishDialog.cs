/*
 * Lists the given fish, or none for a null list, with extended multi-selection. OK stays disabled
 * until something is selected, and the caller reads the chosen items through the list box that
 * getPreyFishesListBox returns.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Picks one or more fish from a list; OK is possible once something is picked.
	/// </summary>
	public class AddPreyFishDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lstPreyFishes;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;

		public AddPreyFishDialog(ArrayList fishes)
		{
			InitializeComponent();
			if (fishes != null)
				foreach (object fish in fishes)
					this.lstPreyFishes.Items.Add(fish);
		}

		public ListBox getPreyFishesListBox()
		{
			return this.lstPreyFishes;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lstPreyFishes = new System.Windows.Forms.ListBox();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lstPreyFishes
			// 
			this.lstPreyFishes.Location = new System.Drawing.Point(16, 16);
			this.lstPreyFishes.Name = "lstPreyFishes";
			this.lstPreyFishes.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstPreyFishes.Size = new System.Drawing.Size(232, 160);
			this.lstPreyFishes.TabIndex = 0;
			this.lstPreyFishes.SelectedIndexChanged += new System.EventHandler(this.lstPreyFishes_SelectedIndexChanged);
			// 
			// butOK
			// 
			this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.butOK.Enabled = false;
			this.butOK.Location = new System.Drawing.Point(88, 192);
			this.butOK.Name = "butOK";
			this.butOK.TabIndex = 1;
			this.butOK.Text = "OK";
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(176, 192);
			this.butCancel.Name = "butCancel";
			this.butCancel.TabIndex = 2;
			this.butCancel.Text = "Cancel";
			// 
			// AddPreyFishDialog
			// 
			this.AcceptButton = this.butOK;
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(264, 230);
			this.Controls.Add(this.lstPreyFishes);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddPreyFishDialog";
			this.Text = "Add Prey Fish";
			this.ResumeLayout(false);
		}
		#endregion

		private void lstPreyFishes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Deselecting everything disables OK again.
			this.butOK.Enabled = this.lstPreyFishes.SelectedItems.Count > 0;
		}
	}
}
