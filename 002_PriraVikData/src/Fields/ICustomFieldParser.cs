/*
 * Checks or parses a named formula against the known fields, collecting errors of caller-chosen
 * type E in Errors.
 */
using System;
using System.Collections.Generic;
using PriraVik.Data.Fields.Info;

namespace PriraVik.Data.Fields
{
    public interface ICustomFieldParser<E>
    {
        IList<E> Errors { get; }

        bool ValidateFormula(string fieldName, string formula, IList<IdealFieldInfo> fields);

        /// <summary>
        /// Parsing also yields the result data type, an optional size and the SQL set expressions.
        /// </summary>
        bool ParseFormula(string fieldName, string formula, IList<IdealFieldInfo> fields,
            out Type dataType,
            out int? dataSize,
            out List<string> sqlSetExpressions);
    }
}
