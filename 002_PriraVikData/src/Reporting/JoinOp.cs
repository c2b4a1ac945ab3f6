/*
 * Mixed-case names alias the uppercase ones; Begin also equals NONE, zero.
 */
namespace PriraVik.Data.Reporting
{
    public enum JoinOp
    {
        NONE,
        AND,
        OR,
        None = NONE,
        Begin = NONE,
        And = AND,
        Or = OR
    };
}
