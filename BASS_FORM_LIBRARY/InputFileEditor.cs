/*
 * The window holds no command logic itself. Each button sends its BUTTONS value, cast to int, to
 * the helper given at construction, and OK and Cancel call OKClicked and CancelClicked. The helper
 * fills and reads the command list, command combo, references and text view through the getters.
 * The list and the text view take the same place and size, and only one of them shows at a time.
 * Clicking in the text, or releasing a key in it, copies the caret's line to the value label.
 */
using System;
using System.Windows.Forms;
using BASS_Interfaces;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// The window of an input file: its commands in order, or its text; buttons to rearrange,
	/// insert, remove and edit commands; and, for a project, the files it includes.
	/// </summary>
	public class InputFileEditor : _SuperEditorForm
	{
		/// <summary>
		/// The buttons, as the helper's ButtonClick receives them.
		/// </summary>
		public enum BUTTONS {Down, Up, Remove, TextView, Recalc, Edit, Insert, OpenReference, NewReference}

		private System.Windows.Forms.Label lblCommands;
		private System.Windows.Forms.ListBox lstCommands;
		private System.Windows.Forms.TextBox txtView;
		private System.Windows.Forms.Button butUp;
		private System.Windows.Forms.Button butDown;
		private System.Windows.Forms.Button butRemove;
		private System.Windows.Forms.Button butEdit;
		private System.Windows.Forms.ComboBox cboCommand;
		private System.Windows.Forms.Button butInsert;
		private System.Windows.Forms.Button butTextView;
		private System.Windows.Forms.Button butApply;
		private System.Windows.Forms.Label lblValue;
		public System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblReferences;
		private System.Windows.Forms.ListBox lstReferences;
		private System.Windows.Forms.Button butOpenReference;
		private System.Windows.Forms.Button butNewReference;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;

		public InputFileEditor(ICommandEditorHelper helper)
		{
			InitializeComponent();
			// The click handlers call the helper directly, so it must not be null.
			setObjectCallbackHandle(helper);
		}

		/// <summary>
		/// The getters hand out the controls themselves, so the helper changes them in place.
		/// </summary>
		public ListBox getList()
		{
			return this.lstCommands;
		}

		public ComboBox getCommandCombo()
		{
			return this.cboCommand;
		}

		public ListBox getReferences()
		{
			return this.lstReferences;
		}

		public TextBox getTextView()
		{
			return this.txtView;
		}

		public Label getValueLabel()
		{
			return this.lblValue;
		}

		/// <summary>
		/// panel1 holds the references label, the references list and the two reference buttons.
		/// </summary>
		public void setProjectFile(bool isProject)
		{
			this.panel1.Visible = isProject;
		}

		/// <summary>
		/// Without the project's references the OK and Cancel buttons move up into their place.
		/// </summary>
		public void setControlsForNonProjectFile()
		{
			// OK and Cancel move up to the panel's top (y 328 in the designer), and the window
			// ends 12 pixels below OK.
			this.butOK.Top = this.butCancel.Top = this.panel1.Top;
			this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, this.butOK.Bottom + 12);
		}

		/// <summary>
		/// Shows the line of the text view that holds the caret.
		/// </summary>
		public void showValueInLabel()
		{
			// The line is counted in the text itself: Mono numbers GetLineFromCharIndex from 1.
			string before = this.txtView.Text.Substring(0, Math.Min(this.txtView.SelectionStart, this.txtView.Text.Length));
			int line = before.Split('\n').Length - 1;
			string[] lines = this.txtView.Lines;
			// A line index outside Lines leaves the label empty.
			this.lblValue.Text = line >= 0 && line < lines.Length ? lines[line] : string.Empty;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblCommands = new System.Windows.Forms.Label();
			this.lstCommands = new System.Windows.Forms.ListBox();
			this.txtView = new System.Windows.Forms.TextBox();
			this.butUp = new System.Windows.Forms.Button();
			this.butDown = new System.Windows.Forms.Button();
			this.butRemove = new System.Windows.Forms.Button();
			this.butEdit = new System.Windows.Forms.Button();
			this.cboCommand = new System.Windows.Forms.ComboBox();
			this.butInsert = new System.Windows.Forms.Button();
			this.butTextView = new System.Windows.Forms.Button();
			this.butApply = new System.Windows.Forms.Button();
			this.lblValue = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblReferences = new System.Windows.Forms.Label();
			this.lstReferences = new System.Windows.Forms.ListBox();
			this.butOpenReference = new System.Windows.Forms.Button();
			this.butNewReference = new System.Windows.Forms.Button();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblCommands
			// 
			this.lblCommands.Location = new System.Drawing.Point(16, 8);
			this.lblCommands.Name = "lblCommands";
			this.lblCommands.Size = new System.Drawing.Size(200, 16);
			this.lblCommands.TabIndex = 0;
			this.lblCommands.Text = "Commands:";
			// 
			// lstCommands
			// 
			this.lstCommands.Location = new System.Drawing.Point(16, 28);
			this.lstCommands.Name = "lstCommands";
			this.lstCommands.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstCommands.Size = new System.Drawing.Size(320, 264);
			this.lstCommands.TabIndex = 1;
			// 
			// txtView
			// 
			this.txtView.Location = new System.Drawing.Point(16, 28);
			this.txtView.Multiline = true;
			this.txtView.Name = "txtView";
			this.txtView.ReadOnly = true;
			this.txtView.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtView.Size = new System.Drawing.Size(320, 264);
			this.txtView.TabIndex = 2;
			this.txtView.Visible = false;
			this.txtView.WordWrap = false;
			this.txtView.Click += new System.EventHandler(this.txtView_Changed);
			this.txtView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtView_KeyUp);
			// 
			// butUp
			// 
			this.butUp.Location = new System.Drawing.Point(352, 28);
			this.butUp.Name = "butUp";
			this.butUp.Size = new System.Drawing.Size(96, 24);
			this.butUp.TabIndex = 3;
			this.butUp.Text = "Up";
			this.butUp.Click += new System.EventHandler(this.butUp_Click);
			// 
			// butDown
			// 
			this.butDown.Location = new System.Drawing.Point(352, 60);
			this.butDown.Name = "butDown";
			this.butDown.Size = new System.Drawing.Size(96, 24);
			this.butDown.TabIndex = 4;
			this.butDown.Text = "Down";
			this.butDown.Click += new System.EventHandler(this.butDown_Click);
			// 
			// butRemove
			// 
			this.butRemove.Location = new System.Drawing.Point(352, 92);
			this.butRemove.Name = "butRemove";
			this.butRemove.Size = new System.Drawing.Size(96, 24);
			this.butRemove.TabIndex = 5;
			this.butRemove.Text = "Remove";
			this.butRemove.Click += new System.EventHandler(this.butRemove_Click);
			// 
			// butEdit
			// 
			this.butEdit.Location = new System.Drawing.Point(352, 124);
			this.butEdit.Name = "butEdit";
			this.butEdit.Size = new System.Drawing.Size(96, 24);
			this.butEdit.TabIndex = 6;
			this.butEdit.Text = "Edit";
			this.butEdit.Click += new System.EventHandler(this.butEdit_Click);
			// 
			// cboCommand
			// 
			this.cboCommand.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCommand.Location = new System.Drawing.Point(352, 164);
			this.cboCommand.Name = "cboCommand";
			this.cboCommand.Size = new System.Drawing.Size(176, 21);
			this.cboCommand.Sorted = true;
			this.cboCommand.TabIndex = 7;
			// 
			// butInsert
			// 
			this.butInsert.Location = new System.Drawing.Point(352, 192);
			this.butInsert.Name = "butInsert";
			this.butInsert.Size = new System.Drawing.Size(96, 24);
			this.butInsert.TabIndex = 8;
			this.butInsert.Text = "Insert";
			this.butInsert.Click += new System.EventHandler(this.butInsert_Click);
			// 
			// butTextView
			// 
			this.butTextView.Location = new System.Drawing.Point(352, 236);
			this.butTextView.Name = "butTextView";
			this.butTextView.Size = new System.Drawing.Size(96, 24);
			this.butTextView.TabIndex = 9;
			this.butTextView.Text = "Text View";
			this.butTextView.Click += new System.EventHandler(this.butTextView_Click);
			// 
			// butApply
			// 
			this.butApply.Location = new System.Drawing.Point(352, 268);
			this.butApply.Name = "butApply";
			this.butApply.Size = new System.Drawing.Size(96, 24);
			this.butApply.TabIndex = 10;
			this.butApply.Text = "Apply";
			this.butApply.Click += new System.EventHandler(this.butApply_Click);
			// 
			// lblValue
			// 
			this.lblValue.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblValue.Location = new System.Drawing.Point(16, 300);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(512, 20);
			this.lblValue.TabIndex = 11;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblReferences);
			this.panel1.Controls.Add(this.lstReferences);
			this.panel1.Controls.Add(this.butOpenReference);
			this.panel1.Controls.Add(this.butNewReference);
			this.panel1.Location = new System.Drawing.Point(16, 328);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(512, 112);
			this.panel1.TabIndex = 12;
			// 
			// lblReferences
			// 
			this.lblReferences.Location = new System.Drawing.Point(0, 0);
			this.lblReferences.Name = "lblReferences";
			this.lblReferences.Size = new System.Drawing.Size(200, 16);
			this.lblReferences.TabIndex = 0;
			this.lblReferences.Text = "References:";
			// 
			// lstReferences
			// 
			this.lstReferences.Location = new System.Drawing.Point(0, 20);
			this.lstReferences.Name = "lstReferences";
			this.lstReferences.Size = new System.Drawing.Size(320, 88);
			this.lstReferences.TabIndex = 1;
			// 
			// butOpenReference
			// 
			this.butOpenReference.Location = new System.Drawing.Point(336, 20);
			this.butOpenReference.Name = "butOpenReference";
			this.butOpenReference.Size = new System.Drawing.Size(112, 24);
			this.butOpenReference.TabIndex = 2;
			this.butOpenReference.Text = "Open Reference";
			this.butOpenReference.Click += new System.EventHandler(this.butOpenReference_Click);
			// 
			// butNewReference
			// 
			this.butNewReference.Location = new System.Drawing.Point(336, 52);
			this.butNewReference.Name = "butNewReference";
			this.butNewReference.Size = new System.Drawing.Size(112, 24);
			this.butNewReference.TabIndex = 3;
			this.butNewReference.Text = "New Reference";
			this.butNewReference.Click += new System.EventHandler(this.butNewReference_Click);
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(352, 448);
			this.butOK.Name = "butOK";
			this.butOK.TabIndex = 13;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// butCancel
			// 
			this.butCancel.Location = new System.Drawing.Point(440, 448);
			this.butCancel.Name = "butCancel";
			this.butCancel.TabIndex = 14;
			this.butCancel.Text = "Cancel";
			this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
			// 
			// InputFileEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(544, 484);
			this.Controls.Add(this.lblCommands);
			this.Controls.Add(this.lstCommands);
			this.Controls.Add(this.txtView);
			this.Controls.Add(this.butUp);
			this.Controls.Add(this.butDown);
			this.Controls.Add(this.butRemove);
			this.Controls.Add(this.butEdit);
			this.Controls.Add(this.cboCommand);
			this.Controls.Add(this.butInsert);
			this.Controls.Add(this.butTextView);
			this.Controls.Add(this.butApply);
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "InputFileEditor";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void butUp_Click(object sender, System.EventArgs e)
		{
			callbackHandle.ButtonClick((int)BUTTONS.Up);
		}

		private void butDown_Click(object sender, System.EventArgs e)
		{
			callbackHandle.ButtonClick((int)BUTTONS.Down);
		}

		private void butRemove_Click(object sender, System.EventArgs e)
		{
			callbackHandle.ButtonClick((int)BUTTONS.Remove);
		}

		private void butEdit_Click(object sender, System.EventArgs e)
		{
			callbackHandle.ButtonClick((int)BUTTONS.Edit);
		}

		/// <summary>
		/// A command is inserted only when one is chosen in the combo box.
		/// </summary>
		private void butInsert_Click(object sender, System.EventArgs e)
		{
			// Without a chosen command the helper is not called.
			if (this.cboCommand.SelectedItem != null)
				callbackHandle.ButtonClick((int)BUTTONS.Insert);
		}

		/// <summary>
		/// Swaps the command list and the file's text.
		/// </summary>
		private void butTextView_Click(object sender, System.EventArgs e)
		{
			// The list is set to the opposite of the text view, so exactly one of them shows. The
			// caption names the view that the next click switches to. The helper is called after
			// the swap, so it sees the new visibility.
			this.txtView.Visible = !this.txtView.Visible;
			this.lstCommands.Visible = !this.txtView.Visible;
			this.butTextView.Text = this.txtView.Visible ? "Commands" : "Text View";
			callbackHandle.ButtonClick((int)BUTTONS.TextView);
		}

		private void butApply_Click(object sender, System.EventArgs e)
		{
			// Apply sends Recalc, not a value of its own.
			callbackHandle.ButtonClick((int)BUTTONS.Recalc);
		}

		private void butOpenReference_Click(object sender, System.EventArgs e)
		{
			// Opening needs a selected reference; otherwise nothing is sent.
			if (this.lstReferences.SelectedItem != null)
				callbackHandle.ButtonClick((int)BUTTONS.OpenReference);
		}

		private void butNewReference_Click(object sender, System.EventArgs e)
		{
			callbackHandle.ButtonClick((int)BUTTONS.NewReference);
		}

		private void butOK_Click(object sender, System.EventArgs e)
		{
			callbackHandle.OKClicked();
		}

		private void butCancel_Click(object sender, System.EventArgs e)
		{
			callbackHandle.CancelClicked();
		}

		/// <summary>
		/// Despite its name, this handler is wired to the text box's Click event.
		/// </summary>
		private void txtView_Changed(object sender, System.EventArgs e)
		{
			showValueInLabel();
		}

		private void txtView_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			showValueInLabel();
		}
	}
}
