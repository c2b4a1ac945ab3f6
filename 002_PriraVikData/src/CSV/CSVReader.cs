namespace PriraVik.Data.CSV
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using PriraVik.Data.CSV.Events;
	using PriraVik.Data.CSV.Exceptions;

	/// <summary>
	/// Class that parses a stream for a CSV file.
	/// </summary>
	public class CSVReader : IDisposable
	{
		#region Included Vars.

		/// <summary>
		/// The reader this class will read from.
		/// </summary>
		private TextReader _reader;
		/// <summary>
		/// The current row of fields.
		/// </summary>
		private List<string> _currentRowFields;

		/// <summary>
		/// The row read in as a single string
		/// </summary>
		private string _fullRow;

		/// <summary>
		/// Contains all the ParseErrorEvent handlers.
		/// </summary>
		private EventHandler<ParseErrorEventArgs> _parseErrorEvent;

		/// <summary>
		/// A list containing all the delimeter indices.
		/// </summary>
		private List<int> _delimIndicies = new List<int>(120);

		/// <summary>
		/// Contains all the quote delimiters
		/// </summary>
		private List<int> _quoteIndices = new List<int>(240);
		/// <summary>
		/// Separates fields; when _quote is null the row is split on every occurrence of this
		/// character.
		/// </summary>
		private char _delimiter;
		/// <summary>
		/// Null means fields are unquoted and rows are split directly; otherwise only delimiters
		/// between a closing and an opening quote are kept.
		/// </summary>
		private char? _quote;
		/// <summary>
		/// Starts at -1 and is advanced once per ReadNextRecord call, so skipped malformed lines do
		/// not advance it.
		/// </summary>
		private int _currentRecordIndex;
		//this stores the index that the data reader is pointed at. _currentLineIndex is relative to the start of the file stream.
		private int _currentLineIndex;

		#endregion

		/// <summary>
		/// Initializes a new CSVReader.
		/// </summary>
		/// <param name="stream">Reader that will be processed.</param>
		/// <param name="delimiter">Character that seperates values in a CSV file.</param>		
		/// <param name="quote">Character that quotes values in a CSV file. 
		/// Set to Null if the file isn't quoted. 
		/// Setting it to null will most likely speed up the stream if it's not needed.</param>
		public CSVReader(TextReader stream, char delimiter, char? quote)
		{
			_reader = stream;
			
			//we set this to -1 because each call to read will increment the index. If we are at the start and call Read then index = 0.
			_currentLineIndex = _currentRecordIndex = -1;

			//Initialize the List.
			//Most likely, there won't be any more than 120
			//fields per record. Even if there is more than
			//120 fields, the list will grow exponentially as
			//needed.
			_currentRowFields = new List<string>(120);

			_delimiter = delimiter;
			_quote = quote;
		}

		#region Events

		/// <summary>
		/// Event that is raised when a parsing error is found. (Ex: mis-quoted data)
		/// </summary>
		public event EventHandler<ParseErrorEventArgs> OnParseError
		{
			add
			{
				// Lock-free subscribe: retries the combine until no other thread has changed the
				// handler list between the read and the exchange.
				EventHandler<ParseErrorEventArgs> parseErrorEvent = _parseErrorEvent;
				EventHandler<ParseErrorEventArgs> eventToAdd;
				do
				{
					eventToAdd = parseErrorEvent;
					parseErrorEvent = System.Threading.Interlocked.CompareExchange
						(ref _parseErrorEvent, (EventHandler<ParseErrorEventArgs>)Delegate.Combine(eventToAdd, value), parseErrorEvent);
				} while (parseErrorEvent != eventToAdd);
			}
			remove
			{
				// Lock-free unsubscribe with the same retry loop as add.
				EventHandler<ParseErrorEventArgs> parseErrorEvent = _parseErrorEvent;
				EventHandler<ParseErrorEventArgs> eventToRemove;
				do
				{
					eventToRemove = parseErrorEvent;
					parseErrorEvent = System.Threading.Interlocked.CompareExchange
						(ref _parseErrorEvent, (EventHandler<ParseErrorEventArgs>)Delegate.Remove(eventToRemove, value), parseErrorEvent);
				} while (parseErrorEvent != eventToRemove);
			}
		}

		#endregion

		/// <summary>
		/// Returns the number of fields in the data row.
		/// </summary>
		public int FieldCount
		{
			get
			{
				return _currentRowFields.Count;
			}
		}

		/// <summary>
		/// Returns the current record index. Data Records start at 0, not 1. The headers are at position -1.
		/// </summary>
		public int CurrentRecordIndex
		{
			get
			{
				return _currentRecordIndex;
			}
		}

		/// <summary>
		/// Returns the index into the data stream of the data reader. Does not account for quoted rows or skipped invalid rows, just actual row number.
		/// </summary>
		public int CurrentLineIndex
		{
			get
			{
				return _currentLineIndex;
			}
		}

		/// <summary>
		/// Gets the Value of a field.
		/// </summary>
		/// <param name="fieldIndex">Index of field.</param>
		/// <returns>The value of the field at the current record.</returns>
		public string this[int fieldIndex]
		{
			get
			{
				// Negative indexes pass this check and surface as the list's own
				// ArgumentOutOfRangeException.
				if (_currentRowFields.Count > fieldIndex)
				{
					return _currentRowFields[fieldIndex];
				}
				else
				{
					throw new ArgumentOutOfRangeException("fieldIndex", "Index Out Of Range. Index Passesed: " + fieldIndex + " Number of Fields: " + _currentRowFields.Count);
				}
			}
		}

		/// <summary>
		/// Reads the next record in the stream.
		/// </summary>
		/// <returns>True if the read succeeds, False if the read fails.</returns>
		public bool ReadNextRecord()
		{
			// Cleared first so a failed or final read never leaves the previous row's fields
			// visible.
			_currentRowFields.Clear(); //This is for row skipping, in case a row contains corrupt data.
			_currentRecordIndex++;
			// Counts every physical line read, including malformed ones skipped below, so it can
			// run ahead of the record index.
			_currentLineIndex++;
			//Read the next Line, break if there are no more.
			while ((_fullRow = _reader.ReadLine()) != null)
			{
				if (ParseRow())
				{
					return true;
				}

				//if we got a parse error, go to the next line.
				_currentRowFields.Clear();
				// A malformed line is dropped and the next one is tried under the same record
				// index.
				_currentLineIndex++;
			}
			// At end of stream both indexes have still been advanced by one.
			return false; //There aren't any more records.
		}


		/// <summary>
		/// Parses the current row into its fields.
		/// </summary>
		private bool ParseRow()
		{
			// Trimming here means a leading or trailing space never counts as part of the first or
			// last field.
			_fullRow = _fullRow.Trim();
			
			//If the file is quoted, there is more to do.
			if (_quote.HasValue)
			{
				_delimIndicies.Clear();
				_quoteIndices.Clear();

				char quoteChar = (char)_quote;
				int index, lastQuote;
				int startIndex;

				// When the row holds no delimiter, nothing is stored and the row is read as a single
				// field.
				index = _fullRow.IndexOf(_delimiter);
				if (index >= 0)
				{
					_delimIndicies.Add(index);
				}

				// The test is > 0, which is enough because the first delimiter, possibly at 0, was
				// already found above.
				while ((index = _fullRow.IndexOf(_delimiter, index + 1)) > 0)
				{
					_delimIndicies.Add(index);
				}

				// The first quote opens the first field; -1 if the row has no quote at all.
				lastQuote = _fullRow.IndexOf(quoteChar);
				_quoteIndices.Add(lastQuote);

				for (int i = 0; i < _delimIndicies.Count; i++)
				{
					startIndex = _delimIndicies[i];
					// Steps back from each delimiter to check that the field before it ended with
					// a closing quote.
					index = startIndex - 1;

					//If there is an empty field, there won't be a quote there.
					if (index == lastQuote)
					{
						// A delimiter right after the previous quote is dropped as not separating
						// two quoted fields.
						_delimIndicies.RemoveAt(i);
						i--;
						continue;
					}

					//Find the end of whitespace.
					while (index > lastQuote && char.IsWhiteSpace(_fullRow[index]))
					{
						index--;
					}

					//Process File (we are looking at the end of the field).
					if (index == lastQuote)
					{
						// The token index is the number of quote pairs seen so far plus one, e.g.
						// 4 recorded quotes report token 3.
						ParseError(string.Format("In quoted file, no quote was found before previous known quote at index {0}.", lastQuote), _fullRow, _currentRecordIndex, (_quoteIndices.Count / 2) + 1);
						return false;
					}
					//We have a field which is quoted at the end
					else if (_fullRow[index] == quoteChar)
					{
						lastQuote = index;
						_quoteIndices.Add(lastQuote);
					}
					//The field hasn't actually started yet, since there is no closing quote! This means our starting delimiter is actually for a quoted field
					else if (_fullRow[index] == _delimiter)
					{
						ParseError(string.Format("In quoted file delimiter found before quote. Bad delimiter index {0}. Start of delimiter index {1}.", index, startIndex), _fullRow, _currentRecordIndex, (_quoteIndices.Count / 2) + 1);
						return false;
					}
					else // We have an unquoted field somewhere in here, this delimiter isn't a real one, remove it!
					{
						// No closing quote before this delimiter means it sits inside quoted text,
						// so it is not a field boundary.
						_delimIndicies.RemoveAt(i);
						i--;
						continue;
					}

					//Process File, Process this delim (if we keep going we are looking at a field with an opening quote).
					index = startIndex + 1;

					//Find the next field
					for (; index < _fullRow.Length && char.IsWhiteSpace(_fullRow[index]); index++) ;

					//Something unquoted at the end of the file perhaps.
					if (index == _fullRow.Length)
					{
						continue;
					}
					else if (_fullRow[index] == quoteChar)
					{
						lastQuote = index;
						_quoteIndices.Add(lastQuote);
					}
					else if (_fullRow[index] == _delimiter)
					{
						ParseError(string.Format("In quoted file, delimiter found before quote. Bad delimiter index {0}. Start of delimiter index {1}.", index, startIndex), _fullRow, _currentRecordIndex, (_quoteIndices.Count / 2) + 1);
						return false;
					}
					else // We have an unquoted field somewhere in here, this delimiter isn't a real one, remove it!
					{
						// Drops the closing quote just recorded, since this delimiter is not taken
						// as a field boundary.
						_quoteIndices.RemoveAt(_quoteIndices.Count - 1);
						_delimIndicies.RemoveAt(i);
						i--;
					}
				}

				// Adds the final closing quote; if none follows, the row is reported as malformed.
				index = _fullRow.IndexOf(quoteChar, lastQuote + 1);
				if (index < 0)
				{
					ParseError(string.Format("In quoted file, no closing quote was found after index {0}.", lastQuote), _fullRow, _currentRecordIndex, (_quoteIndices.Count / 2) + 1);
					return false;
				}
				_quoteIndices.Add(index);

				// Quotes are paired open/close, e.g. indices 0,4,6,10 give the text between 0 and
				// 4 and between 6 and 10; an odd trailing quote is ignored.
				for (int i = 0; i + 1 < _quoteIndices.Count; i += 2)
				{
					_currentRowFields.Add(_fullRow.Substring(_quoteIndices[i] + 1, _quoteIndices[i + 1] - _quoteIndices[i] - 1));
				}
			}
			//It's not quoted, just split it.
			else
			{
				_currentRowFields.AddRange(_fullRow.Split(_delimiter));
			}

			// Trims each field, so whitespace inside quotes at either end is also removed.
			for (int i = 0; i < _currentRowFields.Count; i++)
			{
				_currentRowFields[i] = _currentRowFields[i].Trim();
			}

			return true;
		}

		private void ParseError(string message, string unparsedDataRow, int recordIndex, int tokenIndex)
		{
			// With no subscribers a malformed row is skipped silently.
			if (_parseErrorEvent != null)
			{
				
				_parseErrorEvent(this, new ParseErrorEventArgs(new MalformedCsvException(message, unparsedDataRow, tokenIndex, recordIndex)));
			}
		}

		/// <summary>
		/// Releases the underlying reader.
		/// </summary>
		public void Dispose()
		{
			// Drops the reference without disposing the TextReader; the caller keeps ownership of
			// it.
			_reader = null;
			_currentRowFields.Clear();
			_currentRowFields = null;
			_quote = null;
			GC.SuppressFinalize(this);
		}
	}
}
