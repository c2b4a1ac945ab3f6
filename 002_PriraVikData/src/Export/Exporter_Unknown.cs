/*
 * Stands for an export type that has no implementation. Every property getter and setter and both
 * methods throw NotSupportedException, so any use other than attaching event handlers fails at
 * once. BeginExport throws before any file or connection is touched. The three events can be
 * subscribed to, but nothing in this class raises them.
 */
using System;

namespace PriraVik.Data.Export
{
    public class Exporter_Unknown : IExporter
    {
        #region Implementation of IExporter

        public char? Quote
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public char Delimiter
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public string FilePath
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public PriraVik.Data.Database.ISqlConnectionProvider ConnectionProvider
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public string DisplayStatus
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public int PercentComplete
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public void BeginExport(ExportParameters exportParameters)
        {
            throw new NotSupportedException();
        }

        public void CancelExport()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Declared but never raised here, so handlers attached to this exporter are never called.
        /// </summary>
        public event EventHandler OnProgressChanged;

        public event EventHandler OnExportCancelled;

        public event EventHandler OnExportComplete;
        #endregion
    }
}
