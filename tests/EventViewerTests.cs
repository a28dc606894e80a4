using System;
using System.Windows.Forms;
using BASS_22_App;
using BASS_22_GUI_code;
using BASS_Interfaces;
using Xunit;

/// <summary>
/// The event viewer in the program as its start joins it.
/// </summary>
public class EventViewerTests : IDisposable
{
	private ModelFolder folder = new ModelFolder();
	private Form mdi;

	public void Dispose()
	{
		mdi.Close();
		folder.Dispose();
	}

	private void start()
	{
		bassEntryPoint.start();
		mdi = bassEntryPoint.controller.getMDI();
		mdi.Show();
		Application.DoEvents();
	}

	private void send(bassMessage msg, bassMessage.procedure p, string parameter, dataPath source)
	{
		msg.setProcedure(p);
		msg.setProcedureParameter(parameter);
		msg.setSourceDataPath(source);
		bassEntryPoint.controller.accept(msg);
	}

	private ListView events()
	{
		foreach (Form child in mdi.MdiChildren)
			if (child is EventViewer && child.Visible)
				return (ListView)child.Controls["events"];
		return null;
	}

	[Fact]
	public void TheViewerShowsTheEventsStoredSoFarUpToTheConfiguredLimitAndClearsThem()
	{
		System.Xml.XmlNode limit = bassStaticCommon.getBASSConfigDoc().SelectSingleNode("//maxSavedEvents");
		limit.InnerText = "3";
		start();
		limit.InnerText = "100";
		for (int i = 1; i <= 5; i++)
			send(new bassMessage(), bassMessage.procedure.warningReport, "warning " + i, new dataPath());
		Assert.Null(events());

		send(new bassMessage(), bassMessage.procedure.showEventViewer, null, new dataPath());
		ListView list = events();
		Assert.Equal(3, list.Items.Count);
		Assert.Equal("warning 3", list.Items[0].SubItems[1].Text);
		Assert.Equal("warning 5", list.Items[2].SubItems[1].Text);

		list.FindForm().ContextMenu.MenuItems[0].PerformClick();
		Assert.Equal(0, list.Items.Count);
		list.FindForm().Close();
		send(new bassMessage(), bassMessage.procedure.showEventViewer, null, new dataPath());
		Assert.Equal(0, events().Items.Count);
	}

	[Fact]
	public void AnOperationTheDOMManagerRefusesIsReportedInTheViewer()
	{
		start();
		dataPath trout = new dataPath("//bass:directory[@name='fish']/bass:fish[@name='trout.fsh']");
		send(new bassMessage(), bassMessage.procedure.openFile, null, trout);
		send(new bassMessage(), bassMessage.procedure.renameFile, "salmon.fsh", trout.Clone());

		ListView list = events();
		ListViewItem last = list.Items[list.Items.Count - 1];
		Assert.Equal("errorReport", last.Text);
		Assert.Equal("Attempt to rename an open file. Close file first.", last.SubItems[1].Text);
	}
}
