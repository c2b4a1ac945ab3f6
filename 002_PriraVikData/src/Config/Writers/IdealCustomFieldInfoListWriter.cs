using System;
using System.Collections.Generic;
using System.IO;
using PriraVik.Data.Fields.Info;

namespace PriraVik.Data.Config.Writers
{
    public class IdealCustomFieldInfoListWriter : IInstanceWriter<List<IdealCustomFieldInfo>>
    {
        #region IInstanceWriter<List<IdealCustomFieldInfo>> Members

        public void Write(List<IdealCustomFieldInfo> instance, System.IO.Stream stream)
        {
            using (StreamWriter writer = new StreamWriter(stream))
            {
                Write_4_5_3_0(instance, writer);                
            }
        }

        #endregion

        private void Write_4_5_3_0(List<IdealCustomFieldInfo> instance, System.IO.StreamWriter writer)
        {
            ConfigUtils.WriteHeader(writer, "IdealCustomFieldInfoList", "4.5.3.0");
            // The Count line at level 0 tells a reader how many entry blocks follow. Entries carry
            // no Index line, so blocks are told apart only by their fixed fourteen-line length;
            // for example, Count 2 is followed by 28 level-1 lines.
            ConfigUtils.WriteLine(writer, 0, "Count", instance.Count);
            for (int i = 0; i < instance.Count; i++)
                WriteIdealCustomFieldInfo_4_5_3_0(writer, instance[i]);
        }

        private void WriteIdealCustomFieldInfo_4_5_3_0(System.IO.StreamWriter writer, IdealCustomFieldInfo instance)
        {
            ConfigUtils.WriteLine(writer, 1, "CharacterMaxLength", instance.CharacterMaxLength);
            ConfigUtils.WriteLine(writer, 1, "ClientGuid", instance.ClientGuid);
            ConfigUtils.WriteLine(writer, 1, "Column", instance.Column);
            // DataType is written as its ToString text rather than passed as an object.
            ConfigUtils.WriteLine(writer, 1, "DataType", instance.DataType.ToString());
            ConfigUtils.WriteLine(writer, 1, "Description", instance.Description);
            ConfigUtils.WriteLine(writer, 1, "FieldName", instance.FieldName);
            ConfigUtils.WriteLine(writer, 1, "Formula", instance.Formula);
            ConfigUtils.WriteLine(writer, 1, "NumericPrecision", instance.NumericPrecision);
            ConfigUtils.WriteLine(writer, 1, "NumericScale", instance.NumericScale);
            ConfigUtils.WriteLine(writer, 1, "SqlDataTypeString", instance.SqlDataTypeString);
            ConfigUtils.WriteLine(writer, 1, "SqlSetExpressions", instance.SqlSetExpressions);
            ConfigUtils.WriteLine(writer, 1, "Table", instance.Table);
            ConfigUtils.WriteLine(writer, 1, "User", instance.User);
            ConfigUtils.WriteLine(writer, 1, "WorkStation", instance.WorkStation);
        }
    }
}
