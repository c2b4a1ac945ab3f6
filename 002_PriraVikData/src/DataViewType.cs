/*
 * Serializable enum naming two data view kinds; FBO is the default, zero.
 */
using System;
using PriraVik.Data.Reporting;
using PriraVik.Data.Database;
using System.Data.SqlClient;

namespace PriraVik.Data
{
    [Serializable]
    public enum DataViewType
    {
        FBO,
        FBOSmartPost
    }
}
