/*
 * Checks that the parser accepts formulas over a two-field list and turns them into SQL. A
 * bracketed display name becomes its bracketed column name, and an IF…THEN formula becomes the
 * THEN expression followed by WHERE and the condition. The result type follows the field's SQL
 * type. A formula naming an unknown field fails validation.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using PriraVik.Data.Fields;
using PriraVik.Data.Fields.Info;
using Xunit;

namespace PriraVik.Tests
{
    public class SimpleFFTParserTests
    {
        /// <summary>
        /// xunit builds a new instance for each test, so each test gets its own parser and its own
        /// Errors list.
        /// </summary>
        private readonly SimpleFFTParser parser = new SimpleFFTParser();
        /// <summary>
        /// The parser resolves each bracketed name against this list and takes the column name and
        /// SQL type from it.
        /// </summary>
        private readonly List<IdealFieldInfo> fields = new List<IdealFieldInfo>
        {
            new IdealFieldInfo("Net Charge", "", FieldFlags.Standard, "FBOData", "NetChargeAmount", "MONEY"),
            new IdealFieldInfo("Service Type", "", FieldFlags.Standard, "FBOData", "ServiceType", "VARCHAR(50)"),
        };

        [Fact]
        public void ValidatesAndParsesAConditionalFormula()
        {
            string formula = "IF [Service Type] = 'Ground' THEN [Net Charge] * 2";
            Assert.True(parser.ValidateFormula("Double Ground", formula, fields));

            Type type; int? size; List<string> set;
            Assert.True(parser.ParseFormula("Double Ground", formula, fields, out type, out size, out set));
            Assert.Equal("[NetChargeAmount] * 2 WHERE [ServiceType] = 'Ground'", Assert.Single(set));
            // Net Charge is MONEY, so the type is SqlMoney, and size stays null because MONEY
            // carries no length.
            Assert.Equal(typeof(SqlMoney), type);
            Assert.Null(size);
        }

        /// <summary>
        /// Output tokens are separated by single spaces. The "and" inside the quoted text stays
        /// literal, the hyphen in 'Ground-Home' is not a minus, and "then-" still splits into THEN
        /// and a negation.
        /// </summary>
        [Theory]
        [InlineData("-([Net Charge] + 1)", "- ( [NetChargeAmount] + 1 )")]
        [InlineData("IF [Service Type] = 'Ground' THEN 'Home and Office'", "'Home and Office' WHERE [ServiceType] = 'Ground'")]
        [InlineData("IF [Service Type] = 'Ground-Home' then-[Net Charge]", "- [NetChargeAmount] WHERE [ServiceType] = 'Ground-Home'")]
        public void ValidatesAndParsesANegatedGroupAKeywordInATextAndALowerCaseThen(string formula, string setExpression)
        {
            // If validation fails, the parser's errors are shown as the assertion message.
            Assert.True(parser.ValidateFormula("New Field", formula, fields), string.Join(" ", parser.Errors));

            Type type; int? size; List<string> set;
            parser.ParseFormula("New Field", formula, fields, out type, out size, out set);
            Assert.Equal(setExpression, Assert.Single(set));
        }

        [Fact]
        public void RefusesAFormulaWithAnUnknownField()
        {
            Assert.False(parser.ValidateFormula("Total", "[Net Charge] + [No Such Field]", fields));
            // There is exactly one error, and it quotes the unknown name with its brackets.
            Assert.Contains("[No Such Field]", Assert.Single(parser.Errors));
        }
    }
}
