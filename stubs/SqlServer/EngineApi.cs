// Stand-in for Microsoft SQL Server (see README, "stubs/"): the contract between the TDS
// front end (Tds*.cs, Program.cs) and the engine that runs T-SQL over SQLite files (Engine*.cs).
using System;
using System.Collections.Generic;

namespace SqlServerStandIn
{
    /// <summary>SQL Server type of a result column or parameter, as sent on the wire.</summary>
    public enum SqlType { Int, BigInt, SmallInt, TinyInt, Bit, Money, Decimal, Float, Real, DateTime, SmallDateTime, VarChar, NVarChar, UniqueIdentifier, VarBinary }

    public sealed class SqlColumn
    {
        public string Name = "";
        public SqlType Type;
        /// <summary>Characters for (N)VARCHAR (-1 = MAX), bytes for VARBINARY.</summary>
        public int Length = 8000;
        public byte Precision = 18, Scale = 0;
        public bool Nullable = true;
    }

    /// <summary>Values: int, long, short, byte, bool, decimal, double, float, DateTime, string, Guid, byte[] or null.</summary>
    public sealed class ResultSet
    {
        public List<SqlColumn> Columns = new List<SqlColumn>();
        public List<object[]> Rows = new List<object[]>();
    }

    /// <summary>One statement's outcome: a result set, or a row count (null when none applies, e.g. DDL).</summary>
    public sealed class StatementResult
    {
        public ResultSet Rows;
        public long? RowCount;
    }

    /// <summary>A SQL Server error: number, severity class and message as SQL Server would report them.</summary>
    public sealed class SqlError : Exception
    {
        public int Number { get; }
        public byte Class { get; }
        public SqlError(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
    }

    /// <summary>A parameter of sp_executesql. Name includes '@'. Output parameters are written back by the engine.</summary>
    public sealed class SqlParam
    {
        public string Name = "";
        public SqlType Type;
        public object Value;
        public bool IsOutput;
        public int Length = 8000;
        public byte Precision = 18, Scale = 0;
    }

    public interface ISession : IDisposable
    {
        /// <summary>Current database (changes with USE).</summary>
        string Database { get; }
        /// <summary>Runs a batch lazily: each statement's result is yielded in order; a failing statement
        /// throws SqlError from MoveNext (results already yielded stand). parameters may be empty.</summary>
        IEnumerable<StatementResult> Execute(string sql, IList<SqlParam> parameters);
        bool InTransaction { get; }
        void BeginTransaction();
        void Commit();
        void Rollback();
        /// <summary>The reset-connection flag: rolls back, returns to the login database.</summary>
        void Reset();
    }

    public interface IEngine
    {
        /// <summary>Product version reported in LOGINACK, SERVERPROPERTY('ProductVersion') and @@VERSION.</summary>
        string ProductVersion { get; }
        /// <summary>Checks the SQL login (SqlError 18456 on failure) and opens the database (4060 when it does not exist).</summary>
        ISession Open(string login, string password, string database);
    }
}
