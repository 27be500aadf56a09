/*
 * Checks CsvParser on in-memory text: ParseCSV building a new DataTable, and LoadCSVIntoTable
 * filling a table whose columns are already set.
 */
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Lorvator.Plugins.CSV.Tests
{
	public class CsvParserTests
	{
		static string[][] Rows(DataTable table)
		{
			return table.Rows.Cast<DataRow>().Select(row => row.ItemArray.Select(cell => cell as string).ToArray()).ToArray();
		}

		[Fact]
		public void ParseCsvReadsQuotesSeparatorsAndShortRows()
		{
			string csv = "h1,h2,h3\n  \"a,\"\"b\"\"\" ,c\td\nshort\n";

			DataTable table = new CsvParser().ParseCSV(new StringReader(csv), true, new[] { "Name" });

			// Column names come from the given list, the rest are numbered, and the header row is
			// not kept as data.
			Assert.Equal(new[] { "Name", "Column1", "Column2" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
			// Blanks before the opening quote are dropped, the one after the closing quote is
			// kept, a tab also separates cells, and missing cells are null.
			Assert.Equal(new[] { new[] { "a,\"b\" ", "c", "d" }, new[] { "short", null, null } }, Rows(table));
			Assert.Null(new CsvParser().ParseCSV(new StringReader(""), true, null));
		}

		[Fact]
		public void LoadCsvIntoTableNumbersRowsSkipsColumnsAndTakesTheRemoteId()
		{
			string csv = "a,b,c\n1,2,3\n4,5,6\n";
			DataTable numbered = new DataTable();
			DataTable remote = new DataTable();
			numbered.Columns.Add("N");
			numbered.Columns.Add("A");
			numbered.Columns.Add("C");
			remote.Columns.Add("Rid");
			remote.Columns.Add("A");

			new CsvParser().LoadCSVIntoTable(numbered, true, new StringReader(csv), new ArrayList { 1 }, 0);
			new CsvParser().LoadCSVIntoTable(remote, true, new StringReader(csv), new ArrayList { 1 }, 2);

			// With 0 each row is numbered from 1 into the first column; with 2 the third CSV
			// column goes first; column 1 is skipped in both.
			Assert.Equal(new[] { new[] { "1", "1", "3" }, new[] { "2", "4", "6" } }, Rows(numbered));
			Assert.Equal(new[] { new[] { "3", "1" }, new[] { "6", "4" } }, Rows(remote));
			Assert.ThrowsAny<System.ArgumentException>(() => new CsvParser().LoadCSVIntoTable(remote, true, new StringReader(csv), null, 0));
		}
	}
}
