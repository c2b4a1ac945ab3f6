using System.Collections.Generic;
using System.IO;
using PriraVik.Data.Fields;
using PriraVik.Data.Fields.Info;

namespace PriraVik.Data.Config.Loaders
{
    public class IdealCustomFieldInfoListLoader : IInstanceLoader<List<IdealCustomFieldInfo>>, IInstanceLoader
    {
        public void Load(ref List<IdealCustomFieldInfo> instance, Stream stream)
        {
            // Disposing the StreamReader also closes the stream that was passed in.
            using(StreamReader reader = new StreamReader(stream))
            {
                string fileType;
                string fileVersion;
                ConfigUtils.ReadHeader(reader, out fileType, out fileVersion);

                if(fileType == "IdealCustomFieldInfoList" && fileVersion == "4.5.3.0")
                {
                    Load_4_5_3_0(ref instance, reader);
                }
            }
        }

        private void Load_4_5_3_0(ref List<IdealCustomFieldInfo> instance, StreamReader reader)
        {
            // A Count line that is not an integer throws InvalidDataException before any entry is
            // read.
            int count = ConfigUtils.ReadLine<int>(reader, "Count");
            instance = new List<IdealCustomFieldInfo>(count);
            for(int i = 0; i < count; i++)
            {
                IdealCustomFieldInfo customField = null;
                LoadIdealCustomFieldInfo_4_5_3_0(ref customField, reader);
                if(customField != null)
                {
                    instance.Add(customField);
                }
            }
        }

        private void LoadIdealCustomFieldInfo_4_5_3_0(ref IdealCustomFieldInfo instance, StreamReader reader)
        {
            // The constructor arguments are placeholders; every property below is overwritten from
            // the stream.
            instance = new IdealCustomFieldInfo("", "", "", "VARCHAR(50)", "", null);

            instance.CharacterMaxLength = ConfigUtils.ReadLine<int?>(reader, "CharacterMaxLength");
            instance.ClientGuid = ConfigUtils.ReadLine(reader, "ClientGuid");
            instance.Column = ConfigUtils.ReadLine(reader, "Column");
            // The stored type text is turned back into a Type through SqlTypesConverter.
            instance.DataType = SqlTypesConverter.LookupAcceptableTypeFromTypeString(ConfigUtils.ReadLine(reader, "DataType"));
            instance.Description = ConfigUtils.ReadLine(reader, "Description");
            instance.FieldName = ConfigUtils.ReadLine(reader, "FieldName");
            instance.Formula = ConfigUtils.ReadLine(reader, "Formula");
            instance.NumericPrecision = ConfigUtils.ReadLine<int?>(reader, "NumericPrecision");
            instance.NumericScale = ConfigUtils.ReadLine<int?>(reader, "NumericScale");
            instance.SqlDataTypeString = ConfigUtils.ReadLine(reader, "SqlDataTypeString");
            // This value spans several lines: a marker, a Count line and the list items.
            instance.SqlSetExpressions = ConfigUtils.ReadLine<List<string>>(reader, "SqlSetExpressions");
            instance.Table = ConfigUtils.ReadLine(reader, "Table");
            instance.User = ConfigUtils.ReadLine(reader, "User");
            instance.WorkStation = ConfigUtils.ReadLine(reader, "WorkStation");
        }
    }
}
