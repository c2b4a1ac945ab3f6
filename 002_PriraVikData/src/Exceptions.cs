using System;

namespace PriraVik.Data
{
    //Class that handles InvalidConnectionException
	public class InvalidConnectionException : Exception
	{
		/// <summary>
		/// Carries only a message; there is no constructor that takes an inner exception.
		/// </summary>
		public InvalidConnectionException() : base() {}
		public InvalidConnectionException(string Message) : base(Message)
        {
        }
	}

	/// <summary>
	/// Class that throws a CannotConnectException
	/// </summary>
	public class CannotConnectException : Exception
	{
		/// <summary> Class constructor </summary>
		public CannotConnectException() : base() {}
		/// <summary>
		/// Message-only, like the other exceptions in this namespace.
		/// </summary>
		public CannotConnectException(string Message) : base(Message) { }
	}

	/// <summary>
	/// Class that throws a CannotIdentifyDatabaseException
	/// </summary>
	public class CannotIdentifyDatabaseException : Exception
	{
		public CannotIdentifyDatabaseException() : base() {}
		public CannotIdentifyDatabaseException(string Message) : base(Message) { }
	}

	/// <summary>
	/// Class that throws a CannotFindPriraVikDatabaseVersion
	/// </summary>
	public class CannotFindPriraVikDatabaseVersion : Exception
	{
		public CannotFindPriraVikDatabaseVersion() : base() {}
		public CannotFindPriraVikDatabaseVersion(string Message) : base(Message) { }
	}

	/// <summary>
	/// Class that throws a CannotFindSQLFile
	/// </summary>
    public class CannotFindSQLFile : Exception
	{
		public CannotFindSQLFile() : base() {}
		public CannotFindSQLFile(string Message) : base(Message) { }
	}

	/// <summary>
	/// Class thats throws an Unknown file type
	/// </summary>
    public class UnknownFileType : Exception
	{
		public UnknownFileType() : base() {}
		public UnknownFileType(string Message) : base(Message) { }
	}

	/// <summary>
	/// Class that throws a FileParsingException
	/// </summary>
	public class FileParsingException : Exception
	{
		/// <summary>
		/// Thrown by DataHelper.FillProperty and FillPropertyFromDataRow, with the localized
		/// CouldNotParseField text and the property name in the message.
		/// </summary>
		public FileParsingException() : base() {}
		public FileParsingException(string Message) : base(Message) { }
	}

    /// <summary>
    /// Message-only; nothing in these files throws it.
    /// </summary>
    public class ParserException : Exception
    {
        public ParserException() : base() { }
        public ParserException(string Message) : base(Message) { }
    }

}

namespace PriraVik.Data.Config
{
	/// <summary>
	/// No writer is registered with the PersistenceManager for a type.
	/// </summary>
	public class UnregisteredWriterException : Exception
	{
		public UnregisteredWriterException(string Message) : base(Message) { }
		/// <summary>
		/// This overload keeps the underlying failure as InnerException.
		/// </summary>
		public UnregisteredWriterException(string Message, Exception Inner) : base(Message, Inner) { }
	}

	/// <summary>
	/// No loader is registered with the PersistenceManager for a type.
	/// </summary>
	public class UnregisteredLoaderException : Exception
	{
		public UnregisteredLoaderException(string Message) : base(Message) { }
		/// <summary>
		/// This overload keeps the underlying failure as InnerException.
		/// </summary>
		public UnregisteredLoaderException(string Message, Exception Inner) : base(Message, Inner) { }
	}
}

namespace PriraVik.Data.CSV.Exceptions
{
	/// <summary>
	/// A CSV parse error; carried to the handlers of CSVReader.OnParseError, never thrown.
	/// </summary>
	public class MalformedCsvException : Exception
	{
		public MalformedCsvException(string Message, string RawDataRow, int TokenIndex, int RecordIndex) : base(Message)
		{
			this.RawDataRow = RawDataRow;
			this.TokenIndex = TokenIndex;
			this.RecordIndex = RecordIndex;
		}

		/// <summary>
		/// The setters are private, so the row text and indices are fixed when the exception is
		/// built.
		/// </summary>
		public string RawDataRow { get; private set; }
		public int TokenIndex { get; private set; }
		public int RecordIndex { get; private set; }
	}
}
