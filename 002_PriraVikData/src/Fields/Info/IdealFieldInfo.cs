namespace PriraVik.Data.Fields.Info {
    using System;
    using System.Data.SqlTypes;

    /// <summary>
    /// A database-independent description of one column of FBOData or FBODataFlatCharges. The
    /// SQL type is held as a SqlTypes type plus length, precision and scale; SqlDataTypeString
    /// converts to and from the SQL form through SqlTypesConverter.
    /// </summary>
    public class IdealFieldInfo {
        /// <summary>
        /// Constructor for sql data type strings, such as "VARCHAR(50)" or "DECIMAL(18,2)".
        /// </summary>
        public IdealFieldInfo(string fieldName, string description, FieldFlags fieldFlags, string table, string column, string sqlDataTypeDefinition) {
            this.FieldName = fieldName;
            this.Description = description;
            this.FieldFlags = fieldFlags;
            this.Table = table;
            this.Column = column;
            this.SqlDataTypeString = sqlDataTypeDefinition;
        }

        /// <summary>
        /// Constructor for Type dataType: the size is a length for character and binary types and
        /// a precision for the others.
        /// </summary>
        public IdealFieldInfo(string fieldName, string description, FieldFlags fieldFlags, string table, string column, Type dataType, int? charMaxLengthOrNumericPrecision, int? numericScale) {
            this.FieldName = fieldName;
            this.Description = description;
            this.FieldFlags = fieldFlags;
            this.Table = table;
            this.Column = column;
            this.SetType(dataType, charMaxLengthOrNumericPrecision, numericScale);
        }

        public string FieldName { get; set; }
        public string Description { get; set; }
        public FieldFlags FieldFlags { get; set; }
        public string Table { get; set; }
        public string Column { get; set; }
        public Type DataType { get; set; }
        public int? CharacterMaxLength { get; set; }
        public int? NumericPrecision { get; set; }
        public int? NumericScale { get; set; }

        public string SqlDataTypeString {
            get { return SqlTypesConverter.MapSqlDataTypeToSqlString(this.DataType, this.CharacterMaxLength ?? this.NumericPrecision, this.NumericScale); }
            set {
                int? size, scale;
                Type dataType = SqlTypesConverter.MapSqlStringToSqlDataType(value, out size, out scale);
                this.SetType(dataType, size, scale);
            }
        }

        private void SetType(Type dataType, int? size, int? scale) {
            bool isCharacterType = dataType == typeof(SqlString) || dataType == typeof(SqlChars) || dataType == typeof(SqlBytes) || dataType == typeof(SqlBinary);
            this.DataType = dataType;
            this.CharacterMaxLength = isCharacterType ? size : null;
            this.NumericPrecision = isCharacterType ? null : size;
            this.NumericScale = scale;
        }

        public override string ToString() {
            return this.FieldName;
        }

        public override int GetHashCode() {
            return (this.Table + "." + this.Column + "." + this.FieldName).GetHashCode();
        }

        /// <summary>
        /// Equal when of the same class and every property matches.
        /// </summary>
        public override bool Equals(object obj) {
            IdealFieldInfo t = obj as IdealFieldInfo;

            if (t == null || t.GetType() != this.GetType())
                return false;

            return this.FieldName == t.FieldName && this.Description == t.Description && this.FieldFlags == t.FieldFlags
                && this.Table == t.Table && this.Column == t.Column && this.DataType == t.DataType
                && this.CharacterMaxLength == t.CharacterMaxLength && this.NumericPrecision == t.NumericPrecision && this.NumericScale == t.NumericScale;
        }
    }
}
