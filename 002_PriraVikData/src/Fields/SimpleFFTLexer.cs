using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraVik.Data.Fields
{
    /// <summary>
    /// A lexer for the simple field formula templates.
    /// </summary>
    public class SimpleFFTLexer : ILexer
    {
        /// <summary>
        /// Matched case-insensitively by FindFirstKeyword, but emitted in the upper-case form
        /// listed here.
        /// </summary>
        public static string[] SPECIAL_KEYWORDS_OR_OPERATORS = new string[] { "AND", "OR", "IF", "THEN" };

        /// <summary>
        /// Tokenize a field formula string.
        /// </summary>
        /// <param name="expression">The expression to tokenize.</param>
        /// <returns>An array of string tokens</returns>
        public string[] Tokenize(string expression)
        {
            // The capturing group makes Split keep each operator as its own element, e.g. "a+b"
            // gives "a", "+", "b"; empty pieces between adjacent operators are dropped when
            // trimmed.
            Regex regex = new Regex(@"([\+\-\*\/\=\<\>\!\(\)\\])");
            string[] initialTokens = regex.Split(expression);
            List<string> returnTokens = new List<string>();

            for (int i = 0; i < initialTokens.Length; i++)
            {
                string tokenCandidate = initialTokens[i].Trim();

                string lastToken = GetTokenFromEndOfList(returnTokens, 1);
                //make sure that a minus sign is not the piece of a negative number,
                //instead of a subtraction symbol
                if (lastToken == "-" && tokenCandidate.Length > 0 && tokenCandidate != "(")
                {
                    string extendedLastToken = GetTokenFromEndOfList(returnTokens, 2);
                    if (extendedLastToken == null || extendedLastToken == "+" || extendedLastToken == "-" || extendedLastToken == "*" || extendedLastToken == "/" || extendedLastToken == "(")
                    {
                        returnTokens.RemoveAt(returnTokens.Count - 1);
                        tokenCandidate = lastToken + tokenCandidate;
                    }
                }

                //grab strings from between the quotes
                if (tokenCandidate.StartsWith("'"))
                {
                    int extra = 0;
                    string totalString = tokenCandidate;
                    int stringEnd = totalString.Substring(1).IndexOf("'");

                    if (stringEnd > -1)
                    {
                        string thisString = totalString.Substring(0, stringEnd + 2);
                        returnTokens.Add(thisString);
                        tokenCandidate = totalString.Substring(stringEnd + 2).Trim();
                    }
                    else
                    {
                        // An operator inside a quoted string split it into several pieces, so the
                        // raw pieces are rejoined until one holds the closing quote, and i then
                        // skips the consumed pieces.
                        for (int j = i + 1; j < initialTokens.Length; j++)
                        {
                            extra++;

                            string innerToken = initialTokens[j];
                            if (!innerToken.Contains("'"))
                            {
                                totalString += innerToken;
                            }
                            else
                            {
                                int stringEndIndex = innerToken.IndexOf("'");
                                totalString += innerToken.Substring(0, stringEndIndex + 1);
                                returnTokens.Add(totalString);
                                tokenCandidate = innerToken.Substring(stringEndIndex + 1);
                                i += extra;
                                break;
                            }
                        }
                    }
                }

                //grab strings from between the brackets
                if (tokenCandidate.StartsWith("["))
                {
                    int extra = 0;
                    string totalString = tokenCandidate;
                    int stringEnd = totalString.Substring(1).IndexOf("]");

                    // A bracketed name closed in the same piece becomes one token, and the rest of
                    // the piece is handled as usual.
                    if (stringEnd > -1)
                    {
                        string thisString = totalString.Substring(0, stringEnd + 2);
                        returnTokens.Add(thisString);
                        tokenCandidate = totalString.Substring(stringEnd + 2).Trim();
                    }
                    else
                    {
                        // Rejoins a bracketed name that the operator split broke apart, e.g.
                        // "[a-b]" stays one token.
                        for (int j = i + 1; j < initialTokens.Length; j++)
                        {
                            extra++;

                            string innerToken = initialTokens[j];
                            if (!innerToken.Contains("]"))
                            {
                                totalString += innerToken;
                            }
                            else
                            {
                                int stringEndIndex = innerToken.IndexOf("]");
                                totalString += innerToken.Substring(0, stringEndIndex + 1);
                                returnTokens.Add(totalString);
                                tokenCandidate = innerToken.Substring(stringEndIndex + 1);
                                i += extra;
                                break;
                            }
                        }
                    }
                }

                //join a following = onto <, > or !
                lastToken = GetTokenFromEndOfList(returnTokens, 1);
                // Split separates "<=", ">=" and "!=" into two tokens, so they are rejoined here.
                if (lastToken == "<" || lastToken == ">" || lastToken == "!")
                {
                    string extendedLastToken = GetTokenFromEndOfList(returnTokens, 2);
                    if (tokenCandidate == "=")
                    {
                        returnTokens.RemoveAt(returnTokens.Count - 1);
                        tokenCandidate = lastToken + tokenCandidate;
                    }
                }

                //grab KEYWORDS created during interpolation
                string interpolatedKeyword;
                // Keywords are found only at the start of a candidate or between spaces, e.g. "x
                // AND y" gives "x", "AND", "y".
                while ((interpolatedKeyword = FindFirstKeyword(tokenCandidate)) != null)
                {
                    tokenCandidate = HandleKeywordToken(returnTokens, tokenCandidate, interpolatedKeyword);
                    //check for new strings now being on the end of a token
                    //if we won't run again, apply them to the tokenCandidate,
                    //then apply the tokenCandidate to the initialTokens
                    //and move back one to run a pass on it
                    if (tokenCandidate.Trim().StartsWith("'") || tokenCandidate.Trim().StartsWith("["))
                    {
                        // If the text after a keyword starts a string or bracket, it is written
                        // back and i is decremented so the loop runs this piece again through the
                        // string and bracket handling. The empty candidate ends the while loop.
                        initialTokens[i] = tokenCandidate;
                        i--;
                        tokenCandidate = "";
                    }
                }

                if (tokenCandidate.Trim().Length > 0)
                    returnTokens.Add(tokenCandidate.Trim());
            }

            return returnTokens.ToArray();
        }

        /// <summary>
        /// Strip the whitespace from the string.
        /// </summary>
        /// <param name="source">The string to trim whitespace from.</param>
        /// <returns>A string without any whitespace.</returns>
        private string StripWhitespace(string source)
        {
            return Regex.Replace(source, @"\s", "");
        }

        /// <summary>
        /// Get a token from a specific index from the end.
        /// </summary>
        /// <param name="tokens">List of tokens to search.</param>
        /// <param name="indexFromEnd">How far from the end of the list</param>
        /// <returns>The token string or null.</returns>
        private string GetTokenFromEndOfList(List<string> tokens, int indexFromEnd)
        {
            // 1 means the last token; counts outside the list give null.
            if (indexFromEnd < 1 || indexFromEnd > tokens.Count)
            {
                return null;
            }

            return tokens[tokens.Count - indexFromEnd];
        }

        /// <summary>
        /// Find the keyword that occurs first in the token.
        /// </summary>
        /// <param name="tokenCandidate">The current token candidate</param>
        /// <returns>The first keyword found or null.</returns>
        private string FindFirstKeyword(string tokenCandidate)
        {
            string upper = tokenCandidate.ToUpper();
            string firstKeyword = null;
            int firstPosition = int.MaxValue;
            foreach (string keyword in SPECIAL_KEYWORDS_OR_OPERATORS)
            {
                // The earliest match wins, and for equal positions the first keyword in the list
                // wins.
                int position = upper.StartsWith(keyword) ? 0 : upper.IndexOf(" " + keyword + " ");
                if (position > -1 && position < firstPosition)
                {
                    firstPosition = position;
                    firstKeyword = keyword;
                }
            }
            return firstKeyword;
        }

        /// <summary>
        /// Do all the work required to handle a keyword in a token.
        /// </summary>
        /// <param name="returnTokens">The list of return tokens</param>
        /// <param name="tokenCandidate">The current token candidate</param>
        /// <param name="keyword">The keyword found</param>
        /// <returns>The remainder of the token after the keyword.</returns>
        private string HandleKeywordToken(List<string> returnTokens, string tokenCandidate, string keyword)
        {
            string tokenCandidateUpper = tokenCandidate.ToUpper();
            string keywordUpper = keyword.ToUpper();
            // Matches case-insensitively, but the keyword is added in its listed upper-case form.
            int keywordIndex = tokenCandidateUpper.IndexOf(keywordUpper);
            int leftoverPosition = keywordIndex + keyword.Length;
            string beforeKeyword = tokenCandidate.Substring(0, keywordIndex).Trim();

            if (beforeKeyword.Length > 0)
                returnTokens.Add(beforeKeyword);

            //put the keyword in
            returnTokens.Add(keyword);

            if (tokenCandidate.Length > leftoverPosition)
                return tokenCandidate.Substring(leftoverPosition);
            return "";
        }
    }
}
