/*
 * Shows a borderless, centered startup window that also serves as the shared loading-feedback
 * target while it is open. The constructor saves the current bassStaticCommon.commonfeedBack and
 * installs itself in its place. The Closing handler restores the saved target and clears
 * splashScreenVisible, so the two steps must stay paired. Each parsing callback shows the current
 * file name in the loading label.
 */
using BASS_Interfaces;
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace BASS_22_GUI_code
{
	/// <summary>
	/// Startup screen that also receives file-loading feedback.
	/// </summary>
	public class SplashScreen : System.Windows.Forms.Form, iBASSFeedback
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label Ea;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label lblReleaseDate;
		private System.Windows.Forms.Label lblLoading;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public System.Windows.Forms.Button butClose;
		public System.Windows.Forms.Label lblInternalVersion;
		/// <summary>
		/// Where file-loading feedback went before this screen took it; it goes back there when
		/// the screen closes.
		/// </summary>
		private iBASSFeedback previousFeedback;


		public SplashScreen()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Registers this form as the shared feedback target, so parsing progress is shown
			// here.
			bassStaticCommon.splashScreenVisible = true;
			// The current target is saved before the swap; reversing these lines would save this
			// form and restore it again on close.
			previousFeedback = bassStaticCommon.commonfeedBack;
			bassStaticCommon.commonfeedBack = this;
			// The window title comes from the heading label.
			Text = label1.Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer components are released on an explicit dispose; the base call runs
			// in both cases.
			if( disposing )
			{
				if(components != null)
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
			ResourceManager resources = new System.Resources.ResourceManager(typeof(SplashScreen));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblInternalVersion = new System.Windows.Forms.Label();
			this.butClose = new System.Windows.Forms.Button();
			this.lblLoading = new System.Windows.Forms.Label();
			this.lblReleaseDate = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.Ea = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.ClientSize = new System.Drawing.Size(536, 312);
			this.Text = "BASS 2.2";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ShowInTaskbar = false;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SplashScreen_Closing);
			this.Load += new System.EventHandler(this.SplashScreen_Load);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SplashScreen";
			
			this.pictureBox1.Location = new System.Drawing.Point(16, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(296, 160);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(312, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 32);
			this.label1.TabIndex = 1;
			this.label1.Text = "BASS ver. 2.2";
			
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Controls.Add(this.lblInternalVersion);
			this.panel1.Controls.Add(this.butClose);
			this.panel1.Controls.Add(this.lblLoading);
			this.panel1.Controls.Add(this.lblReleaseDate);
			this.panel1.Controls.Add(this.label9);
			this.panel1.Controls.Add(this.label8);
			this.panel1.Controls.Add(this.label7);
			this.panel1.Controls.Add(this.label6);
			this.panel1.Controls.Add(this.Ea);
			this.panel1.Controls.Add(this.label5);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Controls.Add(this.label1);
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Location = new System.Drawing.Point(8, 8);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(520, 296);
			this.panel1.TabIndex = 2;
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			
			
			this.lblInternalVersion.Location = new System.Drawing.Point(320, 192);
			this.lblInternalVersion.Name = "lblInternalVersion";
			this.lblInternalVersion.Size = new System.Drawing.Size(176, 16);
			this.lblInternalVersion.TabIndex = 15;
			this.lblInternalVersion.Text = "Internal Version mv2.2gv2.2b4";
			this.lblInternalVersion.Visible = false;
			
			this.butClose.Location = new System.Drawing.Point(336, 224);
			this.butClose.Name = "butClose";
			this.butClose.Size = new System.Drawing.Size(120, 24);
			this.butClose.TabIndex = 14;
			this.butClose.Text = "Close";
			this.butClose.Visible = false;
			this.butClose.Click += new System.EventHandler(this.butClose_Click);
			
			this.lblLoading.Location = new System.Drawing.Point(16, 264);
			this.lblLoading.Name = "lblLoading";
			this.lblLoading.Size = new System.Drawing.Size(456, 24);
			this.lblLoading.TabIndex = 13;
			
			this.lblReleaseDate.Location = new System.Drawing.Point(320, 168);
			this.lblReleaseDate.Name = "lblReleaseDate";
			this.lblReleaseDate.Size = new System.Drawing.Size(152, 16);
			this.lblReleaseDate.TabIndex = 12;
			this.lblReleaseDate.Text = "Released:  08/29/2005";
			
			this.label9.Location = new System.Drawing.Point(16, 240);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(288, 16);
			this.label9.TabIndex = 11;
			this.label9.Text = "Contact:  Northwind Model Administrator (555) 010 0100";
			
			this.label8.Location = new System.Drawing.Point(16, 224);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(288, 16);
			this.label8.TabIndex = 10;
			this.label8.Text = "Northwind Public Institute";
			
			this.label7.Location = new System.Drawing.Point(16, 208);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(288, 16);
			this.label7.TabIndex = 9;
			this.label7.Text = "Northwind Science Directorate";
			
			this.label6.Location = new System.Drawing.Point(16, 192);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(288, 16);
			this.label6.TabIndex = 8;
			this.label6.Text = "Northwind Modeling Center";
			
			this.Ea.Location = new System.Drawing.Point(16, 176);
			this.Ea.Name = "Ea";
			this.Ea.Size = new System.Drawing.Size(288, 16);
			this.Ea.TabIndex = 7;
			this.Ea.Text = "Northwind Ecology Group";
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label5.Location = new System.Drawing.Point(320, 112);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(152, 24);
			this.label5.TabIndex = 6;
			this.label5.Text = "Simulator";
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(320, 88);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(152, 24);
			this.label4.TabIndex = 5;
			this.label4.Text = "System";
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(320, 64);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(152, 24);
			this.label3.TabIndex = 4;
			this.label3.Text = "Aquatic";
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(320, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(152, 24);
			this.label2.TabIndex = 3;
			this.label2.Text = "Bioaccumulation and";
			this.Controls.Add(this.panel1);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void SplashScreen_Load(object sender, System.EventArgs e)
		{
			// Loads the picture from the startup folder; the copy keeps it once the file is closed.
			// A missing file throws during Load.
			System.IO.FileStream fileStream = new System.IO.FileStream(Application.StartupPath + @"\lmbass_sm_rt.jpg",System.IO.FileMode.Open);
			// new Bitmap copies the decoded image, so the image stays usable after the stream is
			// closed below.
			Image imger = new Bitmap(Image.FromStream(fileStream));
			pictureBox1.Image =imger;
			fileStream.Flush ();
			fileStream.Close();
			pictureBox1.Image = imger;
		}

		/// <summary>
		/// Hands feedback back to the earlier target, so messages sent after closing do not reach
		/// this closed form.
		/// </summary>
		private void SplashScreen_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bassStaticCommon.splashScreenVisible = false;
			bassStaticCommon.commonfeedBack = previousFeedback;
		}

		private void textBox1_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		#region iBASSFeedback Members

		/// <summary>
		/// Does nothing, so the last file name stays shown until the form closes.
		/// </summary>
		public void feedbackFinished()
		{
		}

		/// <summary>
		/// A null filename shows as empty text, because it is joined to an empty string.
		/// </summary>
		public void sendParsingFeedback(string filename)
		{
			// DoEvents lets the label repaint while loading continues on the UI thread.
			lblLoading.Text = "" + filename;
			System.Windows.Forms.Application.DoEvents();
		}

		public void setStatusBar()
		{

		}

		#endregion

		private void panel1_Paint(object sender, PaintEventArgs e)
		{
		
		}

		/// <summary>
		/// The button is hidden by default and only closes the form when shown.
		/// </summary>
		private void butClose_Click(object sender, System.EventArgs e)
		{
			// Close raises the Closing event, which restores the earlier feedback target.
			this.Close();
		}


	}
}
