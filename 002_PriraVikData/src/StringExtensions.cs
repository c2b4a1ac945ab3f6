/*
 * Splits text lines into fields. Split cuts a string at every occurrence of a multi-character
 * delimiter and keeps the empty pieces. SplitRecord first guesses which delimiter and quote
 * character a record uses, then walks the text and takes quoted or delimited fields. The overload
 * with a flag upper-cases each field in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraVik.Data
{
	public static class StringExtensions
	{
		public static String[] Split(this string Input, string Delimiter)
		{
			int NumberOfDelimitersFound = 0;
			int index = 0;
			while (index > -1)
			{
				index = Input.IndexOf(Delimiter, index);

				if (index > -1)
				{
					NumberOfDelimitersFound++;
					index += 1;
				}
			}

			if (NumberOfDelimitersFound == 0)
			{
				return new String[] { Input };
			}

			String[] Output = new String[NumberOfDelimitersFound + 1];
			index = 0;
			// Example: "a,,b" split on "," gives "a", "", "b", and a trailing delimiter adds a
			// final "".
			for (int i = 0; i < Output.Length; i++)
			{

				int new_index = Input.IndexOf(Delimiter, index);
				if (new_index > -1)
				{
					if (new_index > index)
					{
						Output[i] = Input.Substring(index, new_index - index);
					}
					else
					{
						Output[i] = "";
					}
				}
				else
				{
					if (index != Input.Length)
					{
						Output[i] = Input.Substring(index);
					}
					else
					{
						Output[i] = "";
					}
				}

				index = new_index + Delimiter.Length;
			}

			return Output;
		}

		public static IList<String> SplitRecord(this String Input)
		{
			string[] delimiters = new[] { ",", char.ConvertFromUtf32(7), ";", "*" };
			string[] qualifiers = new[] { "'", "\"" };

			//Check to see what set of delimiters and qualifiers is being used

			IList<String> Results = new List<String>();

			string delim = delimiters[0];
			string qual = qualifiers[1];
			int NumOccurences = 0;
			// Each delimiter followed by a qualifier, such as ,", that appears in the input is
			// scored by how many pieces string.Split gives when it cuts at either of the two
			// characters. The highest score wins. When no pair appears, the defaults are comma and
			// double quote.
			for( int i = 0; i < qualifiers.Length; ++i)
			{
				for (int j = 0; j < delimiters.Length; ++j)
				{
					string OccurencePattern = delimiters[j] + qualifiers[i];
					if (Input.IndexOf(OccurencePattern) > -1)
					{
						int NumberOfOccurences = Input.Split(OccurencePattern.ToCharArray()).Length;
						if (NumberOfOccurences > NumOccurences)
						{
							NumOccurences = NumberOfOccurences;
							delim = delimiters[j];
							qual = qualifiers[i];
						}
					}
				}
			}

			int index = 0;
			// Results.Count < Input.Length caps the loop. A trailing delimiter ends the loop
			// without adding an empty last field.
			while (index < Input.Length && Results.Count < Input.Length)
			{
				int oldIndex = index;

				int qualStartIndex = Input.IndexOf(qual, index);
				int delimIndex = Input.IndexOf(delim, index);

				// Example with comma and double quote: for "x,y",z the quote at 0 comes before the
				// comma at 2, so "x,y" is taken whole. The index then jumps past the comma at 5,
				// and the next pass adds "z". An unclosed quote makes the computed length
				// negative, and Substring throws.
				if ((delimIndex == -1 && qualStartIndex > -1) || (qualStartIndex > -1 && qualStartIndex < delimIndex))
				{
					// must find next occurance of qual sign
					// take the substring from current index to that location
					int qualEndIndex = Input.IndexOf(qual, qualStartIndex + 1) - qualStartIndex - 1;

					Results.Add(Input.Substring(qualStartIndex + 1, qualEndIndex));

					if (delimIndex > -1)
					{
						int nextDelimIndex = Input.IndexOf(delim, qualStartIndex + 1 + qualEndIndex);
						index = nextDelimIndex > -1 ? nextDelimIndex + 1 : Input.Length;
					}
					else
					{
						index = Input.Length;
					}
				}
				else if (delimIndex == -1 && qualStartIndex == -1)
				{
					// there is no delimiter
					// return the rest of the original string
					// since there can be no rows after such a character
					int sublength = Input.Length - index;

					Results.Add(Input.Substring(index, sublength));

					index = Input.Length;
				}
				else if (delimIndex < qualStartIndex || qualStartIndex == -1)
				{
					// must find the first delimiter that shows up after 'index'
					// take the substring from current index to that delimiter
					int sublength = delimIndex - index;

					Results.Add(Input.Substring(index, sublength));
					index = index + sublength + 1;
				}

				if (oldIndex == index)
				{
					throw new Exception("Old position equals new position, unchecked loop occured.");
				}
			}

			// Reaching the cap throws. This also happens for an empty input, where both counts are
			// 0.
			if (Results.Count == Input.Length)
			{
				throw new Exception("There was an unchecked loop while parsing the text into fields.");
			}

			return Results;
		}

		public static IList<String> SplitRecord(this String Input, Boolean ToUpper)
		{
			IList<String> Fields = SplitRecord(Input);

			if (ToUpper)
			{
				for (int i = 0; i < Fields.Count; ++i)
				{
					Fields[i] = Fields[i].ToUpper();
				}
			}

			return Fields;
		}
	}
}
