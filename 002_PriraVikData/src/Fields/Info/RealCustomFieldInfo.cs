/*
 * Pairs a custom field's definition object with a server and database name, and exposes the
 * custom-only values (client guid, user, workstation, formula, SQL set expressions) as
 * pass-through properties. Both convenience constructors build the definition from raw values and
 * chain to the first constructor, which hands the same object to the base class and also keeps a
 * typed reference of its own. The properties read and write that held definition rather than
 * storing copies here.
 */
namespace PriraVik.Data.Fields.Info {
    using System;
    using System.Collections.Generic;

    public class RealCustomFieldInfo : RealFieldInfo {
        public RealCustomFieldInfo(IdealCustomFieldInfo idealCustomFieldInfo, string server, string database)
            : base(idealCustomFieldInfo, server, database) {
            // The base class stores this object only as an IdealFieldInfo, so a second reference
            // is kept here to reach the custom-only members without a cast.
            this._idealCustomFieldInfo = idealCustomFieldInfo;
        }

        /// <summary>
        /// Constructor for sql data type strings. 
        /// </summary>
        public RealCustomFieldInfo(string fieldName, string description, FieldFlags fieldFlags, string table, string column, string sqlDataTypeDefinition, string clientGuid, string user, string workstation, string formula, List<string> sqlSetExpressions, string server, string database)
            : this(new IdealCustomFieldInfo(fieldName, description, fieldFlags, table, column, sqlDataTypeDefinition, clientGuid, user, workstation, formula, sqlSetExpressions), server, database) { }

        /// <summary>
        /// Constructor for Type dataType, and associated information.
        /// </summary>
        public RealCustomFieldInfo(string fieldName, string description, FieldFlags fieldFlags, string table, string column, Type dataType, int? charMaxLengthOrNumericPrecision, int? numericScale, string clientGuid, string user, string workstation, string formula, List<string> sqlSetExpressions, string server, string database)
            : this(new IdealCustomFieldInfo(fieldName, description, fieldFlags, table, column, dataType, charMaxLengthOrNumericPrecision, numericScale, clientGuid, user, workstation, formula, sqlSetExpressions), server, database) { }

        private IdealCustomFieldInfo _idealCustomFieldInfo;
        /// <summary>
        /// The setter replaces only this reference; the base class's IdealFieldInfo is held in a
        /// separate field and keeps whatever it pointed to before.
        /// </summary>
        public IdealCustomFieldInfo IdealCustomFieldInfo {
            get { return this._idealCustomFieldInfo; }
            set { this._idealCustomFieldInfo = value; }
        }

        /// <summary>
        /// Each pass-through property dereferences the held definition, so it throws if
        /// IdealCustomFieldInfo has been set to null.
        /// </summary>
        public string ClientGuid {
            get { return this._idealCustomFieldInfo.ClientGuid; }
            set { this._idealCustomFieldInfo.ClientGuid = value; }
        }

        public string User {
            get { return this._idealCustomFieldInfo.User; }
            set { this._idealCustomFieldInfo.User = value; }
        }

        public string WorkStation {
            get { return this._idealCustomFieldInfo.WorkStation; }
            set { this._idealCustomFieldInfo.WorkStation = value; }
        }

        public string Formula {
            get { return this._idealCustomFieldInfo.Formula; }
            set { this._idealCustomFieldInfo.Formula = value; }
        }

        public List<string> SqlSetExpressions {
            get { return this._idealCustomFieldInfo.SqlSetExpressions; }
            set { this._idealCustomFieldInfo.SqlSetExpressions = value; }
        }
    }
}
