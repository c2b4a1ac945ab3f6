/*
 * Splits an expression string into an array of token strings.
 */
namespace PriraVik.Data.Fields
{
    public interface ILexer
    {
        string[] Tokenize(string expression);
    }
}
