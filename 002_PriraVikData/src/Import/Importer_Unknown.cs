/*
 * Implements IImporter for an unrecognised file type: every property accessor and both import
 * methods throw NotSupportedException, so any attempt to use this importer fails at once.
 */
using System;
using PriraVik.Data.Import;

namespace PriraVik.Data.Import
{
    public class Importer_Unknown : IImporter
    {
        #region IImporter Members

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
            get { throw new NotSupportedException(); }
        }

        public int PercentComplete
        {
            get { throw new NotSupportedException(); }
        }

        public string ExceptionMessage
        {
            get { throw new NotSupportedException(); }
        }

        public void BeginImport()
        {
            throw new NotSupportedException();
        }

        public void CancelImport()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Subscribing to the events does not throw, because only the default accessors run;
        /// nothing in this class raises them.
        /// </summary>
        public event EventHandler OnProgressChanged;

        public event EventHandler OnImportComplete;

        public event EventHandler OnImportCancelled;

        public event EventHandler OnImportException;

        #endregion
    }
}
