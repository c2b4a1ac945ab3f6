namespace PriraVik.Data.CSV.Events
{
	using System;
	using PriraVik.Data.CSV.Exceptions;

	/// <summary>
	/// Event Handler Arguments.
	/// </summary>
	public class ParseErrorEventArgs : EventArgs
	{
		/// <summary>
		/// The exception that caused the parse error, can be used for information etc.
		/// </summary>
		private MalformedCsvException _error;

		/// <summary>
		/// Basic Constructor.
		/// </summary>
		/// <param name="error">The exception describing the parse error.</param>
		public ParseErrorEventArgs(MalformedCsvException error)
		{
			// Null is stored as given; the exception is only carried to handlers, never thrown.
			_error = error;
		}

		/// <summary>
		/// Gets the error, can be used with a custom exception in the subscribing method.
		/// </summary>
		public MalformedCsvException Error
		{
			get
			{
				return _error;
			}
		}
	}
}
