/*
 * Renders a condition tree as SQL for a transaction schema, in which each property comparison
 * becomes a subquery that selects matching ti.DeviceTransactionId values. Condition2String
 * recurses like SQLTranslator's renderer. A node whose first of two operands is a property goes
 * straight into that subquery, with the column group picked from the property's .NET type and the
 * value quoted, escaped or left bare to suit it.
 */
using System;

namespace Equations.Translators
{
	public class TDSQLTranslator
	{

		/// <summary>
		/// The two arrays pair by index: each character in unescapedChars has its XML entity at the
		/// same position in escapedChars.
		/// </summary>
		public static readonly string[] unescapedChars = new string[] { "&", "\"", "'", "<", ">"};
		public static readonly string[] escapedChars = new string[] { "&amp;", "&quot;", "&apos;", "&lt;", "&gt;"};
		/// <summary>
		/// {0} is the rendered value, {1} the operator text and {3} the property name, used as a
		/// bracketed column of tv.
		/// </summary>
		private const string _propConditionFormatString = @"(dt.ID IN (select DISTINCT ti.DeviceTransactionId from TransactionItems as ti INNER JOIN REPLACE_WITH_TRANSACTION_VALUE_TABLE tv ON tv.transactionItemId = ti.id WHERE tv.[{3}] {1} {0}))";
	

		private static TDSQLTranslator _instance;

		public static TDSQLTranslator Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new TDSQLTranslator();
				}
				return _instance;
			}
		}
		private TDSQLTranslator()
		{}

		public string Translate(Equation equation)
		{
			return  Condition2String(equation.RootCondition);
		}


		/// <summary>
		/// decimal, DateTime, float and int each have their own name; every other type, string
		/// included, falls back to FieldString.
		/// </summary>
		private string GetTDTableName(Type propertyType)
		{
			if(propertyType.Equals(typeof(decimal)))
			{
				return "FieldCurrency";
			}
			else if(propertyType.Equals(typeof(DateTime)))
			{
				return "FieldDateTime";
			}
			else if(propertyType.Equals(typeof(float)))
			{
				return "FieldFloat";
			}
			else if(propertyType.Equals(typeof(int)))
			{
				return "FieldNumber";
			}
			return "FieldString";
		}
		private string Condition2String(ICondition condition)
		{
			string op = condition.Operator.ToString();
			string ret = string.Empty;

			if(condition.Operands.Count == 2 && condition.Operands[0] is PropertyCondition)
			{
				PropertyCondition p = condition.Operands[0] as PropertyCondition;
				LeafCondition l = condition.Operands[1] as LeafCondition;
				string type = GetTDTableName(p.Property.Type);
				decimal number;
				// DateTime uses the sortable "s" pattern and other values use the invariant
				// culture, so the text does not depend on locale. A null object gives an empty
				// string and so becomes NULL below.
				string operand1 = l.Object is DateTime ? ((DateTime)l.Object).ToString("s") : Convert.ToString(l.Object, System.Globalization.CultureInfo.InvariantCulture);
				// Unlike SQLTranslator, this comparison is case-sensitive, so only lower-case
				// 'null', '(null)' or an empty value map to NULL. Example: on an int column 42
				// stays bare and abc becomes 'abc'; on a string column 42 becomes '42'.
				if(string.Compare(operand1, "null") == 0 ||string.Compare(operand1, "(null)") == 0 || string.Compare(operand1, string.Empty) == 0 )
				{
					operand1 = "NULL";
				}
				else if(string.Compare("FieldString",type) == 0 || string.Compare("FieldDateTime",type)==0
					|| !decimal.TryParse(operand1, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
				{
					// a number goes in bare; any other text, also for a number column, is quoted
					operand1 = string.Format("'{0}'", operand1.Replace("'", "''"));
				}
				
				string oper = condition.ToString();
				// For LIKE on a quoted value, '!' is doubled first so the escapes added for % and
				// _ are not escaped again. A '%' is then put before the closing quote, making a
				// prefix match: 'a_b' becomes 'a!_b%' ESCAPE '!'.
				if(string.Compare("like", oper, true)==0 && operand1.EndsWith("'"))
				{
					operand1= operand1.Replace("!","!!").Replace("%","!%");
					operand1= operand1.Replace("_","!_");
					operand1= operand1.Substring(0,operand1.Length - 1) + "%' ESCAPE '!'";
				}
				string operand2 = p.Property.Name;
				return string.Format(_propConditionFormatString, operand1, oper, type, operand2);
			}

			for (int i = 0; i < condition.Operands.Count; i++)
			{
				if(i > 0)
				{
					string curop = Condition2String(condition.Operands[i]);
					// Same NULL rewrite as in SQLTranslator: a later operand rendered as NULL
					// turns Equal into Is and NotEqual into IsNot.
					if(string.Compare(curop, "NULL") == 0)
					{
						if(string.Compare(op, LogicalOperator.Equal.ToString()) == 0)
						{
							op = LogicalOperator.Is.ToString();
						}
						else if (string.Compare(op, LogicalOperator.NotEqual.ToString()) == 0)
						{
							op = LogicalOperator.IsNot.ToString();
						}
					}
					ret = string.Format("{0} {1} {2}",ret, op , curop);
				}
				else
				{
					ret = Condition2String(condition.Operands[i]);
				}

			}
			// Only a node with two or more operands is wrapped in parentheses.
			if(condition.Operands.Count > 1)
			{
				return "("+ret+")";
			}
			else
			{
				return ret;
			}
		}
	}
}
