/*
 * Reads and writes a line-based settings format. Each line is optional tabs, a description, a
 * colon and a value, and any newline inside a value is stored as "##". A reader reads one line per
 * call and must pass the descriptions in the same order the writer used, because ReadLine takes
 * the text after "description:" and ignores everything before it. Lists become a "see below"
 * marker line, a Count line and one indented "description[i]" line per item. A file starts with a
 * type line and a version line. Private helpers encrypt and decrypt bytes with Rijndael in CBC
 * mode. FFTSettings is a settings bag with default values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace PriraVik.Data.Config
{
    public static class ConfigUtils
    {
        private const string PASS = "<password>";
        private const string SALT = "<salt>";
        private const string HASH = "SHA1";
        private const int ITERATIONS = 2;
        private const string VECTOR = "1357908642qetuoa";
        private const int SIZE = 128;

        public const string FILE_TYPE_DESCRIPTION = "FILE_TYPE";
        public const string FILE_VERSION_DESCRIPTION = "FILE_VERSION";
        public const string SEPERATOR = ":";

        #region ReadLine
        /// <summary>
        /// Returns null at the end of the stream. Otherwise it returns the text after the first
        /// "description:", with "##" turned back into newlines. For "\tCount:3" and "Count", the
        /// tokens are "\t" and "3", so it returns "3". The line must contain the description plus
        /// the separator, or indexing tokens[1] throws IndexOutOfRangeException.
        /// </summary>
        public static string ReadLine(StreamReader reader, string description)
        {
            string currentLine = reader.ReadLine();
            if(currentLine == null)
            {
                return null;
            }

            string[] tokens = currentLine.Split(new string[] { description + SEPERATOR }, StringSplitOptions.None);
            return tokens[1].Replace("##", Environment.NewLine);
        }

        /// <summary>
        /// Strings and string lists are delegated to the other readers; every other type is parsed
        /// from the value text.
        /// </summary>
        public static T ReadLine<T>(StreamReader reader, string description)
        {
            if(typeof(T) == typeof(string))
            {
                return (T)(object)ReadLine(reader, description);
            }
            else if(typeof(T) == typeof(List<string>))
            {
                return (T)ReadLine_StringList(reader, description);
            }

            // At the end of the stream, the default is returned: 0 for int, null for int? or
            // string.
            string currentLine = reader.ReadLine();
            if(currentLine == null)
            {
                return default(T);
            }

            string[] tokens = currentLine.Split(new string[] { description + SEPERATOR }, StringSplitOptions.None);
            string token = tokens[1].Replace("##", Environment.NewLine);

            if(tokens.Length > 2)
            {
                for(int i = 1; i < tokens.Length; i++)
                {
                    token += tokens[i];
                }
            }

            // Any exception inside this block, including the unsupported-type one, surfaces as
            // InvalidDataException naming the token and the target type.
            try
            {
                // Values are parsed with the current culture, matching the ToString calls in the
                // WriteLine overloads. bool accepts the "True" or "False" they write.
                if(typeof(T) == typeof(bool))
                {
                    return (T)(object)bool.Parse(token);
                }
                else if(typeof(T) == typeof(int))
                {
                    return (T)(object)int.Parse(token);
                }
                else if(typeof(T) == typeof(int?))
                {
                    int tryParseResult;
                    if(int.TryParse(token, out tryParseResult))
                    {
                        return (T)(object)tryParseResult;
                    }
                    else
                    {
                        return (T)(object)null;
                    }
                }
                else if(typeof(T) == typeof(float))
                {
                    return (T)(object)float.Parse(token);
                }
                else if(typeof(T) == typeof(double))
                {
                    return (T)(object)double.Parse(token);
                }
                else if(typeof(T) == typeof(decimal))
                {
                    return (T)(object)decimal.Parse(token);
                }
                else if(typeof(T) == typeof(char))
                {
                    return (T)(object)char.Parse(token);
                }
                else if(typeof(T) == typeof(byte))
                {
                    return (T)(object)byte.Parse(token);
                }
                else if(typeof(T).BaseType == typeof(Enum))
                {
                    return (T)Enum.Parse(typeof(T), token);
                }
                else
                {
                    throw new InvalidOperationException("Type " + typeof(T) + " not supported by ReadLine<T>.");
                }
            }
            catch
            {
                throw new InvalidDataException(string.Format("Unable to convert {0} to {1}", token, typeof(T)));
            }
        }

        /// <summary>
        /// Returns null when the marker line is not "see below". Otherwise it reads Count, then
        /// that many "description[i]" lines. Lines missing at the end of the stream are skipped, so
        /// the list can be shorter than Count.
        /// </summary>
        static object ReadLine_StringList(StreamReader reader, string description)
        {
            List<string> stringList = null;

            if(ReadLine(reader, description) != "see below")
            {
                return stringList;
            }

            int numberOfItems = ReadLine<int>(reader, "Count");
            stringList = new List<string>(numberOfItems);

            for(int i = 0; i < numberOfItems; i++)
            {
                string currentItem = ReadLine(reader, description + "[" + i + "]");
                if(currentItem != null)
                    stringList.Add(currentItem);
            }

            return stringList;
        }
        #endregion

        #region WriteLine

        /// <summary>
        /// Each overload converts the value to text and defers to the string version; an int?
        /// without a value is written as "null".
        /// </summary>
        public static void WriteLine(StreamWriter writer, int indentationLevel, string description, bool value) { WriteLine(writer, indentationLevel, description, value.ToString()); }
        public static void WriteLine(StreamWriter writer, int indentationLevel, string description, int value) { WriteLine(writer, indentationLevel, description, value.ToString()); }
        public static void WriteLine(StreamWriter writer, int indentationLevel, string description, int? value) { WriteLine(writer, indentationLevel, description, value.HasValue ? value.ToString() : "null"); }
        public static void WriteLine(StreamWriter writer, int indentationLevel, string description, float value) { WriteLine(writer, indentationLevel, description, value.ToString()); }
        public static void WriteLine(StreamWriter writer, int indentationLevel, string description, Enum value) { WriteLine(writer, indentationLevel, description, value.ToString()); }

        /// <summary>
        /// A null value is written as an empty string and reads back as "", not null. CRLF and bare
        /// "\n" are both turned into "##", so both read back as Environment.NewLine.
        /// </summary>
        public static void WriteLine(StreamWriter writer, int indentationLevel, string description, string value)
        {
            string stringToWrite;
            if(value == null)
            {
                stringToWrite = "";
            }
            else
            {
                stringToWrite = value.Replace(Environment.NewLine, "##").Replace("\n", "##");
            }
            writer.WriteLine("{0}{1}{2}{3}", BuildIndentation(indentationLevel), description, SEPERATOR, stringToWrite);
        }

        /// <summary>
        /// Writes the layout that ReadLine_StringList expects. For "Exprs" with ["a","b"], it
        /// writes "Exprs:see below", then "Count:2", "\tExprs[0]:a" and "\tExprs[1]:b". The value
        /// must not be null, or the Count line throws after the marker has been written.
        /// </summary>
        public static void WriteLine(StreamWriter writer, int indentationLevel, string description, List<string> value)
        {
            WriteLine(writer, indentationLevel, description, "see below");
            WriteLine(writer, indentationLevel, "Count", value.Count);
            for(int i = 0; i < value.Count; i++)
            {
                WriteLine(writer, indentationLevel + 1, description + "[" + i + "]", value[i]);
            }
        }

        /// <summary>
        /// The header must be the first two lines, so ReadHeader has to be called at the start of
        /// the stream before any field is read.
        /// </summary>
        public static void WriteHeader(StreamWriter writer, string fileType, string fileVersion)
        {
            WriteLine(writer, 0, FILE_TYPE_DESCRIPTION, fileType);
            WriteLine(writer, 0, FILE_VERSION_DESCRIPTION, fileVersion);
        }

        public static void ReadHeader(StreamReader reader, out string fileType, out string fileVersion)
        {
            fileType = ReadLine(reader, FILE_TYPE_DESCRIPTION);
            fileVersion = ReadLine(reader, FILE_VERSION_DESCRIPTION);
        }

        /// <summary>
        /// Writes one tab per level. Readers ignore it because they split on the description.
        /// </summary>
        private static string BuildIndentation(int indentationLevel)
        {
            StringBuilder indentationBuilder = new StringBuilder();
            for(int i = 0; i < indentationLevel; i++)
            {
                indentationBuilder.Append("\t");
            }
            return indentationBuilder.ToString();
        }
        #endregion

        #region Encrypt/Decrypt
        /// <summary>
        /// Derives a 16-byte key from PASS and SALT using PasswordDeriveBytes with SHA1 and
        /// ITERATIONS rounds. VECTOR's ASCII bytes serve as the IV, which must be 16 bytes to match
        /// Rijndael's default 128-bit block.
        /// </summary>
        private static byte[] Encrypt(byte[] Bytes)
        {
            byte[] arrVector = Encoding.ASCII.GetBytes(VECTOR);
            byte[] arrSalt = Encoding.ASCII.GetBytes(SALT);

            PasswordDeriveBytes password = new PasswordDeriveBytes(PASS, arrSalt, HASH, ITERATIONS);

            byte[] key = password.GetBytes(16);
            RijndaelManaged rijndael = new RijndaelManaged();
            MemoryStream memoryStream = new MemoryStream();

            rijndael.Mode = CipherMode.CBC;
            ICryptoTransform encryptor = rijndael.CreateEncryptor(key, arrVector);
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

            cryptoStream.Write(Bytes, 0, Bytes.Length);
            // FlushFinalBlock writes the final padded block; without it, memoryStream would lack
            // the last block.
            cryptoStream.FlushFinalBlock();
            byte[] encrypted = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();

            return encrypted;
        }

        /// <summary>
        /// Decrypt uses the same key derivation, IV and mode as Encrypt, so it can reverse
        /// Encrypt's output.
        /// </summary>
        private static byte[] Decrypt(byte[] Bytes)
        {
            byte[] arrVector = Encoding.ASCII.GetBytes(VECTOR);
            byte[] arrSalt = Encoding.ASCII.GetBytes(SALT);

            PasswordDeriveBytes password = new PasswordDeriveBytes(PASS, arrSalt, HASH, ITERATIONS);

            byte[] key = password.GetBytes(16);
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Mode = CipherMode.CBC;
            ICryptoTransform decryptor = rijndael.CreateDecryptor(key, arrVector);
            MemoryStream memoryStream = new MemoryStream(Bytes);
            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            byte[] decrypted = new byte[Bytes.Length];
            cryptoStream.Read(decrypted, 0, decrypted.Length);
            memoryStream.Close();
            cryptoStream.Close();
            return decrypted;
        }
        #endregion
    }

    /// <summary>
    /// Holds application preferences and main-window placement, with defaults applied at
    /// construction.
    /// </summary>
    public class FFTSettings
    {
        private bool _showTips = true;
        private bool _firstRunSinceUpdate = true;
        private string _lastVersion = "4.5.2.12";
        private float _printScale = 1.0F;
        private int _rowsForQuickView = 1000;
        private int _rowsPerPage = 10000;
        private int _rowsForSample = 100;
        /// <summary>
        /// Each window field is public and also exposed through a property; both read and write the
        /// same storage.
        /// </summary>
        public int _mainWindowX = -1;
        public int _mainWindowY = -1;
        public int _mainWindowHeight = -1;
        public int _mainWindowWidth = -1;
        public int _mainWindowScreenIndex = -1;
        public System.Windows.Forms.FormWindowState _mainWindowState = System.Windows.Forms.FormWindowState.Maximized;

        public FFTSettings()
        {
            LastTip = 0;
        }

        public bool ShowTips { get { return _showTips; } set { _showTips = value; } }
        public int LastTip { get; set; }
        public bool FirstRunSinceUpdate { get { return _firstRunSinceUpdate; } set { _firstRunSinceUpdate = value; } }
        public string LastVersion { get { return _lastVersion; } set { _lastVersion = value; } }
        public float PrintScale { get { return _printScale; } set { _printScale = value; } }
        public int RowsForSample { get { return _rowsForSample; } set { _rowsForSample = value; } }
        public int RowsForQuickView { get { return _rowsForQuickView; } set { _rowsForQuickView = value; } }
        public int RowsPerPage { get { return _rowsPerPage; } set { _rowsPerPage = value; } }
        public int MainWindowX { get { return _mainWindowX; } set { _mainWindowX = value; } }
        public int MainWindowY { get { return _mainWindowY; } set { _mainWindowY = value; } }
        public int MainWindowHeight { get { return _mainWindowHeight; } set { _mainWindowHeight = value; } }
        public int MainWindowWidth { get { return _mainWindowWidth; } set { _mainWindowWidth = value; } }
        public System.Windows.Forms.FormWindowState MainWindowState { get { return _mainWindowState; } set { _mainWindowState = value; } }
        public int MainWindowScreenIndex { get { return _mainWindowScreenIndex; } set { _mainWindowScreenIndex = value; } }
    }
}
