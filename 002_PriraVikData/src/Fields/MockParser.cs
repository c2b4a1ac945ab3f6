/*
 * Stands in for a formula parser by failing at random instead of inspecting the formula. Each call
 * has a five percent chance of filling Errors with two fixed messages and returning false;
 * otherwise it succeeds.
 */
namespace PriraVik.Data.Fields {
    using PriraVik.Data.Fields.Info;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlTypes;
    using System.Linq;

    public class MockParser : ICustomFieldParser<string> {
        public IList<string> Errors {
            get { return this._errors; }
        }
        private List<string> _errors = new List<string>();

        private Random rand = new Random();

        public bool ValidateFormula(string fieldName, string formula, IList<IdealFieldInfo> fields) {
            // Next(100) gives 0 to 99, so the sum runs 1 to 100, and only 96 through 100 fail: 5
            // of 100 outcomes.
            if (rand.Next(100) + 1 > 95) {
                this._errors.Clear();
                this._errors.Add("This is a fake error message. There is really no problem hit save again.");
                this._errors.Add("This error message is being thrown, to test error handling.");
                return false;
            }

            // Errors is cleared only on the failure path, so messages from an earlier failed call
            // are still there after a later success.
            return true;
        }

        public bool ParseFormula(string fieldName, string formula, IList<IdealFieldInfo> fields, out Type dataType, out int? dataSize, out List<string> sqlSetExpressions) {
            if (rand.Next(100) + 1 > 95) {
                this._errors.Clear();
                this._errors.Add("This is a fake error message. There is really no problem hit save again.");
                this._errors.Add("This error message is being thrown, to test error handling.");

                dataType = null;
                dataSize = null;
                sqlSetExpressions = null;

                return false;
            }

            // The reported type is always SqlDouble with no size; fieldName and fields are never
            // read.
            dataType = typeof(SqlDouble);
            dataSize = null;
            // Splits on semicolons and drops empty pieces, so "a;;b;" gives "a" and "b"; a null
            // formula throws here.
            sqlSetExpressions = formula.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();

            return true;
        }
    }
}
