// Stand-in for OutputClient.exe, the external output analyzer (stubs/, see README): it reads the
// model output named on its command line and shows what it holds.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace OutputClient
{
	/// <summary>
	/// OutputClient.exe "project.xml": the species, chemicals and days of the output, and the
	/// last day's fish of each species.
	/// </summary>
	public class OutputClientStandIn : Form
	{
		public OutputClientStandIn(string path)
		{
			Label report = new Label();
			report.Dock = DockStyle.Fill;
			report.Font = new Font(FontFamily.GenericMonospace, 9);
			report.Text = describe(path.Replace('\\', '/'));
			Text = "Output Analyzer";
			Controls.Add(report);
			ClientSize = new Size(480, 300);
		}

		private static string describe(string path)
		{
			XmlDocument output = new XmlDocument();
			try
			{
				output.Load(path);
			}
			catch (Exception e)
			{
				return path + ": " + e.Message;
			}
			string days = output.DocumentElement.GetAttribute("days");
			string text = path + "\r\n\r\ndays: " + days + "\r\nchemicals:";
			foreach (XmlElement chemical in output.SelectNodes("/bassOutput/chemical"))
				text += " " + chemical.GetAttribute("name");
			text += "\r\n\r\nfish on the last day:";
			foreach (XmlElement species in output.SelectNodes("/bassOutput/species"))
			{
				double fish = 0;
				foreach (XmlElement record in output.SelectNodes("/bassOutput/record[@day='" + days + "' and @species='" + species.GetAttribute("id") + "']"))
					fish += XmlConvert.ToDouble(record.GetAttribute("population"));
				text += "\r\n  " + species.GetAttribute("name") + ": " + fish;
			}
			return text;
		}

		[STAThread]
		public static void Main(string[] args)
		{
			Application.Run(new OutputClientStandIn(args.Length > 0 ? args[0] : ""));
		}
	}
}
