/*
 * Checks the event viewer inside a Program made in each test with using, so the program is
 * disposed even when an assert fails. Messages are sent before or after the viewer opens, and then
 * its events list is read; events gives null while no viewer window is open.
 */
using System;
using System.Windows.Forms;
using BASS_22_App;
using BASS_22_GUI_code;
using BASS_Interfaces;
using Xunit;

/// <summary>
/// The event viewer in the program as its start joins it.
/// </summary>
public class EventViewerTests
{
	private static ListView events(Program program)
	{
		EventViewer viewer = program.window<EventViewer>();
		return viewer == null ? null : (ListView)viewer.Controls["events"];
	}

	[Fact]
	public void TheViewerShowsTheEventsStoredSoFarUpToTheConfiguredLimitAndClearsThem()
	{
		System.Xml.XmlNode limit = ModelFolder.config.SelectSingleNode("//maxSavedEvents");
		// Set to 3 only while the Program is built and back to 100 right after, so seeing 3 items
		// shows the limit is read at start.
		limit.InnerText = "3";
		using (Program program = new Program())
		{
			limit.InnerText = "100";
			for (int i = 1; i <= 5; i++)
				program.send(bassMessage.procedure.warningReport, "warning " + i, new dataPath());
			// Five warnings are stored while no viewer window exists.
			Assert.Null(events(program));

			// Opening the viewer lists only the newest three: warnings 3 to 5, oldest first.
			program.mdi.Menu.MenuItems[1].MenuItems[1].PerformClick();
			ListView list = events(program);
			Assert.Equal(3, list.Items.Count);
			Assert.Equal("warning 3", list.Items[0].SubItems[1].Text);
			Assert.Equal("warning 5", list.Items[2].SubItems[1].Text);

			// The first context menu item clears the list; after close and reopen it is still
			// empty, so clearing also drops the stored events.
			list.FindForm().ContextMenu.MenuItems[0].PerformClick();
			Assert.Equal(0, list.Items.Count);
			list.FindForm().Close();
			program.mdi.Menu.MenuItems[1].MenuItems[1].PerformClick();
			Assert.Equal(0, events(program).Items.Count);
		}
	}

	[Fact]
	public void AnOperationTheDOMManagerRefusesIsReportedInTheViewer()
	{
		using (Program program = new Program())
		{
			dataPath trout = new dataPath("//bass:directory[@name='fish']/bass:fish[@name='trout.fsh']");
			program.send(bassMessage.procedure.openFile, null, trout);
			// Renaming trout while it is open is refused, and the refusal is the viewer's newest
			// item.
			program.send(bassMessage.procedure.renameFile, "salmon.fsh", trout.Clone());

			ListView list = events(program);
			ListViewItem last = list.Items[list.Items.Count - 1];
			Assert.Equal("errorReport", last.Text);
			Assert.Equal("Attempt to rename an open file. Close file first.", last.SubItems[1].Text);
		}
	}
}
