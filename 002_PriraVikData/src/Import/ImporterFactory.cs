/*
 * Picks an importer for a billing flat file and, for one export format, loads that file into a SQL
 * Server database through staging tables. ImporterFactory.Build checks that the file and the
 * database exist and that the highest DBVersion entry is current. It then sniffs the file's
 * extension, first non-blank line and a sample of content lines to choose a file type, and returns
 * the matching importer or throws ArgumentException with a user-facing message.
 * FFTv45Importer.ImportFile reads a sectioned export twice: once to count lines for progress, then
 * to stage each marked section into STAGE_ tables before moving those rows into the main tables.
 * Progress and cancellation go through the BackgroundWorker passed in and through line counters
 * that all of its section readers share.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PriraVik.Data.FileHandling.FFTv45Export;
using PriraVik.Data.Database;
using System.Collections.Generic;

namespace PriraVik.Data.Import
{
    /// <summary>
    /// Keeps state between DetermineFileType and Build: when a file is judged mangled, the
    /// offending header and value are stored in fields so Build can put them in its message. The
    /// fields are overwritten by each mangled file and never cleared, so concurrent Build calls on
    /// one instance would share them.
    /// </summary>
    public class ImporterFactory
    {
        /// <summary>
        /// Matches a whole value written in scientific notation with a decimal point, such as
        /// 1.23457E+11 or 4.5e-3. A plain 123456789012 does not match, and neither does 1E+11,
        /// because the pattern needs at least one digit on each side of the dot.
        /// </summary>
        private static readonly Regex SCI_NOTATION_REGEX = new Regex(@"^[0-9]+\.[0-9]+?[Ee][+-]?[0-9]+$");
        
        /// <summary>
        /// Header of the first scientific-notation value found; set only when DetermineFileType
        /// returns Mangled, and read by Build for its error message.
        /// </summary>
        private string _badHeader;
        /// <summary>
        /// The offending value itself, with one surrounding pair of the detected quote character
        /// already removed.
        /// </summary>
        private string _badValue;

        /// <summary>
        /// Checks run in this order: file, database existence, database version, then file type.
        /// Each failure throws ArgumentException instead of returning, so any importer returned
        /// means every check passed. Types without a case of their own get Importer_Unknown, the
        /// only importer built without the connection provider.
        /// </summary>
        public IImporter Build(string filePath, ISqlConnectionProvider connProvider)
        {
            // Runs before any database work, so a missing file is reported even when the database
            // is also missing or unreachable.
            if (!File.Exists(filePath))
            {
                throw new ArgumentException(string.Format("Cannot import {0} file into {1} database. File does not exist.", Path.GetFileName(filePath), connProvider.DisplayName));
            }
            if(!connProvider.Exists())
            {
                throw new ArgumentException(string.Format("Cannot import {0} file into {1} database. Database does not exist.", Path.GetFileName(filePath), connProvider.DisplayName));
            }

            // Collects every row of DBVersion, since the table can hold several entries and only
            // the highest one decides below.
            List<string> dbVersions = new List<string>();
            // Any failure while connecting or reading DBVersion, such as a missing table or a NULL
            // VersionNumber (GetString throws on NULL), is rethrown as ArgumentException carrying
            // the underlying message, so callers handle one exception type.
            try
            {
                using (SqlConnection conn = connProvider.GetConnection(30))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand("SELECT VersionNumber FROM DBVersion", conn))
                    {
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                dbVersions.Add(reader.GetString(0));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new ArgumentException(string.Format("The database {0}'s version could not be determined. This could be caused by database connectivity problems or an error in the database. If this is a local database, please restart your computer and try again. If the problem continues, contact technical support. If this is a remote database, please check that you have been granted access to the database and have typed your username and password correctly. Underlying error message:\n{1}", connProvider.DisplayName, e.Message));
            }

            string maxDBVersion = dbVersions.Aggregate("0.0.0.0", (current, version) => (DatabaseVersion.CompareVersionStrings(current, version) > 0) ? current : version);
            // Rejects any database whose highest version IsCurrentVersion does not accept; the
            // message shows that version next to DatabaseVersion.Current.
            if (!DatabaseVersion.IsCurrentVersion(maxDBVersion))
            {
                if (maxDBVersion == null)
                {
                    throw new ArgumentException(string.Format("The database {0}'s version could not be determined. This could be caused by connectivity problems or an error in the database. If this is a local database, please restart your computer and try again. If the problem continues, contact technical support. If this is a remote database, please check that you have been granted access to the database and have typed your username and password correctly. ", connProvider.DisplayName));
                }
                else
                {
                    throw new ArgumentException(string.Format("The database {0} has not been updated to the latest version. It can not be used to import this file. Database {0}'s version is {1}. The latest database version is {2}. Restarting Flat File Tool should prompt you to update.", connProvider.DisplayName, maxDBVersion, DatabaseVersion.Current));
                }
            }

            // Besides choosing the type, DetermineFileType fills _badHeader and _badValue when it
            // returns Mangled, so it must run before the Mangled message below is formatted.
            FFTFileType ffType = DetermineFileType(filePath);
            // Excel and OpenDocument files are identified from the extension alone, without
            // opening the file.
            if (ffType == FFTFileType.Excel)
            {
                throw new ArgumentException(string.Format("This file, {0}, can not be imported. This file is an Excel file and not supported by File File Tool. Please use the original file downloaded from PriraVik Billing Online; it should be a text (.txt) or comma separated value (.csv) file.", Path.GetFileName(filePath)));
            }
            switch (ffType)
            {
                case FFTFileType.OpenOfficeCalc:
                    throw new ArgumentException(string.Format("This file, {0}, can not be imported. This file is an Open Document Spreadsheet, commonly used by OpenOffice, and not supported by File File Tool. Please use the original file downloaded from PriraVik Billing Online; it should be a text (.txt) or comma separated value (.csv) file.", Path.GetFileName(filePath)));
                // Format argument {1} is the header and {2} the value, so the message reads as the
                // value found in that column.
                case FFTFileType.Mangled:
                    throw new ArgumentException(string.Format("This file can not be imported. The file, {0}, has an invalid value ({2}) in {1}. Opening and saving a file using Excel or other spreadsheet program can replace valid data with invalid data. Please use the original downloaded file.", Path.GetFileName(filePath), _badHeader, _badValue));
                case FFTFileType.Unknown:
                    throw new ArgumentException(string.Format("The file {0} is not a valid file. It can not be imported.", Path.GetFileName(filePath)));
                // Empty and NoContent results from DetermineFileType, like any other type without
                // a case in the inner switch, fall through to its default and yield
                // Importer_Unknown.
                default:
                    switch (ffType)
                    {
                        // Files laid out like the FBOExpressGroundVariant headers arrive here
                        // already typed as FBOExpressGround, so both layouts share this importer.
                        case FFTFileType.FBOExpressGround:
                            return new Importer_FBOExpressGround { FilePath = filePath, ConnectionProvider = connProvider };
                        case FFTFileType.FBOExpressGround2011:
                            return new Importer_FBOExpressGround2011 { FilePath = filePath, ConnectionProvider = connProvider };
                        case FFTFileType.FBOSmartPost:
                            return new Importer_FBOSmartPost { FilePath = filePath, ConnectionProvider = connProvider };
                        case FFTFileType.FFTv3Export:
                            return new Importer_FFFTv3Export { FilePath = filePath, ConnectionProvider = connProvider };
                        case FFTFileType.EDIExpressGround:
                            return new Importer_EDIExpressGround { FilePath = filePath, ConnectionProvider = connProvider };
                        case FFTFileType.EDIExpressGroundC3PO:
                            return new Importer_EDIExpressGround_C3PO { FilePath = filePath, ConnectionProvider = connProvider };
                        case FFTFileType.EDIExpressGroundJAN15:
                            return new Importer_EDIExpressGround_Jan15 { FilePath = filePath, ConnectionProvider = connProvider };
                        case FFTFileType.EDISmartPost:
                            return new Importer_EDISmartPost { FilePath = filePath, ConnectionProvider = connProvider };
                        case FFTFileType.FFTv45Export:
                            return new Importer_FFTv45Export { FilePath = filePath, ConnectionProvider = connProvider };
                        case FFTFileType.FBOExpressGroundC3PO:
                            return new Importer_FBOExpressGround_C3PO { FilePath = filePath, ConnectionProvider = connProvider };
                        case FFTFileType.FBOExpressGroundJan15:
                            return new Importer_FBOExpressGround_Jan15 { FilePath = filePath, ConnectionProvider = connProvider };
                        default:
                            // Only the path is set; this importer gets no connection provider.
                            return new Importer_Unknown { FilePath = filePath };
                    }
            }
        }

        /// <summary>
        /// Decides from the extension first, then from content: the first non-blank line is the
        /// header, and up to 20 following non-empty lines form a sample. Results are checked in
        /// order Excel, OpenOfficeCalc, Empty, NoContent, FFTv45Export, Mangled, then known header
        /// layouts, else Unknown.
        /// </summary>
        private FFTFileType DetermineFileType(string flatFilePath)
        {
            // Example: "bill.xlsx" gives ".XLSX", which starts with ".XL" and is typed Excel; a
            // path with no extension gives an empty string and matches neither check.
            var flatFileExt = Path.GetExtension(flatFilePath).ToUpper();
            if(flatFileExt.StartsWith(".XL"))
            {
                return FFTFileType.Excel;
            }
            if(flatFileExt.StartsWith(".ODS"))
            {
                return FFTFileType.OpenOfficeCalc;
            }
            string headerLine;
            var contentLines = new List<string>();
            // FileShare.Read lets other readers keep the file open while it is sniffed.
            using (var fs = new FileStream(flatFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (var reader = new StreamReader(fs))
                {
					headerLine = reader.ReadLine();
                    // Skips leading lines that are empty or whitespace only; headerLine ends up
                    // null when the whole file is blank.
                    while (headerLine != null && headerLine.Trim() == string.Empty)
                    {
						headerLine = reader.ReadLine();
                    }
					if (headerLine != null && (headerLine.Trim() != string.Empty))
                    {
						var contentLine = reader.ReadLine();
                        // At most 20 lines past the header are kept, however large the file. Only
                        // exactly empty lines are skipped here, so a whitespace-only line counts
                        // as content.
                        while (contentLine != null && contentLines.Count < 20)
                        {
                            if (contentLine != string.Empty)
                            {
                                contentLines.Add(contentLine);
                            }
                            contentLine = reader.ReadLine();
						}
                    }
				}
            }
			// A null header means the file was empty or held only blank lines.
			if (headerLine == null)
            {
                return FFTFileType.Empty;
            }
            // A header with no non-empty line after it gives NoContent.
            if (contentLines.Count == 0)
            {
                return FFTFileType.NoContent;
            }
            // The v4.5 export marker is tested before any delimiter parsing or mangled check, so
            // that format's content is never scanned for scientific notation. Matching ignores
            // case, because the line is upper-cased and the literal is already upper case.
            if (headerLine.ToUpper().Contains("FFT DATA EXPORT"))
            {
                return FFTFileType.FFTv45Export;
            }

            string[] headers;
            char delimiter;
            char quote;
            GetHeaders(headerLine, out headers, out delimiter, out quote);
            string badHeader;
            string badValue;
			// Runs before any layout match, so a file holding such a value is rejected even if its
			// headers would match no known layout.
			if (IsContentMangled(contentLines, headers, delimiter, quote, out badHeader, out badValue))
            {
                _badHeader = badHeader;
                _badValue = badValue;
                return FFTFileType.Mangled;
            }
			// Layouts are tried in this fixed order and the first match wins. The first nine need
			// the exact same headers in the same order; the last two only need every file header
			// to appear in the expected list.
			var fileType = FFTFileType.Unknown;
            if (DoHeadersMatch(headers, DatabaseHelper.GetHeadersForFileType(FFTFileType.FBOExpressGround)))
            {
                fileType = FFTFileType.FBOExpressGround;
            }
            else if (DoHeadersMatch(headers, DatabaseHelper.GetHeadersForFileType(FFTFileType.FBOExpressGroundVariant)))
            {
                // The variant layout maps to the same FBOExpressGround type as the standard one.
                fileType = FFTFileType.FBOExpressGround;
            }
            else if (DoHeadersMatch(headers, DatabaseHelper.GetHeadersForFileType(FFTFileType.FBOExpressGround2011)))
            {
                fileType = FFTFileType.FBOExpressGround2011;
            }
            else if (DoHeadersMatch(headers, DatabaseHelper.GetHeadersForFileType(FFTFileType.FBOSmartPost)))
            {
                fileType = FFTFileType.FBOSmartPost;
            }
            else if (DoHeadersMatch(headers, DatabaseHelper.GetHeadersForFileType(FFTFileType.FFTv3Export)))
            {
                fileType = FFTFileType.FFTv3Export;
            }
            else if (DoHeadersMatch(headers, DatabaseHelper.GetHeadersForFileType(FFTFileType.EDIExpressGround)))
            {
                fileType = FFTFileType.EDIExpressGround;
            }
            else if (DoHeadersMatch(headers, DatabaseHelper.GetHeadersForFileType(FFTFileType.EDIExpressGroundC3PO)))
            {
                fileType = FFTFileType.EDIExpressGroundC3PO;
            }
            else if (DoHeadersMatch(headers, DatabaseHelper.GetHeadersForFileType(FFTFileType.EDIExpressGroundJAN15)))
            {
                fileType = FFTFileType.EDIExpressGroundJAN15;
            }
            else if (DoHeadersMatch(headers, DatabaseHelper.GetHeadersForFileType(FFTFileType.FBOExpressGroundC3PO)))
            {
                fileType = FFTFileType.FBOExpressGroundC3PO;
            }
            else if (DoSubsetHeadersMatch(headers, DatabaseHelper.GetHeadersForFileType(FFTFileType.EDISmartPost)))
            {
                fileType = FFTFileType.EDISmartPost;
            }
            else if (DoSubsetHeadersMatch(headers, DatabaseHelper.GetHeadersForFileType(FFTFileType.FBOExpressGroundJan15)))
			{
				fileType = FFTFileType.FBOExpressGroundJan15;
			}
			return fileType;
        }

        /// <summary>
        /// Tries ';', then ',', then tab, keeping a delimiter only if it yields at least 8 pieces;
        /// tab is kept whatever it yields. Example: "A,B,C,D,E,F,G,H" splits on ';' into 1 piece
        /// and on ',' into 8, so ',' is used.
        /// </summary>
        private void GetHeaders(string headerLine, out string[] headers, out char delimiter, out char quote)
        {
            delimiter = ';';
            headers = headerLine.Split(delimiter);
            if (headers.Length < 8)
            {
                delimiter = ',';
                headers = headerLine.Split(delimiter);
            }
            if (headers.Length < 8)
            {
                delimiter = '\t';
                headers = headerLine.Split(delimiter);
            }
            // Infers the quote character from the first raw field: if its first and last
            // characters are equal, that character is the quote, otherwise '*' marks unquoted
            // data. "\"Account\"" gives '"' and Account gives '*'. The first field's first
            // character is read, so that field must be non-empty.
            quote = headers[0][0] == headers[0][headers[0].Length - 1] ? headers[0][0] : '*';

            // Trims double quotes, spaces, tabs and NUL characters from each header and drops any
            // that end up empty, so the returned array can be shorter than the raw field count.
            var cleanedHeaders = new List<string>();
            for (var i = 0; i < headers.Length; i++)
            {
                headers[i] = headers[i].Trim('"', ' ', '\t', '\0');
                if (headers[i].Length > 0)
                {
                    cleanedHeaders.Add(headers[i]);
                }
            }
            headers = cleanedHeaders.ToArray();
        }

        /// <summary>
        /// Returns true at the first value in the sampled lines that is entirely scientific
        /// notation, after removing one surrounding pair of the detected quote. badHeader is the
        /// header at the same position. Both outputs stay null when it returns false. Lines are
        /// split on the delimiter alone, so a quoted field that contains the delimiter is split
        /// too.
        /// </summary>
        private static bool IsContentMangled(IEnumerable<string> contentLines, string[] headers, char delimiter, char quote, out string badHeader, out string badValue)
        {
            badHeader = null;
            badValue = null;
            foreach (var contentLine in contentLines)
            {
                string[] contentLineValues = contentLine.Split(delimiter);
                for (var i = 0; i < contentLineValues.Length; i++)
                {
                    string contentLineValue = contentLineValues[i];
                    // For a one-character value, Substring(1, -1) would throw, so Length > 1
                    // guards it; '*' means no quote was detected. With quote '"', "\"1.5E+10\""
                    // becomes 1.5E+10 and matches.
                    if (contentLineValue.Length > 1 && quote != '*' && contentLineValue[0] == quote && contentLineValue[contentLineValue.Length - 1] == quote)
                    {
                        contentLineValue = contentLineValue.Substring(1, contentLineValue.Length - 2);
                    }
                    if (SCI_NOTATION_REGEX.IsMatch(contentLineValue))
                    {
                        badHeader = headers[i];
                        badValue = contentLineValue;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares ordinally and case-sensitively, position by position. A length difference or a
        /// single mismatch gives false, while two empty arrays match.
        /// </summary>
        private static bool DoHeadersMatch(string[] headers1, string[] headers2)
        {
            bool answer = true;
            if (headers1.Length == headers2.Length)
            {
                for (int i = 0; i < headers1.Length; i++)
                {
                    if (headers1[i] != headers2[i])
                    {
                        answer = false;
                        break;
                    }
                }
            }
            else
            {
                answer = false;
            }
            return answer;
        }

        /// <summary>
        /// True when every entry of smallerSet appears in largerSet, either exactly or after
        /// removing NUL characters, trimming and upper-casing both sides. Order and extra entries
        /// in largerSet do not matter, and an empty smallerSet returns true. Example: a file header
        /// " account\0" matches an expected "ACCOUNT".
        /// </summary>
        private static bool DoSubsetHeadersMatch(string[] smallerSet, string[] largerSet)
        {
            var missingHeaders = new List<string>();
            for (var i = 0; i < smallerSet.Length; i++)
            {
                if (!largerSet.Contains(smallerSet[i]))
                {
                    var found = false;
                    for (var j = 0; j < largerSet.Length; j++)
                    {
                        // This normalised comparison only runs for headers the exact Contains
                        // check missed.
                        if (smallerSet[i].Replace("\0",string.Empty).Trim().ToUpper() == largerSet[j].Replace("\0", string.Empty).Trim().ToUpper())
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        missingHeaders.Add(smallerSet[i]);
                    }
                }
            }
            return missingHeaders.Count == 0;
        }
    }
}

namespace PriraVik.Data.FileHandling.FFTv45Export
{
    /// <summary>
    /// Imports an export whose sections each start with a marker line such as "* FBOData", followed
    /// by a header line, data rows and a blank line. The counters and _worker are reset on each
    /// ImportFile call and shared by the section readers, which advance _readLineCount for every
    /// line they consume.
    /// </summary>
    public class FFTv45Importer
    {
        /// <summary>
        /// _totalLineCount comes from the first pass, _readLineCount counts lines consumed in the
        /// second, _percentOfTotalLines is the reporting interval and _percentComplete the last
        /// percentage reported.
        /// </summary>
        private int _totalLineCount,
                    _readLineCount,
                    _percentOfTotalLines,
                    _percentComplete;

        private System.ComponentModel.BackgroundWorker _worker;

        /// <summary>
        /// Returns false only when the main loop sees a pending cancellation at the top of an
        /// iteration; a section reader that sees one returns early and leaves the loop to notice it
        /// at its next check. Otherwise every section is staged, the staged rows are moved, and it
        /// returns true.
        /// </summary>
        public bool ImportFile(string filePath, Connection connection, System.ComponentModel.BackgroundWorker worker)
        {
            _totalLineCount = 0;
            _readLineCount = 0;
            _percentComplete = 0;
            _worker = worker;

            // The first pass only counts lines, so percentages can be computed during the second
            // pass.
            using (var fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(fs))
                {
                    while (!sr.EndOfStream)
                    {
                        sr.ReadLine();
                        _totalLineCount++;
                    }
                }
            }

            // Progress is reported about every 1% of lines; Math.Max keeps the interval at least 1
            // so the modulo checks never divide by zero. Example: 250 lines give 2, and 50 lines
            // give 1 instead of 0.
            _percentOfTotalLines = Math.Max(1, _totalLineCount / 100);

			// Every staging table is emptied first, so only this file's rows are staged and later
			// moved.
			connection.ExecuteNonQuery("TRUNCATE TABLE STAGE_ChargeCodes" + "\r\n" +
                                       "TRUNCATE TABLE STAGE_Commodities" + "\r\n" +
                                       "TRUNCATE TABLE STAGE_FBOData" + "\r\n" +
                                       "TRUNCATE TABLE STAGE_FBOHeaderCharges" + "\r\n" +
                                       "TRUNCATE TABLE STAGE_FBOHeaderData" + "\r\n" +
                                       "TRUNCATE TABLE STAGE_Multiweights");

			using (var fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(fs))
                {
                    // The first line is read and counted before the loop, so _readLineCount
                    // matches the lines actually consumed.
                    var line = sr.ReadLine();
                    _readLineCount++;
					// The loop ends as soon as the stream is exhausted, so the file's final line
					// is never tested for a marker.
					while (!sr.EndOfStream)
                    {
						if (_worker.CancellationPending)
                        {
                            return false;
                        }

                        // Each section reader consumes its header, rows and terminating blank line
                        // from this same reader, so after it returns the loop moves on to the line
                        // after that section. None of the five marker strings contains another, so
                        // Contains sends each marker to one reader.
                        if (line.Contains("* FBOHeaderData"))
                        {
							ImportFBOHeaderData(sr, connection);
						}
                        if (line.Contains("* FBOHeaderCharges"))
                        {
							ImportFBOHeaderCharges(sr, connection);
						}
                        if (line.Contains("* Multiweights"))
                        {
							ImportMultiweights(sr, connection);
						}
                        if (line.Contains("* FBOData"))
                        {
							ImportFBOData(sr, connection);
						}
                        if (line.Contains("* ChargeCodes"))
                        {
							ImportChargeCodes(sr, connection);
						}

                        line = sr.ReadLine();
                        _readLineCount++;
                        // The percentage is truncated to an integer: 38 of 250 lines gives 15.
                        if (_readLineCount % _percentOfTotalLines == 0)
                        {
                            _percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
							_worker.ReportProgress(_percentComplete, Progress.ImportingData);
                        }
					}

                    // After the loop, progress is set to 100 and reported as CleaningUp while
                    // staged rows are moved, then reported again as Finished.
                    _percentComplete = 100;
					_worker.ReportProgress(_percentComplete, Progress.CleaningUp);
					MoveDataFromStagingToMainTables(connection);
					_worker.ReportProgress(_percentComplete, Progress.Finished);
				}
			}
			return true;
        }

        /// <summary>
        /// Child rows (header charges, charge codes) are deleted through their parents before the
        /// parents are deleted, and new children are inserted only after their parents so the joins
        /// can find the new FBOHeaderDataId and FBODataId. Header data is replaced by
        /// BillingGroupId, FBOData by account, billing group, tracking and package id, while
        /// Multiweights rows are appended with no delete. INSERT ... SELECT * needs each staging
        /// table to have the same columns, in the same order, as its main table.
        /// </summary>
        private void MoveDataFromStagingToMainTables(Connection connection)
        {
            //First: clear out existing records from main tables that are in the staging table
            //(due to a possible overlap in importing)

            //Delete FBOHeaderCharges whose parent FBOHeaderData is in staging table
            //and delete FBOHeaderData that is in staging table
            connection.ExecuteNonQuery(@"DELETE HC
FROM STAGE_FBOHeaderCharges AS SHC
	JOIN FBOHeaderData AS H
		ON SHC.BillingGroupId = H.BillingGroupId
		AND SHC.InvoiceNumber = H.InvoiceNumber
	JOIN FBOHeaderCharges AS HC
		ON HC.FBOHeaderDataId = H.FBOHeaderDataId

DELETE F 
FROM FBOHeaderData AS F JOIN STAGE_FBOHeaderData AS S
	ON F.BillingGroupId = S.BillingGroupId

INSERT INTO FBOHeaderData
SELECT * FROM STAGE_FBOHeaderData

TRUNCATE TABLE STAGE_FBOHeaderData", 300);

            //Insert FBOHeaderCharges that are in staging table
            connection.ExecuteNonQuery(@"INSERT INTO FBOHeaderCharges (FBOHeaderDataId, CodeOrder, ChargeCode, Amount)
SELECT H.FBOHeaderDataId, S.CodeOrder, S.ChargeCode, S.Amount
FROM STAGE_FBOHeaderCharges AS S JOIN FBOHeaderData AS H
	ON S.InvoiceNumber = H.InvoiceNumber
	AND S.BillingGroupId = H.BillingGroupId

TRUNCATE TABLE STAGE_FBOHeaderCharges", 300);

            //Delete ChargeCodes then FBOData that is in the staging table
            connection.ExecuteNonQuery(@"DELETE C
FROM STAGE_ChargeCodes AS S
	JOIN FBOData AS F 
		ON S.InvoiceNumber = F.InvoiceNumber
		AND S.TrackingId = F.TrackingId
		AND S.PackageIdNumber = F.PackageIdNumber
	JOIN ChargeCodes AS C
		ON C.FBODataId = F.FBODataId
		
DELETE F
FROM STAGE_FBOData AS S JOIN FBOData AS F
	ON S.AccountNumber = F.AccountNumber
	AND S.BillingGroupId = F.BillingGroupId
	AND S.TrackingId = F.TrackingId
	AND S.PackageIdNumber = F.PackageIdNumber

INSERT INTO FBOData
SELECT * FROM STAGE_FBOData

TRUNCATE TABLE STAGE_FBOData", 300);

            //Insert Multiweights from Staging table
            connection.ExecuteNonQuery(@"INSERT INTO Multiweights
SELECT * FROM STAGE_Multiweights

TRUNCATE TABLE STAGE_Multiweights", 300);

            //Insert new ChargeCodes
            connection.ExecuteNonQuery(@"INSERT INTO ChargeCodes (FBODataId, CodeOrder, ChargeCode, Amount, Quantity)
SELECT F.FBODataId, CodeOrder, ChargeCode, Amount, Quantity
FROM STAGE_ChargeCodes AS S JOIN FBOData AS F
	ON S.InvoiceNumber = F.InvoiceNumber
	AND S.TrackingId = F.TrackingId
	AND S.PackageIdNumber = F.PackageIdNumber

TRUNCATE TABLE STAGE_ChargeCodes", 300);
        }

        /// <summary>
        /// Sends one INSERT per data row into STAGE_Commodities, leaving out the first two columns
        /// of both the header and each row. A row whose insert throws is skipped and the import
        /// continues. Reading stops at the first empty or whitespace-only line; a section that
        /// reaches end of file without one hands a null line to Trim.
        /// </summary>
        private void ImportCommodities(System.IO.StreamReader reader, Connection connection)
        {
            var headers = SplitLine(reader.ReadLine());
            var sql = new System.Text.StringBuilder();
            sql.Append("INSERT INTO STAGE_Commodities (");
            for (int i = 2; i < headers.Length; i++)
            {
                sql.Append(QuoteIdentifier(headers[i]));
                sql.Append(',');
            }
            sql.Remove(sql.Length - 1, 1);
            sql.Append(")");
            sql.AppendLine();
            sql.Append("VALUES (");
            // The statement prefix and its length are kept so the builder can be reset after each
            // row and an empty row detected.
            int baseLength = sql.Length;
            var strBase = sql.ToString();
            var line = reader.ReadLine();
            _readLineCount++;
            while (line.Trim().Length > 0)
            {
                var values = SplitLine(line);
                for (int i = 2; i < values.Length; i++)
                {
                    sql.Append('\'');
                    // Every value is sent as a single-quoted string literal with embedded quotes
                    // doubled, so O'Neil becomes 'O''Neil' and conversion to column types is left
                    // to SQL Server.
                    sql.Append(values[i].Trim().Replace("'", "''"));
                    sql.Append('\'');
                    sql.Append(",");
                }
                sql.Remove(sql.Length - 1, 1);
                sql.Append(")");
                // A row with no values past the skipped columns only loses the trailing '(' and
                // gains ')', leaving the length equal to baseLength, so nothing is executed; any
                // value makes the statement longer.
                if (sql.Length > baseLength)
                {
                    try
                    {
                        connection.ExecuteNonQuery(sql.ToString());
                    }
                    catch { }
                }
                // Resets the builder to the saved prefix for the next row.
                sql.Remove(0, sql.Length);
                sql.Append(strBase);

                line = reader.ReadLine();
                _readLineCount++;
                // Cancellation is checked only on interval lines, so a reader can handle up to
                // _percentOfTotalLines more rows after a cancel is requested.
                if (_readLineCount % _percentOfTotalLines == 0)
                {
                    if (_worker.CancellationPending)
                    {
                        return;
                    }
                    _percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
                    _worker.ReportProgress(_percentComplete, Progress.ImportingData);
                }
            }

			// Reports progress once more when the section ends, even when no interval boundary was
			// reached inside it.
			_percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
			_worker.ReportProgress(_percentComplete, Progress.ImportingData);
		}

		/// <summary>
		/// Uses the same per-row pattern as the commodities reader for STAGE_ChargeCodes, also
		/// leaving out the first two columns.
		/// </summary>
		private void ImportChargeCodes(System.IO.StreamReader reader, Connection connection)
        {
            var headers = SplitLine(reader.ReadLine());
            var sql = new System.Text.StringBuilder();
            sql.Append("INSERT INTO STAGE_ChargeCodes (");
            for (int i = 2; i < headers.Length; i++)
            {
                sql.Append(QuoteIdentifier(headers[i]));
                sql.Append(',');
            }
            sql.Remove(sql.Length - 1, 1);
            sql.Append(")");
            sql.AppendLine();
            sql.Append("VALUES (");
            int baseLength = sql.Length;
            var strBase = sql.ToString();
            var line = reader.ReadLine();
            _readLineCount++;
            while (line.Trim().Length > 0)
            {
                var values = SplitLine(line);
                for (int i = 2; i < values.Length; i++)
                {
                    sql.Append('\'');
                    sql.Append(values[i].Trim().Replace("'", "''"));
                    sql.Append('\'');
                    sql.Append(",");
                }
                sql.Remove(sql.Length - 1, 1);
                sql.Append(")");
                if (sql.Length > baseLength)
                {
                    try
                    {
                        connection.ExecuteNonQuery(sql.ToString());
                    }
                    catch { }
                }
                sql.Remove(0, sql.Length);
                sql.Append(strBase);

                line = reader.ReadLine();
                _readLineCount++;
                if (_readLineCount % _percentOfTotalLines == 0)
                {
                    if (_worker.CancellationPending)
                    {
                        return;
                    }
                    _percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
                    _worker.ReportProgress(_percentComplete, Progress.ImportingData);
                }
            }
			_percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
            _worker.ReportProgress(_percentComplete, Progress.ImportingData);
        }

        /// <summary>
        /// Stages rows one INSERT at a time, leaving out only the first column and any
        /// MultiweightId column, which is dropped from both the column list and the values.
        /// </summary>
        private void ImportFBOData(System.IO.StreamReader reader, Connection connection)
        {
			var headers = SplitLine(reader.ReadLine());
            var sql = new System.Text.StringBuilder();
            sql.Append("INSERT INTO STAGE_FBOData (");
            // Stays -1 when no MultiweightId header exists, so no value position is skipped.
            int multiweightIndex = -1;
            for (int i = 1; i < headers.Length; i++)
            {
                if (headers[i] != "MultiweightId")
                {
                    sql.Append(QuoteIdentifier(headers[i]));
                    sql.Append(',');
                }
                else
                {
                    multiweightIndex = i;
                }
            }
            sql.Remove(sql.Length - 1, 1);
            sql.Append(")");
            sql.Append("\n");
            sql.Append(" VALUES (");
            int baseLength = sql.Length;
            var strBase = sql.ToString();
            var line = reader.ReadLine();
            _readLineCount++;
            while (line.Trim().Length > 0)
            {
                var values = SplitLine(line);
                for (int i = 1; i < values.Length; i++)
                {
                    if (i != multiweightIndex)
                    {
                        // A blank value at position 68, such as a quoted empty field, is staged as
                        // '0' instead of an empty string.
                        if (i == 68 && values[i].Trim().Length == 0)
                        {
                            values[i] = "0";
                        }
                        sql.Append('\'');
                        sql.Append(values[i].Trim().Replace("'", "''"));
                        sql.Append('\'');
                        sql.Append(",");
                    }
                }
                sql.Remove(sql.Length - 1, 1);
                sql.Append(")");
                if (sql.Length > baseLength)
                {
                    try
                    {
                        connection.ExecuteNonQuery(sql.ToString());
                    }
                    catch { }
                }
                sql.Remove(0, sql.Length);
                sql.Append(strBase);

                line = reader.ReadLine();
                _readLineCount++;
                if (_readLineCount % _percentOfTotalLines == 0)
                {
                    if (_worker.CancellationPending)
                    {
                        return;
                    }
                    _percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
                    _worker.ReportProgress(_percentComplete, Progress.ImportingData);
                }
            }
			_percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
            _worker.ReportProgress(_percentComplete, Progress.ImportingData);
		}

		/// <summary>
		/// Builds a single multi-row INSERT for the whole section, leaving out the first column.
		/// Since it is one statement, a failure anywhere loses every row of the section, and a
		/// cancellation returns before anything is sent.
		/// </summary>
		private void ImportMultiweights(System.IO.StreamReader reader, Connection connection)
        {
			var headers = SplitLine(reader.ReadLine());
            var sql = new System.Text.StringBuilder();
            sql.Append("INSERT INTO STAGE_Multiweights (");
            for (int i = 1; i < headers.Length; i++)
            {
                sql.Append(QuoteIdentifier(headers[i]));
                sql.Append(',');
            }
            sql.Remove(sql.Length - 1, 1);
            sql.Append(")");
            sql.Append("\n");
            sql.Append(" VALUES (");
            int baseLength = sql.Length;
            var line = reader.ReadLine();
            _readLineCount++;
            while (line.Trim().Length > 0)
            {
                var values = SplitLine(line);
                for (int i = 1; i < values.Length; i++)
                {
                    sql.Append('\'');
                    sql.Append(values[i].Trim().Replace("'", "''"));
                    sql.Append('\'');
                    sql.Append(",");
                }
                sql.Remove(sql.Length - 1, 1);
                // Each row is followed by "),\n(" so the next row can be appended directly.
                sql.Append("),");
                sql.Append("\n");
                sql.Append("(");
                line = reader.ReadLine();
                _readLineCount++;
                if (_readLineCount % _percentOfTotalLines == 0)
                {
                    if (_worker.CancellationPending)
                    {
                        return;
                    }
                    _percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
                    _worker.ReportProgress(_percentComplete, Progress.ImportingData);
                }
            }

            // Removes the trailing ",\n(" and leaves ")" after the last row. With no rows the
            // builder still ends in "VALUES (", and this removes "S (", dropping below baseLength
            // so nothing is executed.
            sql.Remove(sql.Length - 3, 3);
            var insertStatement = sql.ToString();

            if (sql.Length > baseLength)
            {
                try
                {
					connection.ExecuteNonQuery(insertStatement);
				}
                catch { }
            }
			_percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
            _worker.ReportProgress(_percentComplete, Progress.ImportingData);
		}

		/// <summary>
		/// Batched like the multiweights reader into STAGE_FBOHeaderCharges, but leaves out the
		/// first two columns.
		/// </summary>
		private void ImportFBOHeaderCharges(System.IO.StreamReader reader, Connection connection)
        {
            var headers = SplitLine(reader.ReadLine());
            var sql = new System.Text.StringBuilder();
            sql.Append("INSERT INTO STAGE_FBOHeaderCharges (");
            for (int i = 2; i < headers.Length; i++)
            {
                sql.Append(QuoteIdentifier(headers[i]));
                sql.Append(',');
            }
            sql.Remove(sql.Length - 1, 1);
            sql.Append(")");
            sql.AppendLine();
            sql.Append("VALUES (");
            int baseLength = sql.Length;
            var line = reader.ReadLine();
            _readLineCount++;
            while (line.Trim().Length > 0)
            {
                var values = SplitLine(line);
                for (int i = 2; i < values.Length; i++)
                {
                    sql.Append('\'');
                    sql.Append(values[i].Trim().Replace("'", "''"));
                    sql.Append('\'');
                    sql.Append(",");
                }
                sql.Remove(sql.Length - 1, 1);
                sql.Append("),");
                sql.Append("\n");
                sql.Append("(");
                line = reader.ReadLine();
                _readLineCount++;
                if (_readLineCount % _percentOfTotalLines == 0)
                {
                    if (_worker.CancellationPending)
                    {
                        return;
                    }
                    _percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
                    _worker.ReportProgress(_percentComplete, Progress.ImportingData);
                }
            }

            sql.Remove(sql.Length - 3, 3);
            var insertStatement = sql.ToString();

            if (sql.Length > baseLength)
            {
                try
                {
                    connection.ExecuteNonQuery(insertStatement);
                }
                catch { }
            }
			_percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
            _worker.ReportProgress(_percentComplete, Progress.ImportingData);
		}

		/// <summary>
		/// Batched like the multiweights reader into the header-data staging table, leaving out the
		/// first column.
		/// </summary>
		private void ImportFBOHeaderData(System.IO.StreamReader reader, Connection connection)
        {
			var headers = SplitLine(reader.ReadLine());
            var sql = new System.Text.StringBuilder();
            sql.Append("INSERT INTO STAGE_FBOHEADERDATA (");
            for (int i = 1; i < headers.Length; i++)
            {
                sql.Append(QuoteIdentifier(headers[i]));
                sql.Append(',');
            }
            sql.Remove(sql.Length - 1, 1);
            sql.Append(")");
            sql.Append(" VALUES (");
            int baseLength = sql.Length;

            var line = reader.ReadLine();
            _readLineCount++;
            while (line.Trim().Length > 0)
            {
                var values = SplitLine(line);
                for (int i = 1; i < values.Length; i++)
                {
                    sql.Append('\'');
                    sql.Append(values[i].Trim().Replace("'", "''"));
                    sql.Append('\'');
                    sql.Append(",");
                }
                sql.Remove(sql.Length - 1, 1);
                sql.Append("),");
                sql.Append("\n");
                sql.Append("(");
                line = reader.ReadLine();
                _readLineCount++;
                if (_readLineCount % _percentOfTotalLines == 0)
                {
                    if (_worker.CancellationPending)
                    {
                        return;
                    }
                    _percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
                    _worker.ReportProgress(_percentComplete, Progress.ImportingData);
                }
            }

            sql.Remove(sql.Length - 3, 3);
            if (sql.Length > baseLength)
            {
                var insertStatement = sql.ToString();
                if (sql.Length > baseLength)
                {
                    try
                    {
						connection.ExecuteNonQuery(insertStatement);
					}
                    catch { }
                }
            }

            // Here cancellation is checked after the batch is sent, so this section's rows are
            // already staged and only the final progress report is skipped.
            if (_worker.CancellationPending)
            {
                return;
            }
            _percentComplete = (int)(100.0 * ((double)_readLineCount / (double)_totalLineCount));
            _worker.ReportProgress(_percentComplete, Progress.ImportingData);
		}

		/// <summary>
		/// Applies SQL Server bracket quoting after trimming: " CodeOrder " becomes "[CodeOrder]"
		/// and "Amount]x" becomes "[Amount]]x]".
		/// </summary>
		private static string QuoteIdentifier(string name)
		{
			return "[" + name.Trim().Replace("]", "]]") + "]";
		}

		/// <summary>
		/// Always splits on commas and removes empty entries, so "a,,b" yields two pieces and later
		/// values shift left. A piece quoted at both ends loses all its double quotes, so
		/// "\"12\",\"AB\"" yields 12 and AB.
		/// </summary>
		private string[] SplitLine(string line)
        {
            var words = new System.Collections.Generic.List<string>();
            var tmpWords = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < tmpWords.Length; i++)
            {
                if (tmpWords[i].StartsWith("\"") && tmpWords[i].EndsWith("\""))
                {
                    words.Add(tmpWords[i].Replace("\"", ""));
                }
                else
                {
                    // A piece not quoted at both ends starts a forward scan to the next piece
                    // ending in a double quote; pieces from quoteStart up to, but not including,
                    // that one are joined without separators, and the outer loop resumes after it.
                    int quoteStart = i;
                    while (!tmpWords[i].EndsWith("\""))
                    {
                        i++;
                    }
                    int quoteEnd = i;
                    var sb = new System.Text.StringBuilder();
                    for (int j = quoteStart; j < quoteEnd; j++)
                    {
                        sb.Append(tmpWords[j]);
                    }
                    words.Add(sb.ToString());
                }
            }
            return words.ToArray();
        }
    }
}
