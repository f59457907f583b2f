/*
 * Exercises the equation condition trees and their three translators: XML, SQL WHERE text and
 * transaction-query SQL. Each test builds a tree with Compare and Build and translates it to text.
 * The XML and plain SQL tests then read the text back and check that operators, property types and
 * values survive. The parser cases pin precedence, nesting, quoting of strings and numbers,
 * rejection of unsupported syntax and NULL handling for empty values. Further tests cover the
 * value-provider cache, binary serialization and the readable ToString form.
 */
using System;
using Equations;
using Equations.Translators;
using Xunit;

namespace Client.Tests.Equations
{
	public class TranslatorTests
	{
		/// <summary>
		/// Amount is typed decimal so the XML round trip can check that the type survives, and so
		/// the transaction SQL tests can see values written as bare numbers.
		/// </summary>
		static readonly Property Name = new Property("Name", typeof(string));
		static readonly Property Amount = new Property("Amount", typeof(decimal));

		/// <summary>
		/// The comparison node holds the property first and the value second; later tests index
		/// into that order, where Operands[0] is the PropertyCondition.
		/// </summary>
		static LogicalCondition Compare(LogicalOperator op, Property property, object value)
		{
			LogicalCondition condition = new LogicalCondition(op);
			condition.Operands.Add(new PropertyCondition(property));
			condition.Operands.Add(new LeafCondition(value));
			return condition;
		}

		/// <summary>OR root holding one AND group, the shape the editors build.</summary>
		static Equation Build(params LogicalCondition[] conditions)
		{
			// Every comparison becomes an operand of one AND node, which is the only operand of an
			// OR root. After a round trip the first comparison therefore sits at
			// RootCondition.Operands[0].Operands[0].
			LogicalCondition and = new LogicalCondition(LogicalOperator.And);
			foreach (LogicalCondition c in conditions)
				and.Operands.Add(c);
			LogicalCondition root = new LogicalCondition(LogicalOperator.Or);
			root.Operands.Add(and);
			Equation equation = new Equation("Sales");
			equation.RootCondition = root;
			return equation;
		}

		[Fact]
		public void Xml_RoundTripKeepsTheConditionTree()
		{
			Equation equation = Build(Compare(LogicalOperator.Equal, Name, "Bob"), Compare(LogicalOperator.GreaterThanOrEqual, Amount, "10"));

			string xml = XMLTranslator.Instance.Translate(equation);
			Equation back = XMLTranslator.Instance.Translate(xml);

			// This relies on Equation equality comparing the whole condition tree; the next test
			// shows that a changed value or operator makes two trees unequal.
			Assert.Equal(equation, back);
			Assert.Equal("Sales", back.Name);
			// The path runs from the OR root to its AND group, then to the second comparison
			// (Amount), then to that comparison's first operand, the property.
			PropertyCondition amount = (PropertyCondition)back.RootCondition.Operands[0].Operands[1].Operands[0];
			Assert.Equal(typeof(decimal), amount.Property.Type);
		}

		[Fact]
		public void Xml_ReadBackTreeDiffersWhenAValueDiffers()
		{
			string xml = XMLTranslator.Instance.Translate(Build(Compare(LogicalOperator.Equal, Name, "Bob")));

			Assert.NotEqual(Build(Compare(LogicalOperator.Equal, Name, "Ann")), XMLTranslator.Instance.Translate(xml));
			Assert.NotEqual(Build(Compare(LogicalOperator.NotEqual, Name, "Bob")), XMLTranslator.Instance.Translate(xml));
		}

		[Fact]
		public void Sql_WritesWhereTextAndReadsItBack()
		{
			// Amount's value here is the int 10, yet the expected text writes it as '10': this
			// translator quotes every value as a string.
			Equation equation = Build(Compare(LogicalOperator.Equal, Name, "Bob"), Compare(LogicalOperator.GreaterThanOrEqual, Amount, 10));

			string sql = SQLTranslator.Instance.Translate(equation);
			Assert.Equal("(([Name] = 'Bob') AND ([Amount] >= '10'))", sql);

			// Reading the text back gives an AND root directly, not Build's OR-over-AND shape, so
			// indexing is one level shallower than in the XML test. Writing it again must
			// reproduce the same string.
			Equation back = SQLTranslator.Instance.Translate(sql);
			ICondition root = back.RootCondition;
			// Assert.Same shows that operators are shared instances compared by reference.
			Assert.Same(LogicalOperator.And, root.Operator);
			Assert.Same(LogicalOperator.Equal, root.Operands[0].Operator);
			Assert.Equal("Name", ((PropertyCondition)root.Operands[0].Operands[0]).Object);
			Assert.Equal("Bob", ((LeafCondition)root.Operands[0].Operands[1]).Object);
			Assert.Equal(sql, SQLTranslator.Instance.Translate(back));
		}

		[Theory]
		[InlineData("[A] = 'x' AND [B] = 'y' OR [C] = 'z'", "((([A] = 'x') AND ([B] = 'y')) OR ([C] = 'z'))")]
		[InlineData("[A] = 'x' AND ([B] = 'y' OR [C] = 'z')", "(([A] = 'x') AND (([B] = 'y') OR ([C] = 'z')))")]
		[InlineData("[A] = 'x' OR [B] = 'y' AND [C] = 'z'", "(([A] = 'x') OR (([B] = 'y') AND ([C] = 'z')))")]
		[InlineData("[A] = 'x' AND [B] = 'y' OR [C] = 'z' AND [D] = 'w'", "((([A] = 'x') AND ([B] = 'y')) OR (([C] = 'z') AND ([D] = 'w')))")]
		[InlineData("([A] >= 1 AND [A] <= 5) OR [B] LIKE 'a%'", "((([A] >= '1') AND ([A] <= '5')) OR ([B] LIKE 'a%'))")]
		[InlineData("[A] IS NOT NULL", "([A] IS NOT NULL)")]
		[InlineData("[Store] = 'Portland'", "([Store] = 'Portland')")]
		[InlineData("[Order] = 'Shop on Main' OR [Name] = 'O''Brien in Cork'", "(([Order] = 'Shop on Main') OR ([Name] = 'O''Brien in Cork'))")]
		public void Sql_ComparisonsBindBeforeAndOrAndParenthesesNest(string where, string expected)
		{
			// Each case parses the WHERE text and writes it back. The full parentheses in the
			// expected string show the tree that was built: comparisons bind tightest, AND binds
			// before OR, and explicit parentheses override both, so A AND B OR C becomes ((A AND
			// B) OR C).
			Assert.Equal(expected, SQLTranslator.Instance.Translate(SQLTranslator.Instance.Translate(where)));
		}

		[Theory]
		[InlineData("[Name] = 'O''Brien'", "([Name] = 'O''Brien')")]
		[InlineData("[Amount] >= 10.5", "([Amount] >= '10.5')")]
		[InlineData("[Amount] > -5", "([Amount] > '-5')")]
		public void Sql_ReadsDoubledQuotesAndNumbersWhole(string where, string expected)
		{
			Assert.Equal(expected, SQLTranslator.Instance.Translate(SQLTranslator.Instance.Translate(where)));
		}

		[Theory]
		[InlineData("[A] = 'x'; DROP TABLE T")]
		[InlineData("[A] IN ('x')")]
		[InlineData("NOT [A] = 'x'")]
		public void Sql_RejectsWhatItDoesNotSupport(string where)
		{
			// Statement separators, IN lists and NOT lie outside the parsed grammar and must raise
			// NotSupportedException.
			Assert.Throws<NotSupportedException>(() => SQLTranslator.Instance.Translate(where));
		}

		[Fact]
		public void Sql_DoublesQuotesInValues()
		{
			Assert.Equal("([Name] = 'O''Brien')", SQLTranslator.Instance.Translate(Build(Compare(LogicalOperator.Equal, Name, "O'Brien"))));
		}

		[Fact]
		public void Sql_WritesABracketedValueAsOneColumnName()
		{
			// A bracketed value is written as a column name rather than a quoted string. A closing
			// bracket inside the name is doubled, so "[Size] 10]" becomes [Size]] 10].
			string sql = SQLTranslator.Instance.Translate(Build(Compare(LogicalOperator.Equal, Name, "[Amount]")));
			Assert.Equal("([Name] = [Amount])", sql);
			Assert.Equal(sql, SQLTranslator.Instance.Translate(SQLTranslator.Instance.Translate(sql)));
			Assert.Equal("([Name] = [Size]] 10])", SQLTranslator.Instance.Translate(Build(Compare(LogicalOperator.Equal, Name, "[Size] 10]"))));
		}

		[Theory]
		[InlineData("=", "IS")]
		[InlineData("<>", "IS NOT")]
		public void Sql_EmptyValueComparesWithNull(string op, string expected)
		{
			// GetInstance maps the operator text to its shared instance. An empty value then turns
			// = into IS NULL and <> into IS NOT NULL.
			Equation equation = Build(Compare(LogicalOperator.GetInstance(op), Name, ""));
			Assert.Equal("([Name] " + expected + " NULL)", SQLTranslator.Instance.Translate(equation));
		}

		[Fact]
		public void TransactionSql_SelectsTransactionsPerCondition()
		{
			Equation equation = Build(Compare(LogicalOperator.Equal, Name, "Bob"), Compare(LogicalOperator.GreaterThan, Amount, 10));

			// Each comparison becomes its own subquery over transaction items, and the subqueries
			// are joined by AND. Unlike the plain SQL, the number 10 stays unquoted.
			string sql = TDSQLTranslator.Instance.Translate(equation);

			const string head = "(dt.ID IN (select DISTINCT ti.DeviceTransactionId from TransactionItems as ti INNER JOIN REPLACE_WITH_TRANSACTION_VALUE_TABLE tv ON tv.transactionItemId = ti.id WHERE ";
			Assert.Equal("(" + head + "tv.[Name] = 'Bob')) AND " + head + "tv.[Amount] > 10)))", sql);
		}

		[Fact]
		public void TransactionSql_LikeEscapesWildcardsAndMatchesPrefix()
		{
			string sql = TDSQLTranslator.Instance.Translate(Build(Compare(LogicalOperator.Like, Name, "a_b%")));
			// The underscore and percent in the value are escaped with ! and a trailing % is
			// added, so this is a prefix match on the literal text a_b%.
			Assert.EndsWith("WHERE tv.[Name] LIKE 'a!_b!%%' ESCAPE '!'))", sql);
		}

		[Theory]
		[InlineData("10", "10")]
		[InlineData("[Price]", "'[Price]'")]
		public void TransactionSql_QuotesTextThatIsNoNumberForANumberProperty(string value, string expected)
		{
			// For the decimal property, text that parses as a number is written bare, while any
			// other text is quoted; "[Price]" is therefore not taken as a column.
			string sql = TDSQLTranslator.Instance.Translate(Build(Compare(LogicalOperator.GreaterThan, Amount, value)));
			Assert.EndsWith("WHERE tv.[Amount] > " + expected + "))", sql);
		}

		[Fact]
		public void TransactionSql_WritesNumbersTheSameInEveryCulture()
		{
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// de-DE writes a comma as the decimal separator, so the expected 10.5 shows the number
			// is formatted independently of the thread culture. The finally block restores the
			// culture for later tests on this thread.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				string sql = TDSQLTranslator.Instance.Translate(Build(Compare(LogicalOperator.GreaterThan, Amount, 10.5m)));
				Assert.EndsWith("WHERE tv.[Amount] > 10.5))", sql);
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void Equation_AsksItsValueProvidersForValuesItHasNot()
		{
			Equation equation = new Equation("Sales");
			int asked = 0;
			// The provider counts its calls and stores values through SetValues. The second
			// GetValues must be answered from the stored values, so asked stays 1.
			PropertyConditionValueProvider provider = (eq, pc) => { asked++; eq.SetValues(pc.Property, new object[] { "Ann", "Bob" }); };
			equation.AddValueProvider(provider);

			Assert.Equal(new object[] { "Ann", "Bob" }, equation.GetValues(Name));
			Assert.Equal(new object[] { "Ann", "Bob" }, equation.GetValues(Name));
			Assert.Equal(1, asked);

			// Once the provider is removed, a property with no stored values gives an empty result
			// and makes no call.
			equation.RemoveValueProvider(provider);
			Assert.Empty(equation.GetValues(Amount));
			Assert.Equal(1, asked);
		}

		[Fact]
		public void Equation_KeepsValuesAfterBinaryRoundTrip()
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			Equation back;
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				// After a BinaryFormatter round trip, SetValues and GetValues must still work on
				// the deserialized copy.
				formatter.Serialize(stream, Build(Compare(LogicalOperator.Equal, Name, "Bob")));
				stream.Position = 0;
				back = (Equation)formatter.Deserialize(stream);
			}

			back.SetValues(Name, new object[] { "Ann" });
			Assert.Equal(new object[] { "Ann" }, back.GetValues(Name));
		}

		[Fact]
		public void ReadableText_NamesPropertiesAndValues()
		{
			// In the readable form, values are unquoted and a null value appears as <nothing>.
			Equation equation = Build(Compare(LogicalOperator.Equal, Name, "Bob"), Compare(LogicalOperator.LessThan, Amount, null));

			Assert.Equal("([Name] = Bob AND [Amount] < <nothing>)", equation.ToString());
		}
	}
}
