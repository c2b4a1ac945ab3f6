/*
 * Binds a field's definition to a particular server and database so that one definition can be
 * tracked per location. Constructors either take an existing definition or build one from raw
 * values, with either a SQL type string or a Type plus size and scale. Most properties forward
 * reads and writes to the held definition, and only Server and Database are stored here. Equality
 * and hashing combine the two location strings with the identity of the definition object.
 */
namespace PriraVik.Data.Fields.Info {
    using System;

    public class RealFieldInfo {
        /// <summary>
        /// The definition is stored as given; a null value makes every forwarding property throw on
        /// first read or write.
        /// </summary>
        public RealFieldInfo(IdealFieldInfo idealFieldInfo, string server, string database) {
            this._idealFieldInfo = idealFieldInfo;
            this._server = server;
            this._database = database;
        }

        public RealFieldInfo(string fieldName, string description, FieldFlags fieldFlags, string table, string column, string sqlDataTypeDefinition, string server, string database) :
            this(new IdealFieldInfo(fieldName, description, fieldFlags, table, column, sqlDataTypeDefinition), server, database) { }

        public RealFieldInfo(string fieldName, string description, FieldFlags fieldFlags, string table, string column, Type dataType, int? charMaxLengthOrNumericPrecision, int? numericScale, string server, string database) :
            this(new IdealFieldInfo(fieldName, description, fieldFlags, table, column, dataType, charMaxLengthOrNumericPrecision, numericScale), server, database) { }

        private IdealFieldInfo _idealFieldInfo;
        public IdealFieldInfo IdealFieldInfo {
            get { return this._idealFieldInfo; }
            set { this._idealFieldInfo = value; }
        }

        protected string _server;
        public string Server {
            get { return this._server; }
            set { this._server = value; }
        }

        protected string _database;
        public string Database {
            get { return this._database; }
            set { this._database = value; }
        }

        public string FieldName {
            get { return this._idealFieldInfo.FieldName; }
            set { this._idealFieldInfo.FieldName = value; }
        }

        public FieldFlags FieldFlags {
            get { return this._idealFieldInfo.FieldFlags; }
            set { this._idealFieldInfo.FieldFlags = value; }
        }

        public string Description {
            get { return this._idealFieldInfo.Description; }
            set { this._idealFieldInfo.Description = value; }
        }

        public string Table {
            get { return this._idealFieldInfo.Table; }
            set { this._idealFieldInfo.Table = value; }
        }

        public string Column {
            get { return this._idealFieldInfo.Column; }
            set { this._idealFieldInfo.Column = value; }
        }

        public Type DataType {
            get { return this._idealFieldInfo.DataType; }
            set { this._idealFieldInfo.DataType = value; }
        }

        public int? CharacterMaxLength {
            get { return this._idealFieldInfo.CharacterMaxLength; }
            set { this._idealFieldInfo.CharacterMaxLength = value; }
        }

        public int? NumericPrecision {
            get { return this._idealFieldInfo.NumericPrecision; }
            set { this._idealFieldInfo.NumericPrecision = value; }
        }

        public int? NumericScale {
            get { return this._idealFieldInfo.NumericScale; }
            set { this._idealFieldInfo.NumericScale = value; }
        }

        public string SqlDataTypeString {
            get { return this._idealFieldInfo.SqlDataTypeString; }
            set { this._idealFieldInfo.SqlDataTypeString = value; }
        }

        /// <summary>
        /// Uses only the field name, so two instances at different servers or databases print the
        /// same text.
        /// </summary>
        public override string ToString() {
            return this.FieldName;
        }

        /// <summary>
        /// Adds the definition's hash to the hash of Server and Database joined together, and the
        /// sum wraps on overflow in the default unchecked context. A null string joins as empty, so
        /// server "s1" with a null database hashes the same as "s1" with an empty one. Instances
        /// that Equals treats as equal share one definition object and equal strings, so their
        /// hashes match.
        /// </summary>
        public override int GetHashCode() {
            return this._idealFieldInfo.GetHashCode() + (this.Server + this.Database).GetHashCode();
        }

        public override bool Equals(object obj) {
            // The as cast yields null for a null argument or any other type, and the next check
            // turns that into false.
            RealFieldInfo t = obj as RealFieldInfo;

            if (t == null)
                return false;

            // Server and database compare by string value, but the definition must be the very
            // same object, so two separately built definitions with identical contents never make
            // instances equal here.
            return (this._server == t._server && this._database == t._database && object.ReferenceEquals(this._idealFieldInfo, t._idealFieldInfo));
        }
    }
}
