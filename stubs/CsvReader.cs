// Stand-in for the DataStreams CSV reader (DataStreams.Csv.CsvReader): hands the parsing on to
// CsvHelper's CsvParser.
using System;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace DataStreams.Csv
{
	public class CsvReader : IDisposable
	{
		private readonly StreamReader stream;
		private CsvParser parser;
		private string[] record = new string[0];

		public CsvReader(string fileName)
		{
			stream = new StreamReader(fileName);
		}

		/// <summary>Read when the first record is read, so it is set before that.</summary>
		public CsvSettings Settings { get; } = new CsvSettings();

		public string[] Headers { get; private set; }

		/// <summary>The cells of the current record; after the last record, of that record.</summary>
		public int ColumnCount
		{
			get { return record.Length; }
		}

		public string this[int i]
		{
			get { return i < record.Length ? record[i] : ""; }
		}

		public void ReadHeaders()
		{
			ReadRecord();
			Headers = record;
		}

		public bool ReadRecord()
		{
			if (parser == null)
			{
				CsvConfiguration config = new CsvConfiguration(CultureInfo.InvariantCulture);
				config.Delimiter = Settings.Delimiter.ToString();
				// Bad quoting is read as it stands, as a file tried with the wrong delimiter has it.
				config.BadDataFound = null;
				parser = new CsvParser(stream, config);
			}
			if (!parser.Read())
				return false;
			record = parser.Record;
			return true;
		}

		public void Close()
		{
			Dispose();
		}

		public void Dispose()
		{
			if (parser != null)
				parser.Dispose();
			stream.Dispose();
		}
	}

	public class CsvSettings
	{
		public char Delimiter = ',';
	}
}
