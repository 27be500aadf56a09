// Stand-in for the host program's Lorvator.Languages: reads the host's language file, a CSV of
// id,text rows, and gives the text of each id.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CsvHelper;

namespace Lorvator.Languages
{
	public class ReadCsv
	{
		private readonly Dictionary<int, string> texts = new Dictionary<int, string>();

		/// <summary>True when the language file last read is English.csv.</summary>
		public static bool IsEnglish { get; private set; }

		public void ReadFile(string path)
		{
			texts.Clear();
			using (CsvParser parser = new CsvParser(new StreamReader(path), CultureInfo.InvariantCulture))
			{
				while (parser.Read())
					texts[int.Parse(parser[0], CultureInfo.InvariantCulture)] = parser[1];
			}
			IsEnglish = Path.GetFileName(path) == "English.csv";
		}

		public string GetStringID(int id)
		{
			string text;
			return texts.TryGetValue(id, out text) ? text : "";
		}

		public string this[int id]
		{
			get { return GetStringID(id); }
		}
	}

	/// <summary>Ids of rows of the language file.</summary>
	public static class Strings
	{
		public static class Error
		{
			public const int Title = 900;
			public const int PidMustBeNumeric = 901;
		}

		public static class Request
		{
			public const int Rid = 902;
		}
	}
}
