/*
 * Shows events as rows of a three-column list and keeps at most capacity rows by dropping the
 * oldest first. synchronizeEventLog rebuilds the list from a saved collection through the same
 * capped add, and the context menu's Clear empties it.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using BASS_FORM_LIBRARY;
using BASS_Interfaces;

namespace BASS_22_GUI_code
{
	/// <summary>
	/// Form that lists the events: what happened, its details and where.
	/// </summary>
	public class EventViewer : _SuperEditorForm
	{
		private ListView events;
		private ColumnHeader colEvent;
		private ColumnHeader colDetails;
		private ColumnHeader colSource;
		public ContextMenu contextMenu1;
		private MenuItem mnuClear;
		private MenuItem mnuWriteDOM;
		/// <summary>
		/// The most events listed; the oldest goes when a new one would pass it.
		/// </summary>
		private int capacity = 100;

		public EventViewer()
		{
			InitializeComponent();
		}

		public void setCapacity(int maxEvents)
		{
			this.capacity = maxEvents;
		}

		/// <summary>
		/// Lists the stored events, each a string[3] of event, details and source.
		/// </summary>
		public void synchronizeEventLog(ArrayList savedEvents)
		{
			this.events.Items.Clear();
			// Each element must be a string[] or the foreach cast throws; with more saved events
			// than capacity, only the newest capacity of them remain.
			foreach (string[] listItems in savedEvents)
				addEventNotice(listItems);
		}

		public void addEventNotice(string[] listItems)
		{
			// At capacity 100 with 100 rows, row 0 goes and the new row is appended, so the count
			// stays 100.
			if (this.events.Items.Count >= capacity)
				this.events.Items.RemoveAt(0);
			this.events.Items.Add(new ListViewItem(listItems));
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.events = new System.Windows.Forms.ListView();
			this.colEvent = new System.Windows.Forms.ColumnHeader();
			this.colDetails = new System.Windows.Forms.ColumnHeader();
			this.colSource = new System.Windows.Forms.ColumnHeader();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.mnuClear = new System.Windows.Forms.MenuItem();
			this.mnuWriteDOM = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// events
			// 
			this.events.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.colEvent,
				this.colDetails,
				this.colSource});
			this.events.Dock = System.Windows.Forms.DockStyle.Fill;
			this.events.FullRowSelect = true;
			this.events.Name = "events";
			this.events.TabIndex = 0;
			this.events.View = System.Windows.Forms.View.Details;
			this.events.ContextMenu = this.contextMenu1;
			// 
			// colEvent
			// 
			this.colEvent.Text = "Event";
			this.colEvent.Width = 160;
			// 
			// colDetails
			// 
			this.colDetails.Text = "Details";
			this.colDetails.Width = 420;
			// 
			// colSource
			// 
			this.colSource.Text = "Source";
			this.colSource.Width = 200;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuClear,
				this.mnuWriteDOM});
			// 
			// mnuClear
			// 
			this.mnuClear.Index = 0;
			this.mnuClear.Text = "Clear";
			this.mnuClear.Click += new System.EventHandler(this.mnuClear_Click);
			// 
			// mnuWriteDOM
			// 
			this.mnuWriteDOM.Index = 1;
			this.mnuWriteDOM.Text = "Write BASS DOM...";
			// 
			// EventViewer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(800, 300);
			this.ContextMenu = this.contextMenu1;
			this.Controls.Add(this.events);
			this.Name = "EventViewer";
			this.Text = "Event Viewer";
			this.ResumeLayout(false);
		}
		#endregion

		private void mnuClear_Click(object sender, System.EventArgs e)
		{
			this.events.Items.Clear();
		}
	}
}
