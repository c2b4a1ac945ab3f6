using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PriraVik.Data.FileHandling
{
    /// <summary>
    /// This class is used to identify the type of the given Priravik File Tool format file.
    /// </summary>
    public static class FFTFileTypeIdentifier
    {
        private const char FBO_DELIMITER = ';';
        private const char EDI_DELIMITER = ',';

        #region methods

        /// <summary>
        /// Identify the format type of the given file.
        /// </summary>
        /// <param name="filePath">The file whose format will be determined.</param>
        /// <returns>The type of the priravik file tool format file specified.</returns>
        public static FFTFileType Identify(string filePath)
        {
            // Every failure path below leaves this value as Unknown, so callers get a result
            // rather than an exception from this overload.
            FFTFileType fftFileType = FFTFileType.Unknown;

            // If the file is not found, return Unknown.
            if (!File.Exists(filePath))
            {
                return fftFileType;
            }

            // Besides IOException, any error raised while opening or reading, such as an access or
            // encoding error, is also mapped to Unknown.
            try
            {
                // Open the file, and determine its form by inspecting its headers
                using (FileStream fftFileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    fftFileType = Identify(fftFileStream);
                }
            }
            catch (IOException)
            {
                fftFileType = FFTFileType.Unknown;
            }
            catch
            {
                fftFileType = FFTFileType.Unknown;
            }

            return fftFileType;
        }

        /// <summary>
        /// Identify the format type of the given file stream.
        /// </summary>
        /// <param name="fftFileStream">The file stream whose format will be determined.</param>
        /// <returns>The type of the priravik file tool format file specified.</returns>
        public static FFTFileType Identify(FileStream fftFileStream)
        {
            // Read the first line and if the line matches the v4.5 export header tell it as v4.5 export type.
            using (StreamReader sr = new StreamReader(fftFileStream))
            {
                // ReadLine returns null for an empty stream. The comparison below is then false
                // and identification falls through to the header check.
                string firstLine = sr.ReadLine();
                // The marker must match exactly, with no leading spaces and the same case.
                // Otherwise the file is judged only by its column headers.
                if (firstLine == @"* FFT Data Export")
                    return FFTFileType.FFTv45Export;

                // Start from the top of the file.
                fftFileStream.Position = 0;

                // Check the headers.
                string[] headers = ReadHeaders(fftFileStream);
                // Format detection rests entirely on the header names and their order. The data
                // rows are never read.
                return Identify(headers);
            }
        }

        /// <summary> 
        /// Identify the format type of the given headers.
        /// </summary>
        /// <param name="headers">The list of headers to identify the type of file they provide format support for.</param>
        /// <returns></returns>
        public static FFTFileType Identify(string[] headers)
        {

            // Each entry is trimmed of spaces, tabs and double quotes, so quoted CSV headers such
            // as "\"Invoice Date\"" compare equal to the plain names in the tables below.
            List<string> headerList = new List<string>(headers.Length);
            for (int i = 0; i < headers.Length; i++)
            {
                headerList.Add(headers[i].Trim(' ', '\t', '"'));
            }


            // Blank entries are dropped after trimming. For example, a trailing delimiter that
            // yields a final empty column does not change the count used by the exact-length
            // comparisons.
            headerList.RemoveAll(str => str.Length == 0);
            string[] actualHeaders = headerList.ToArray();


            // Check if FBO file with Priravik Ground or Express tracking
            if (IsFBOExpressGroundHeaders(actualHeaders))
            {
                return FFTFileType.FBOExpressGround;
            }

            // Check if FBO file with Priravik Ground or Smart Post tracking
            if (IsFBOSmartPostHeaders(actualHeaders))
            {
                return FFTFileType.FBOSmartPost;
            }

            // Check if V3 Export file
            if (IsFFTv3ExportHeaders(actualHeaders))
            {
                return FFTFileType.FFTv3Export;
            }

            // Check if EDI file with Priravik Ground and/or Express tracking
            if (IsEDIExpressGroundHeaders(actualHeaders))
            {
                return FFTFileType.EDIExpressGround;
            }

            // Check if EDI file with Priravik Smart Post tracking 
            if (IsEDISmartpostHeaders(actualHeaders))
            {
                return FFTFileType.EDISmartPost;
            }

            // If at this point, the file type is not known.
            return FFTFileType.Unknown;
        }


        /// <summary>
        /// This reads the first line with content. Leading blank or whitespace-only lines are
        /// skipped, and an empty stream yields an empty array, which no layout matches.
        /// </summary>
        private static string[] ReadHeaders(FileStream fftFileStream)
        {
            // Skip forward to the first non-empty line, which holds the headers.
            string headerLine = string.Empty;

            using (StreamReader reader = new StreamReader(fftFileStream))
            {
                // A line of only spaces trims to empty and keeps the loop going. The loop stops at
                // the first line that has visible characters or at end of stream.
                while (!reader.EndOfStream && headerLine.Length < 1)
                    headerLine = reader.ReadLine().Trim();
            }

            // If the header was not found, return empty list.
            if (headerLine == string.Empty)
            {
                return new string[0];
            }

            // Split the line using the delimiters. FBO uses semi-colon and EDI uses comma.
            List<string> headersL = headerLine.Split(FBO_DELIMITER, EDI_DELIMITER).ToList<string>();
            headersL.ForEach(str =>
            {
                str = str.Trim(' ', '\t', '"');
            });

            // Dropping empty pieces removes the gaps left by consecutive or trailing delimiters,
            // for example "A;;B;" becomes ["A", "B"].
            headersL.RemoveAll(str => str.Length == 0);

            return headersL.ToArray();
        }

        /// <summary>
        /// Check if the provided headers make up the header line of FBO Ground and Express format file.
        /// </summary>
        /// <param name="headers">The header parts determined in the file.</param>
        /// <returns>True if the file is FBO Ground and Express file; false if not.</returns>
        private static bool IsFBOExpressGroundHeaders(string[] headers)
        {
            return IsMatchingHeaders(headers, FBO_EXPRESS_GROUND_HEADERS);
        }

        /// <summary>
        /// Check if the provided headers make up the header line of PriraVik FiftTool V3Export Format file.
        /// </summary>
        /// <param name="headers">The header parts determined in the file.</param>
        /// <returns>True if the file is FeddFileTool V3.6 file; false if not.</returns>
        private static bool IsFFTv3ExportHeaders(string[] headers)
        {
            return IsMatchingHeaders(headers, FFTV3_HEADERS);
        }

        /// <summary>
        /// Check if the provided headers make up the header line of FBO Ground and Smart Post format file.
        /// </summary>
        /// <param name="headers">The header parts determined in the file.</param>
        /// <returns>True if the file is FBO Ground and Smart Post file; false if not.</returns>
        private static bool IsFBOSmartPostHeaders(string[] headers)
        {
            return IsMatchingHeaders(headers, FBO_SMARTPOST_HEADERS);
        }

        /// <summary>
        /// Check if the provided headers make up the header line of the EDI Ground and/or Express format file.
        /// </summary>
        /// <param name="headers">The header parts determined in the file.</param>
        /// <returns>True if the file is EDI Ground and/or Express file; false if not.</returns>
        private static bool IsEDIExpressGroundHeaders(string[] headers)
        {
            return IsMatchingHeaders(headers, EDI_EXPRESS_GROUND_HEADERS);
        }

        /// <summary>
        /// Check if the provided headers make up the header line of the EDI Smartpost format file.
        /// </summary>
        /// <param name="headers">The header parts determined in the file.</param>
        /// <returns>True if the file is EDI Smartpost file; false if not.</returns>
        private static bool IsEDISmartpostHeaders(string[] headers)
        {
            // Smart Post EDI files are matched by overlap rather than exact equality. More than
            // 80% of the expected columns must be present, and their order is ignored.
            double matchingPrecentage = HeadersMatchingPrecentage(headers, EDI_SMARTPOST_HEADERS);
            // The comparison is strictly greater than 0.8. With 10 expected columns, 9 present
            // gives 0.9 and matches, while exactly 8 gives 0.8 and does not.
            return matchingPrecentage > 0.8;
        }


        /// <summary>
        /// Determine if the two given arrays are the same.
        /// </summary>
        /// <param name="headers1">The first header to check against.</param>
        /// <param name="headers2">The second header to check against.</param>
        /// <returns>True if the headers are matching; false if not.</returns>
        private static bool IsMatchingHeaders(string[] headers1, string[] headers2)
        {
            bool isMatching = false;
            // When the lengths differ the result stays false without comparing any names. Every
            // table here is non-empty, so an empty header array never matches.
            if (headers1.Length == headers2.Length)
            {
                // Iterate over each element to determine if it is the same. If each element is equal then the
                // arrays are the same.
                isMatching = true;
                for (int idx = 0; idx < headers1.Length; idx++)
                {
                    // header1[idx] can be an empty string; if that is the case that means it is a filler string
                    // which basically tells the FFT to skip an entry.
                    if (headers1[idx].Length != 0)
                    {
                        // The comparison is ordinal and case-sensitive, so "Bill-to Account" and
                        // "Bill-To Account" are different headers.
                        isMatching = headers1[idx] == headers2[idx];

                        // We know definitively at this point that they are not the same,
                        // therefore break.
                        if (!isMatching)
                        {
                            break;
                        }

                    }
                }
            }

            // Result of check is provided.
            return isMatching;
        }

        /// <summary>
        /// Determines the precentage of headers that match the super set of headers.
        /// </summary>
        /// <param name="subset">The subset against which headers are to be tested.</param>
        /// <param name="superset">The superset against which headers are to be tested.</param>
        private static double HeadersMatchingPrecentage(string[] subset, string[] superset)
        {
            return HeadersMatchingPrecentage(subset.ToList(), superset.ToList());
        }

        /// <summary>
        /// Determines the precentage of headers that match the super set of headers.
        /// </summary>
        /// <param name="subset">The subset against which headers are to be tested.</param>
        /// <param name="superset">The superset against which headers are to be tested.</param>
        private static double HeadersMatchingPrecentage(List<string> subset, List<string> superset)
        {
            // The original size is captured before removals shrink the list. It is the denominator
            // of the result.
            var superCount = superset.Count;

            foreach (string str in subset)
            {
                // Remove deletes only the first equal entry. A repeated name in the superset
                // therefore needs the same name repeated in the subset to be fully counted, for
                // example two "Chrg" style duplicates need two occurrences.
                superset.Remove(str);
            }

            // The cast forces floating-point division. With 200 expected names and 30 left
            // unmatched, the result is 1 - 30/200 = 0.85. An empty superset would give a division
            // by zero, which produces NaN for a double.
            return 1 - superset.Count / (double)superCount;
        }


        #endregion

        #region static fields

        /// <summary>
        /// The headers that make up the FBO Ground and Express file format export.
        /// </summary>
        private static readonly string[] FBO_EXPRESS_GROUND_HEADERS = new string[]
        {
            "Bill to Account Number",
            "Invoice Date",
            "Invoice Number",
            "Store ID",
            "Original Amount Due",
            "Current Balance",
            "Payor",
            "Ground Tracking ID Prefix",
            "Express or Ground Tracking ID",
            "Transportation Charge Amount",
            "Net Charge Amount",
            "Service Type",
            "Ground Service",
            "Shipment Date",
            "POD Delivery Date",
            "POD Delivery Time",
            "POD Service Area Code",
            "POD Signature Description",
            "Actual Weight Amount",
            "Actual Weight Units",
            "Rated Weight Amount",
            "Rated Weight Units",
            "Number of Pieces",
            "Bundle Number",
            "Meter Number",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address Line 1",
            "Recipient Address Line 2",
            "Recipient City",
            "Recipient State",
            "Recipient Zip Code",
            "Recipient Country",
            "Shipper Company",
            "Shipper Name",
            "Shipper Address Line 1",
            "Shipper Address Line 2",
            "Shipper City",
            "Shipper State",
            "Shipper Zip Code",
            "Shipper Country",
            "Original Customer Reference",
            "Original Ref#2",
            "Original Ref#3/PO Number",
            "Original Department Reference Description",
            "Updated Customer Reference",
            "Updated Ref#2",
            "Updated Ref#3/PO Number",
            "Updated Department Reference Description",
            "RMA#",
            "Original Recipient Address Line 1",
            "Original Recipient Address Line 2",
            "Original Recipient City",
            "Original Recipient State",
            "Original Recipient Zip Code",
            "Original Recipient Country",
            "Zone Code",
            "Entry Date",
            "Entry Number",
            "Customs Value",
            "Customs Value Currency Code",
            "Declared Value",
            "Declared Value Currency Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Currency Conversion Date",
            "Currency Conversion Rate",
            "Multiweight Number", 
            "Multiweight Total Multiweight Units", 
            "Multiweight Total Multiweight Weight", 
            "Multiweight Total Shipment Charge Amount", 
            "Multiweight Total Shipment Weight",
            "Ground Tracking ID Address Correction Discount Charge Amount",
            "Ground Tracking ID Address Correction Gross Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount"
        };

        /// <summary>
        /// The headers that make up the File Tool V3 file format export.
        /// </summary>
        private static readonly string[] FFTV3_HEADERS = new string[]
        {
            "Bill to Account Number",
            "Invoice Date",
            "Invoice Number",
            "Store ID",
            "Original Amount Due",
            "Current Balance",
            "Payment Payor Code",
            "Ground Tracking ID Prefix",
            "Express or Ground Tracking ID",
            "Transportation Charge Amount",
            "Net Charge Amount",
            "Service Type",
            "Ground Service",
            "Shipment Date",
            "POD Delivery Date",
            "POD Delivery Time",
            "POD Service Area Code",
            "POD Signature Description",
            "Actual Weight Amount",
            "Actual Weight Units",
            "Rated Weight Amount",
            "Rated Weight Units",
            "Number of Pieces",
            "Bundle Number",
            "Meter Number",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address Line 1",
            "Recipient Address Line 2",
            "Recipient City",
            "Recipient State",
            "Recipient Zip Code",
            "Recipient Country",
            "Shipper Company",
            "Shipper Name",
            "Shipper Address Line 1",
            "Shipper Address Line 2",
            "Shipper City",
            "Shipper State",
            "Shipper Zip Code",
            "Shipper Country",
            "Original Customer References Notes",
            "Original Express Shipper Reference 2",
            "Original Purchase Order Number/Express Shipper Ref 3",
            "Original Department Reference Description",
            "Updated Customer Reference Notes",
            "Updated Express Shipper Reference 2",
            "Updated Purchase Order Number/Express Shipper Ref 3",
            "Updated Department Reference Description",
            "RMA Number",
            "Original Recipient Address Line 1",
            "Original Recipient Address Line 2",
            "Original Recipient City",
            "Original Recipient State",
            "Original Recipient Zip Code",
            "Original Recipient Country",
            "Zone Code",
            "Entry Date",
            "Entry Number",
            "Customs Value",
            "Customs Value Currency Code",
            "Declared Value",
            "Declared Value Currency Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Currency Conversion Date",
            "Currency Conversion Rate",
            "Multiweight Number",
            "Multiweight Total Multiweight Units",
            "Multiweight Total Multiweight Weight",
            "Multiweight Total Shipment Charge Amount",
            "Multiweight Total Shipment Weight",
            "Ground Tracking ID Address Correction Discount Charge Amount",
            "Ground Tracking ID Address Correction Gross Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount"
        };

        /// <summary>
        /// The headers that make up the FBO Ground and Smart Post file format export.
        /// </summary>
        private static readonly string[] FBO_SMARTPOST_HEADERS = new string[]
        {
            "Bill to Account Number",
            "Invoice Date",
            "Download Date",
            "Invoice Number",
            "Billing Group ID",
            "Total Packages - Per Billing Group ID",
            "Original Amount Due",
            "Current Balance",
            "Total Weight",
            "Total Weight Unit",
            "Sort Hub",
            "Package ID Number",
            "Service Description",
            "Package Reference",
            "Billing Group ID Text",
            "Customer Reference Billing Group ID",
            "EPDI Transmission ID",
            "Estimated Weight",
            "Estimated Weight Unit",
            "Actual Weight",
            "Actual Weight Unit",
            "Package Net Charge",
            "Postal Class",
            "Process Category",
            "Package Size",
            "Delivery Confirmation",
            "Package Sort Date",
            "Destination Zip Code",
            "Zone Code",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount"
        };


        /// <summary> 
        /// The headers that make up the EDI Ground and /or Express file format export.
        /// </summary>
        private static readonly string[] EDI_EXPRESS_GROUND_HEADERS = new string[]
        { 
            "Master EDI No",
            "Invoice Number",
            "Invoice Date",
            "Type",
            "Settle",
            "Inv Charge",
            "Trans Cnt",
            "Bill-to Account",
            "Cntry",
            "N/A",
            "Consolidated Acct",
            "Co.Cd",
            "Grd Prefix",
            "Tracking Number",
            "Rebill",
            "Non-Dup",
            "Ship Date",
            "Svc",
            "Pkg",
            "Grd Svc",
            "IPD Adr",
            "Msg Cd",
            "Ref 1",
            "Ref 2",
            "Ref 3",
            "Store No",
            "Grd PO No",
            "Grd Dept No",
            "Cust Inv No",
            "RMA No",
            "Device No",
            "Device",
            "Payor",
            "Net Chrg",
            "Curr",
            "Chrg 1",
            "Freight Amt",
            "Chrg 2",
            "Vol Disc Amt",
            "Chrg 3",
            "Earned Disc Amt",
            "Chrg 4",
            "Auto Disc Amt",
            "Chrg 5",
            "Perf Price Amt",
            "Chrg 6",
            "Fuel Amt",
            "Chrg 7",
            "Resi Amt",
            "Chrg 8",
            "DAS Amt",
            "Chrg 9",
            "On-Call Amt",
            "Chrg 10",
            "D.V. Amt",
            "Chrg 11",
            "Sign Svc Amt",
            "Chrg 12",
            "Sat Amt",
            "Chrg 13",
            "Addn Hndlg Amt",
            "Chrg 14",
            "Adr Corr Amt",
            "Chrg 15",
            "GST Amt",
            "Chrg 16",
            "Duty Amt",
            "Chrg 17",
            "Adv Fee Amt",
            "Chrg 18",
            "Orig VAT Amt",
            "Chrg 19",
            "Misc 1 Amt",
            "Chrg 20",
            "Misc 2 Amt",
            "Chrg 21",
            "Misc 3 Amt",
            "Exchg Rate",
            "Exc Curr",
            "Fuel Pct",
            "EU Bd",
            "C.L.Cnt",
            "Call Tag",
            "Dec Value",
            "Customs",
            "Cus Curr",
            "Entry No",
            "Bundle No",
            "Scale",
            "Pcs",
            "Bill Wt",
            "Orig Wt",
            "Multi-Wt",
            "Wt Unit",
            "Length",
            "Width",
            "Height",
            "Dim Unit",
            "Divisor",
            "Grd Misc 1",
            "Grd Misc 2",
            "Grd Misc 3",
            "Shipper Name",
            "Shipper Company",
            "Shipper Dept",
            "Shipper Address 1",
            "Shipper Address 2",
            "Shipper City",
            "ST",
            "Postal",
            "US Origin",
            "Cntry1",
            "Region",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address 1",
            "Recipient Address 2",
            "Recipient City",
            "ST2",
            "Postal2",
            "Cntry2",
            "Hndlg",
            "Dlvry Date",
            "Time",
            "Final",
            "Exceptn",
            "Attempt Date",
            "Attempt Time",
            "Signature",
            "Svc Area",
            "COD Amt",
            "COD Trkg No",
            "PDue",
            "PDue Inv",
            "Svc Pct",
            "Threshold",
            "Orig Recip Adr 1",
            "Orig Recip Adr 2",
            "Original City",
            "ST3",
            "Postal3",
            "EU VAT No",
            "PriraVik VAT No",
            "Cross Ref No",
            "Intl Grd Shipmt No",
            "Rate Ind"
        };


        /// <summary>
        /// The headers that make up the EDI Smartrpost file format export.
        /// </summary>
        private static readonly string[] EDI_SMARTPOST_HEADERS = new string[]
        {
            "Master EDI No",
            "Invoice Number",
            "Invoice Date",
            "Type",
            "Settle",
            "Inv Charge",
            "Trans Cnt",
            "Bill-To Account",
            "Store No",
            "Curr",
            "Inv Comp Cd",
            "Bill Contact",
            "Bill Company",
            "Bill Address 1",
            "Bill Address 2",
            "Bill City",
            "Bill St",
            "Bill Postal",
            "Cntry",
            "Tracking Number",
            "Shipper Account",
            "Shipper Name",
            "Shipper Company",
            "Shipper Address 1",
            "Shipper Address 2",
            "Shipper City",
            "ST",
            "Postal",
            "Cntry1",
            "Recipient Account",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address 1",
            "Recipient Address 2",
            "Recipient City",
            "ST2",
            "Postal2",
            "Cntry2",
            "Orig Recip Adr 1",
            "Orig Recip Adr 2",
            "Original City",
            "ST3",
            "Postal3",
            "Alt Pickup Name",
            "Alt Company Name",
            "Alt Recip Adr 1",
            "Alt Recip Adr 2",
            "Alt City",
            "ST5",
            "Postal5",
            "Ship Date",
            "Commerce",
            "Svc",
            "Pkg",
            "Payor",
            "Net Chrg",
            "Curr2",
            "Rebill",
            "Scale",
            "Region",
            "Origin Zip",
            "IPD Adr",
            "Msg Cd 1",
            "Msg Cd 2",
            "Msg Cd 3",
            "Co Cd",
            "Misc 1",
            "Misc 2",
            "Misc 3",
            "Grd Svc",
            "Non-Dup",
            "Device No",
            "Device",
            "Shipper Dept",
            "MTWT No",
            "RMA No",
            "Ref 1",
            "Ref 2",
            "Ref 3",
            "Cust PO No",
            "Cust Dept No",
            "Cust Inv No",
            "Pick-up",
            "Orig ID",
            "Dest ID",
            "Handling",
            "Exceptn",
            "Attempt Date",
            "Attempt Time",
            "Delivery",
            "Time",
            "Signature",
            "Svc Area",
            "Final",
            "Pcs",
            "Wt Unit",
            "Bill Wt",
            "Orig Wt",
            "Length",
            "Width",
            "Height",
            "Dim Unit",
            "Divisor",
            "Dec Value",
            "Customs Value",
            "Entry Number",
            "DV-Cus Curr",
            "Rev Threshold Amt",
            "Zone Jump",
            "Cross Ref No",
            "Master ID No",
            "Ground Tracking Number",
            "Multi Wt",
            "Rev Thres Curr",
            "Intl Ground Ship No",
            "Exchg Rate",
            "Count",
            "NonTrans Svc",
            "Quantity",
            "Purchaser",
            "Purchased From",
            "Purchase Adr 1",
            "Purchase Adr 2",
            "Purchase City",
            "ST4",
            "Postal4",
            "Cntry4",
            "ITN No",
            "Chrg 1",
            "Freight Amt",
            "Chrg 2",
            "Vol Disc",
            "Chrg 3",
            "Earned Disc",
            "Chrg 4",
            "Auto Disc",
            "Chrg 5",
            "Perf Price Disc",
            "Chrg 6",
            "Fuel Amt",
            "Chrg 7",
            "Resi Amt",
            "Chrg 8",
            "DAS Amt",
            "Chrg 9",
            "On-Call Amt",
            "Chrg 10",
            "D.V. Amt",
            "Chrg 11",
            "Sign Svc Amt",
            "Chrg 12",
            "Sat Amt",
            "Chrg 13",
            "Addn Hndlg Amt",
            "Chrg 14",
            "Adr Corr Amt",
            "Chrg 15",
            "GST Amt",
            "Chrg 16",
            "Duty Amt",
            "Chrg 17",
            "Adv Fee Amt",
            "Chrg 18",
            "Orig VAT Amt",
            "Chrg 19",
            "Misc 1 Amt",
            "Chrg 20",
            "Misc 2 Amt",
            "Chrg 21",
            "Misc 3 Amt",
            "Chrg 22",
            "SP Adj Amt",
            "P Chrg 1",
            "P Frt Amt",
            "P Chrg 2",
            "Non-Mach Amt",
            "P Chrg 3",
            "Dlvry Conf Amt",
            "P Chrg 4",
            "Balloon Amt",
            "Parcel No",
            "Act Wt",
            "Act Wt Unit",
            "Est Wt",
            "Est Wt Unit",
            "P Length",
            "P Width",
            "P Height",
            "P Unit",
            "P Net Chrg",
            "Sub-Class",
            "E Flag",
            "P Flag",
            "Category",
            "Size",
            "Del Conf",
            "Sort Date",
            "P Ref",
            "Sort Cd",
            "Zone Cd",
            "Cust Ref ID",
            "Cust Parcel ID"
        };

        #endregion

    }
}
