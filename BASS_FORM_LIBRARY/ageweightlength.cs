using System;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// A kind of size class (age, weight or length) with the one-letter name the input files use.
	/// </summary>
	public class ageweightlength
	{
		private string longName;
		private string shortName;

		public ageweightlength(string longName, string shortName)
		{
			this.longName = longName;
			this.shortName = shortName;
		}

		public string LongName
		{
			get { return longName; }
		}

		public string ShortName
		{
			get { return shortName; }
		}
	}
}
