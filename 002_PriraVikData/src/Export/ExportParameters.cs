/*
 * Holds the optional date range, text filters and delete flag for one export run; null dates and
 * empty strings turn their filters off.
 */
using System;

namespace PriraVik.Data.Export
{
    public class ExportParameters
    {
        public DateTime? StartingInvoiceDate { get; set; }

        public DateTime? EndingInvoiceDate { get; set; }

        public string AccountNumber { get; set; }

        public string InvoiceNumber { get; set; }

        public string ServiceType { get; set; }

        public string CustomerReferenceNotes { get; set; }

        public bool DeleteData { get; set; }
    }
}
