using System;

namespace PriraVik.Data.Database
{
    /// <summary>
    /// Holds the schema version this build expects and the list of versions it recognises, plus
    /// helpers to compare them.
    /// </summary>
    public static class DatabaseVersion
    {
        public static int MajorVersion { get { return 4; } }
        /// <summary>
        /// Must always equal the last entry of KnownVersions, or IsCurrentVersion and
        /// IsKnownVersion disagree about the newest schema.
        /// </summary>
        public static string Current { get { return "4.5.3.60"; } }

        /// <remarks>
        /// Version list:
        /// 4.0.0.0 - Pre-2011 Release
        /// 4.1.18.0 - 2012 Release
        /// 4.5.1.0 - 2013 Release
        /// 4.5.2.0 - Special version for Express Edi
        /// 4.5.3.0 - 2014 Release
        /// 4.5.3.24 - Changed to either not store zero values (leave NULL) & zero delivery date weeks (leave NULL) OR update to 4.5.3.26
        /// 4.5.3.26 - Adds BillingClientIDs.Visible
        /// 4.5.3.29 - Changed smallint & int fields & enums to be signed instead of unsigned
        /// 4.5.3.34 - Added DeliveryStatus column and DeliveryLineHaulMilesExcludingPriraVik column
        /// 4.5.3.37 - Added four top routed shipper columns
        /// 4.5.3.40 - Added Jan15 Express and SmartPost file imports
        /// 4.5.3.50 - Added Service OriginStation and DestinationStation columns
        /// 4.5.3.51 - Added Jan15 File Description Values ("EDI_CSV Jan15")
        /// 4.5.3.52 - Added ExcelHandler class for header selecting on import
        /// 4.5.3.57 - Added Jan15 Import using Excel template
        /// 4.5.3.58 - Added MiscImportHelpers class for header document validation on sample key.
        /// 4.5.3.59 - Added index on ArchivedShipment.ExpressEdiShipmentID column
        /// 4.5.3.60 - INVOICE, BILLING_GROUP and PACKAGE keep every value the data views name
        /// </remarks>
        public static string[] KnownVersions
        {
            get
            {
                // A new array is built on every read, so callers may modify it without affecting
                // others; keep entries in ascending order.
                return new string[]
                {
                    "4.0.0.0",
                    "4.1.18.0",
                    "4.5.1.0",
                    "4.5.2.0",
                    "4.5.3.0",
                    "4.5.3.24",
                    "4.5.3.26",
                    "4.5.3.29",
                    "4.5.3.34",
                    "4.5.3.37",
                    "4.5.3.40",
                    "4.5.3.50",
                    "4.5.3.51",
                    "4.5.3.52",
                    "4.5.3.57",
                    "4.5.3.58",
                    "4.5.3.59",
                    "4.5.3.60"
                };
            }
        }

        public static bool IsKnownVersion(string versionString)
        {
            foreach (var s in KnownVersions)
                if (versionString == s)
                    return true;
            return false;
        }

        public static bool IsCurrentVersion(string versionString)
        {
            return versionString == Current;
        }

        public static int CompareVersionStrings(string a, string b)
        {
            Version aVersion = null;
            Version bVersion = null;
            try { aVersion = new Version(a); } catch { aVersion = null; }
            try { bVersion = new Version(b); } catch { bVersion = null; }
            if (aVersion == null && bVersion == null)
                return 0;
            if (aVersion == null)
                return -1;
            if (bVersion == null)
                return 1;
            // Version compares missing parts as lower, so "4.5" sorts before "4.5.0".
            return aVersion.CompareTo(bVersion);
        }
    }
}
