// Stand-in for the BASS simulation model (bass.exe), which cannot be had here (stubs/, see
// README). It reads the project the way the model's users write it and writes what the model
// writes: with -w the message file only, otherwise also the summary (.bss) and the output (.xml)
// that the plot window reads. Its numbers are no simulation, but they come from the input.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

namespace BASS_Model
{
	/// <summary>
	/// bass.exe -i "project.prj" [-w] [options], run in the model folder.
	/// </summary>
	public class ModelStandIn
	{
		private static ArrayList errors = new ArrayList();
		private static ArrayList warnings = new ArrayList();
		private static ArrayList species = new ArrayList();
		private static ArrayList chemicals = new ArrayList();
		private static int days = 365;
		private static double exposure = 1.0;

		public static int Main(string[] args)
		{
			string project = null;
			bool validateOnly = false;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "-i" && i + 1 < args.Length)
					project = args[++i].Replace('\\', '/');
				else if (args[i] == "-w")
					validateOnly = true;
			}
			if (project == null || !project.ToLower().EndsWith(".prj"))
			{
				Console.Error.WriteLine("usage: bass -i \"project.prj\" [-w]");
				return 2;
			}
			string baseName = project.Substring(0, project.Length - 4);
			if (File.Exists(project))
				readFile(project, Path.GetDirectoryName(Path.GetFullPath(project)));
			else
				errors.Add("ERROR: project file " + project + " not found");

			StringBuilder msg = new StringBuilder("BASS model stand-in, project " + project + "\n");
			foreach (string line in errors)
				msg.Append(line + "\n");
			foreach (string line in warnings)
				msg.Append(line + "\n");
			msg.Append("species: " + String.Join(", ", (string[])species.ToArray(typeof(string))) + "\n");
			msg.Append("chemicals: " + String.Join(", ", (string[])chemicals.ToArray(typeof(string))) + "\n");
			msg.Append("days: " + days + "\nEOF\n");
			try
			{
				File.WriteAllText(baseName + ".msg", msg.ToString());
			}
			catch (IOException e)
			{
				Console.Error.WriteLine(e.Message);
				return 3;
			}
			if (!validateOnly && errors.Count == 0)
				writeOutput(baseName);
			return errors.Count;
		}

		/// <summary>
		/// Reads one input file: its includes (which must exist), the species, chemicals and
		/// simulation length it names, and the data files it refers to with file(...).
		/// </summary>
		private static void readFile(string path, string projectDir)
		{
			string[] lines = File.ReadAllLines(path);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Split('!')[0].Trim().ToLower();
				if (line.StartsWith("#"))
				{
					string quoted = line.IndexOf("'") < 0 && i + 1 < lines.Length ? lines[i + 1].ToLower() : line;
					string[] parts = quoted.Split('\'');
					if (parts.Length < 3)
						errors.Add("ERROR: include without a quoted file name in " + Path.GetFileName(path));
					else if (find(parts[1], projectDir) == null)
						errors.Add("ERROR: included file " + parts[1] + " not found (" + Path.GetFileName(path) + ")");
					else
						readFile(find(parts[1], projectDir), projectDir);
					continue;
				}
				if (!line.StartsWith("/"))
					continue;
				string[] words = line.Substring(1).Split(new char[] {' ', '\t'}, 2, StringSplitOptions.RemoveEmptyEntries);
				string values = words.Length > 1 ? words[1] : "";
				if (words.Length == 0)
					continue;
				if (words[0] == "common_name" && !species.Contains(values))
					species.Add(values);
				else if (words[0] == "chemical")
				{
					foreach (string c in values.Split(';'))
						if (c.Trim().Length > 0 && !chemicals.Contains(c.Trim()))
							chemicals.Add(c.Trim());
				}
				else if (words[0] == "length_of_simulation")
					days = (int)(number(values, 365) * (values.IndexOf("[y") >= 0 ? 365 : 1));
				else if (words[0] == "exposure")
					exposure = number(values, 1.0);
				int start = values.IndexOf("file(");
				if (start >= 0 && values.IndexOf(")", start) > start)
				{
					string data = values.Substring(start + 5, values.IndexOf(")", start) - start - 5).Trim('\'', '"');
					if (!File.Exists(Path.Combine(Path.GetDirectoryName(path), data)) && !File.Exists(Path.Combine(projectDir, data)))
						warnings.Add("WARNING: data file " + data + " named in " + Path.GetFileName(path) + " not found");
				}
			}
		}

		/// <summary>
		/// An included file is looked for in the project's folder, then in the folder of its kind.
		/// </summary>
		private static string find(string name, string projectDir)
		{
			if (File.Exists(Path.Combine(projectDir, name)))
				return Path.Combine(projectDir, name);
			string kind = name.EndsWith(".cmm") ? "community" : name.EndsWith(".prp") ? "property" : name.EndsWith(".fsh") ? "fish" : "";
			if (kind != "" && File.Exists(Path.Combine(kind, name)))
				return Path.Combine(kind, name);
			return null;
		}

		/// <summary>
		/// The first number after an '=' in a command's values.
		/// </summary>
		private static double number(string values, double otherwise)
		{
			int equals = values.IndexOf('=');
			if (equals < 0)
				return otherwise;
			string text = values.Substring(equals + 1).Split(';', ' ')[0];
			double value;
			return Double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : otherwise;
		}

		/// <summary>
		/// Two cohorts of every species for every day: they grow, thin out and take up each
		/// chemical in proportion to the exposure.
		/// </summary>
		private static void writeOutput(string baseName)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<bassOutput days=\"" + days + "\">\n");
			StringBuilder bss = new StringBuilder("BASS model stand-in summary\nsimulated days: " + days + "\n");
			for (int s = 0; s < species.Count; s++)
				xml.Append("  <species id=\"" + (s + 1) + "\" name=\"" + species[s] + "\"/>\n");
			for (int k = 0; k < chemicals.Count; k++)
				xml.Append("  <chemical id=\"" + (k + 1) + "\" name=\"" + chemicals[k] + "\"/>\n");
			xml.Append("  <units variable=\"dry_weight\" value=\"g\"/>\n  <units variable=\"population\" value=\"fish\"/>\n  <units variable=\"concentration\" value=\"ug/g\"/>\n");
			for (int day = 1; day <= days; day++)
				for (int s = 0; s < species.Count; s++)
					for (int cohort = 1; cohort <= 2; cohort++)
					{
						double weight = (s + cohort) * (1.0 + (double)day / days);
						double population = Math.Round(100.0 / cohort * Math.Exp(-(double)day / days), 3);
						xml.Append(String.Format(c, "  <record day=\"{0}\" species=\"{1}\" cohort=\"{2}\" population=\"{3}\" dry_weight=\"{4}\">",
							day, s + 1, cohort, population, weight));
						for (int k = 0; k < chemicals.Count; k++)
							xml.Append(String.Format(c, "<body chemical=\"{0}\" concentration=\"{1}\"/>", k + 1, exposure * (k + 1) * cohort * day / days));
						xml.Append("</record>\n");
						if (day == days)
							bss.Append(String.Format(c, "{0} cohort {1}: dry weight {2:0.###} g, {3} fish\n", species[s], cohort, weight, population));
					}
			xml.Append("</bassOutput>\n");
			File.WriteAllText(baseName + ".xml", xml.ToString());
			File.WriteAllText(baseName + ".bss", bss.ToString());
		}
	}
}
