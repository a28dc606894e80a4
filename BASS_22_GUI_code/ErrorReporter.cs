/*
 * A maximized form with a message list on the left and a multiline detail text box on the right.
 * The form adds no list items and fills no text itself, and its Load handler does nothing. Outside
 * code gets both controls through the two getters and fills them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using BASS_FORM_LIBRARY;
using BASS_Interfaces;

namespace BASS_22_GUI_code
{
	/// <summary>
	/// Form that lists messages and errors.
	/// </summary>
	public class ErrorReporter : _SuperEditorForm
    {
        private ListBox messages;
        private TextBox msgText;
        private System.ComponentModel.IContainer components = null;

		public ErrorReporter()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        /// <summary>
        /// These getters are the only way outside code reaches the two controls.
        /// ErrorReporterHelper uses them to add items and show the selected message's details.
        /// </summary>
        public TextBox getMessageTextBox()
        {
            return this.msgText;
        }

        public ListBox getMessageListBox()
        {
            return this.messages;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.messages = new System.Windows.Forms.ListBox();
            this.msgText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // messages
            // 
            this.messages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.messages.Location = new System.Drawing.Point(0, 0);
            this.messages.Name = "messages";
            this.messages.Size = new System.Drawing.Size(168, 511);
            this.messages.TabIndex = 0;
            // 
            // msgText
            // 
            this.msgText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.msgText.Location = new System.Drawing.Point(176, 0);
            this.msgText.Multiline = true;
            this.msgText.Name = "msgText";
            this.msgText.Size = new System.Drawing.Size(520, 512);
            this.msgText.TabIndex = 1;
            this.msgText.Text = "";
            // 
            // ErrorReporter
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(704, 518);
            this.Controls.Add(this.msgText);
            this.Controls.Add(this.messages);
            this.Name = "ErrorReporter";
            this.Text = "Messages & Errors";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.ErrorReporter_Load);
            this.ResumeLayout(false);

        }
		#endregion

        private void ErrorReporter_Load(object sender, System.EventArgs e)
        {
        }
    }
}
