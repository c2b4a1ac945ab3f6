namespace PriraVik.Data.Fields.Info {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// A user formula field: the field description plus the formula, the SQL SET expressions the
    /// parser made of it, and who created it (client, user, workstation).
    /// </summary>
    public class IdealCustomFieldInfo : IdealFieldInfo {
        /// <summary>
        /// One GUID per running client, so the FBOData and FBODataFlatCharges copies of a field
        /// created here carry the same ClientGuid (the delete code pairs them by it).
        /// </summary>
        private static readonly string _thisClientGuid = Guid.NewGuid().ToString();

        /// <summary>
        /// Constructor for sql data type strings.
        /// </summary>
        public IdealCustomFieldInfo(string fieldName, string description, FieldFlags fieldFlags, string table, string column, string sqlDataTypeDefinition, string clientGuid, string user, string workstation, string formula, List<string> sqlSetExpressions)
            : base(fieldName, description, fieldFlags, table, column, sqlDataTypeDefinition) {
            this.ClientGuid = clientGuid;
            this.User = user;
            this.WorkStation = workstation;
            this.Formula = formula;
            this.SqlSetExpressions = sqlSetExpressions;
        }

        /// <summary>
        /// Constructor for Type dataType, and associated information.
        /// </summary>
        public IdealCustomFieldInfo(string fieldName, string description, FieldFlags fieldFlags, string table, string column, Type dataType, int? charMaxLengthOrNumericPrecision, int? numericScale, string clientGuid, string user, string workstation, string formula, List<string> sqlSetExpressions)
            : base(fieldName, description, fieldFlags, table, column, dataType, charMaxLengthOrNumericPrecision, numericScale) {
            this.ClientGuid = clientGuid;
            this.User = user;
            this.WorkStation = workstation;
            this.Formula = formula;
            this.SqlSetExpressions = sqlSetExpressions;
        }

        /// <summary>
        /// A new field of this client: the column is made from the field name, the flags are the
        /// default custom field flags.
        /// </summary>
        public IdealCustomFieldInfo(string fieldName, string description, string table, string sqlDataTypeDefinition, string formula, List<string> sqlSetExpressions)
            : this(fieldName, description, FieldFlags.DefaultCustomFieldFlags, table, ColumnFor(fieldName), sqlDataTypeDefinition, _thisClientGuid, Environment.UserName, Environment.MachineName, formula, sqlSetExpressions) { }

        public IdealCustomFieldInfo(string fieldName, string description, string table, Type dataType, int? charMaxLengthOrNumericPrecision, int? numericScale, string formula, List<string> sqlSetExpressions)
            : this(fieldName, description, FieldFlags.DefaultCustomFieldFlags, table, ColumnFor(fieldName), dataType, charMaxLengthOrNumericPrecision, numericScale, _thisClientGuid, Environment.UserName, Environment.MachineName, formula, sqlSetExpressions) { }

        /// <summary>
        /// "Net x 2" gives the column "CF_Net_x_2".
        /// </summary>
        private static string ColumnFor(string fieldName) {
            return "CF_" + Regex.Replace(fieldName.Trim(), @"\W", "_");
        }

        public string ClientGuid { get; set; }
        public string User { get; set; }
        public string WorkStation { get; set; }
        public string Formula { get; set; }
        public List<string> SqlSetExpressions { get; set; }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public override bool Equals(object obj) {
            IdealCustomFieldInfo t = obj as IdealCustomFieldInfo;

            if (t == null || !base.Equals(obj))
                return false;

            return this.ClientGuid == t.ClientGuid && this.User == t.User && this.WorkStation == t.WorkStation && this.Formula == t.Formula
                && (this.SqlSetExpressions == t.SqlSetExpressions || (this.SqlSetExpressions != null && t.SqlSetExpressions != null && this.SqlSetExpressions.SequenceEqual(t.SqlSetExpressions)));
        }
    }
}
