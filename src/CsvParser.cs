using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Text;

namespace Lorvator.Plugins.CSV
{
	public class CsvParser
	{
		/// <summary>
		/// Reads one character at a time from a 4096-char buffer. Comma and tab both end a field,
		/// so either separator, or a mix of both, is accepted.
		/// </summary>
		class CsvStream
		{
			private		TextReader		stream;
			private		bool			EOS = false;
			private		bool			EOL = false;
			private		char[]			buffer = new char[4096];
			private		long			remotecounter;
			private		int				pos = 0;
			private		int				length = 0;

			public CsvStream(TextReader s)
			{
				stream = s;
				remotecounter = 1;
			}

			public string [] GetNextRow(ArrayList skip, int remoteID)
			{
				return GetNextRow(false, skip, remoteID);
			}

			/// <summary>
			/// With bInsertBlank each row starts with a running number from 1. A non-zero remoteID
			/// replaces it with that source column. skip lists source column indexes to leave out
			/// and must hold boxed ints, since Contains compares with Equals.
			/// </summary>
			public string [] GetNextRow(bool bInsertBlank, ArrayList skip, int remoteID)
			{
				ArrayList row = new ArrayList();

				if(bInsertBlank)
				{
					row.Add(remotecounter.ToString());
					remotecounter ++;

				}
				int		i=0;

				while (true)
				{
					string item = GetNextItem();
					if (item == null)
					{

						// A row holding only the running number means no field was read, so it is
						// reported as end of input.
						if(bInsertBlank && (row.Count == 1))
							return (null);
						if(row.Count == 0)
							return(null);
						else
							return((string[]) row.ToArray(typeof(string)));
					}

					if (skip != null) 
					{
						if (! skip.Contains(i)) 
						{
							// i counts every source column, skipped ones included. row[0] exists
							// here only when bInsertBlank added it.
							if(remoteID != 0 &&  remoteID == i)// field selected to be remote ID in mapping dialog
								row[0] = item;
						    else
								row.Add(item);
						}
						i++;
					}
					else
					{
						row.Add(item);
					}

   				}
			}

			/// <summary>
			/// Returns null once after each line break to end the row, and at end of input when
			/// nothing is pending. Example: `  "a,""b""" ,c` gives `a,"b" ` and `c`.
			/// </summary>
			private string GetNextItem()
			{
				if (EOL)
				{
					EOL = false;
					return(null);
				}

				bool	inQuotes = false;
				bool	leading = true;
				bool	inTrailingSpaces = false;
				StringBuilder	item = new StringBuilder();

				while(true)
				{
					char	ch = GetNextChar(true);

					if (EOS) 
					{
						if (item.Length > 0) 
						{
							return item.ToString();
						}
						else 
						{
							return(null);
						}
					}

					if (inTrailingSpaces || ! inQuotes)
					{
						if (ch == ',' || ch == '\t') 
						{
							return item.ToString();
						}
					}

					if (leading || inTrailingSpaces || !inQuotes)
					{
						if ((ch == '\n') || (ch == '\r'))
						{
							EOL = true;
							if (ch == '\r' && GetNextChar(false) == '\n') 
							{
								GetNextChar(true);
							}
							return item.ToString();
						}
					}

					if (leading) 
					{
						if (ch == ' ')		//eat white space
						{
							continue;
						}
					}

					if(leading && ch =='"')
					{
						inQuotes = true;
						leading = false;
					}
					else 
					{
						if (leading) 
						{
							leading = false;
							item.Append(ch);
						}
						else if (ch == '"' && inQuotes) 
						{
							// Peek first: a doubled quote is one literal quote, anything else
							// closes the quoting.
							ch = GetNextChar(false);
							if (ch == '"') 
							{
								item.Append(GetNextChar(true));
							} 
							else 
							{
								inTrailingSpaces = true;
							}
						}
						else 
						{
							item.Append(ch);
						}
					}
				}
			}

			/// <summary>
			/// At end of input this returns '\0' and sets EOS, so callers test EOS rather than the
			/// character.
			/// </summary>
			private char			GetNextChar(bool eat)
			{
				if (pos >= length) 
				{	//out of the buffer read the next one
					length = stream.ReadBlock(buffer, 0, buffer.Length);
					if (length == 0) 
					{
						EOS = true;
						return '\0';
					}
					pos = 0;
				}
				if (eat)
					return (buffer[pos++]);
				else
					return(buffer[pos]);
			}



		}

		/// <summary>
		/// Returns null for empty input. With FirstRowHeader the first row is dropped and not used
		/// for names. Headers names the leading columns.
		/// </summary>
		public  DataTable ParseCSV(TextReader stream, bool FirstRowHeader, string []Headers) 
		{
			DataTable table = new DataTable();
			CsvStream	tstream = new CsvStream(stream);
			string []	row;

			//*************
			// Get first row.  Skip over column header if needed.
			//*************
			row = tstream.GetNextRow(null, 0);
			if(row == null)     // empty file
				return null;
			if(FirstRowHeader) 
			{
				row = tstream.GetNextRow(null, 0);
			}

			// If number of columns is not known, it must be determined
			// by loading the complete CSV.
			// When using FirstRowHeader, it is possible for the header to be
			// a shorter row than some or all of the rows.

			//*************
			// Create columns for all of our headers, if any.
			// Check the number of columns for every row.
			// This is necessary for shorter Header rows.
			// 
			// Assist column naming by specifying Headers first.
			//*************

			if(Headers != null) 
			{
				foreach (string s in Headers)
					table.Columns.Add(s, typeof(string));
			}

			//*************
			// Add all other rows to the DataTable
			//*************

			while(row != null) 
			{
				// Rows.Add throws when given more values than columns, so columns are added first.
				// Shorter rows leave the remaining cells empty.
				while(row.Length > table.Columns.Count) 
				{
					table.Columns.Add(GetNextColumnHeader(table), typeof(string));
				}
				table.Rows.Add(row);
				row = tstream.GetNextRow(null, 0);
            }

			return table;
		}

		/// <summary>
		/// Picks the first unused name from Column1 upward. With Headers {"Column1","Name"} the
		/// next one is Column2.
		/// </summary>
		private static string GetNextColumnHeader(DataTable table)
		{
			int i = 1;
			string s;
			do 
			{
				s = "Column" + (i++);
			} while (table.Columns.Contains(s));

			return(s);
		}
	

	/// <summary>
	/// The table needs a column for the running number plus every kept column. Any exception is
	/// traced and thrown on to the caller, and rows added so far stay.
	/// </summary>
	public void LoadCSVIntoTable(DataTable table, bool FirstRowHeader, TextReader stream, ArrayList Skip, int remoteCol)
	{
		try
		{
			CsvStream s = new CsvStream(stream);

			if(FirstRowHeader)
				s.GetNextRow(false, null, remoteCol);

			string []		row = s.GetNextRow(true, Skip, remoteCol);

			if(row == null)
				return;

			while(row != null)
			{
				table.Rows.Add(row);
				row = s.GetNextRow(true, Skip, remoteCol);
			}
		}
		catch (Exception e)
		{
			Trace.WriteLine(e.ToString());
			throw;
		}
    }
}
}
