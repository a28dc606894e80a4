using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using BASS_Interfaces;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh copy of the example model folder, the root of the config (bassconfig.xml in a local
/// application data folder of the test run's own).
/// </summary>
public class ModelFolder : IDisposable
{
	private static readonly string home = Path.Combine(Path.GetTempPath(), "bass-test-" + Guid.NewGuid().ToString("N"));
	public readonly string Root;

	static ModelFolder()
	{
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, "appdata"));
		bassMessage.BASSConfigPath = bassStaticCommon.getBASSConfigDocPath();
	}

	public ModelFolder()
	{
		Root = Path.Combine(home, Guid.NewGuid().ToString("N"), "example");
		copy(Path.Combine(Application.StartupPath, "..", "example"), Root);
		config.SelectSingleNode("/bassconfig/bassRoot").InnerText = Root;
		bassStaticCommon.bassRoot = Root;
	}

	/// <summary>
	/// The program's config, that of the test run.
	/// </summary>
	public static System.Xml.XmlDocument config
	{
		get { return bassStaticCommon.getBASSConfigDoc(); }
	}

	public string file(string relative)
	{
		return Path.Combine(Root, relative);
	}

	private static void copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string f in Directory.GetFiles(from))
			File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		foreach (string d in Directory.GetDirectories(from))
			copy(d, Path.Combine(to, Path.GetFileName(d)));
	}

	public void Dispose()
	{
		Directory.Delete(Path.GetDirectoryName(Root), true);
	}
}

/// <summary>
/// An observer that keeps every message the controller broadcasts.
/// </summary>
public class Recorder : IbassMessageReceiver
{
	/// <summary>
	/// Sends a message to the controller, as the parts send theirs.
	/// </summary>
	public static void send(IbassMessageReceiver controller, bassMessage.procedure p, string parameter, dataPath source)
	{
		bassMessage msg = new bassMessage();
		msg.setProcedure(p);
		msg.setProcedureParameter(parameter);
		msg.setSourceDataPath(source);
		controller.accept(msg);
	}

	public readonly ArrayList messages = new ArrayList();

	public void accept(bassMessage msg) { messages.Add(msg); }
	public void handleMessage(bassMessage msg) { accept(msg); }
	public bool isMDI() { return false; }
	public int getFileCode() { return (int)fileCodes.invalidCode; }
	public void CancelClicked() {}
	public dataPath getObserverDataPath() { return null; }

	public bassMessage last(bassMessage.procedure p)
	{
		for (int i = messages.Count - 1; i >= 0; i--)
			if (((bassMessage)messages[i]).getProcedure() == p)
				return (bassMessage)messages[i];
		return null;
	}

	public string[] texts(bassMessage.procedure p)
	{
		ArrayList texts = new ArrayList();
		foreach (bassMessage m in messages)
			if (m.getProcedure() == p)
				texts.Add(m.getProcedureParameter());
		return (string[])texts.ToArray(typeof(string));
	}

	public string[] errors()
	{
		ArrayList texts = new ArrayList();
		foreach (bassMessage m in messages)
			if (m is bassErrorMessage)
				texts.Add(m.getProcedureParameter());
		return (string[])texts.ToArray(typeof(string));
	}
}
