/*
 * Converts between condition trees and SQL WHERE-style text in both directions. To parse, the code
 * first blanks out bracketed properties and quoted values and rejects any listed SQL keyword that
 * remains. Tokenize then splits the text with regex_SupportedSQL, Infix2Prefix reorders the tokens
 * into prefix order by operator score, and NextCondition rebuilds the tree recursively from that
 * order. To render, Condition2String walks the tree, bracketing properties, quoting values and
 * putting parentheses around every node with more than one operand. The public regex strings
 * decide which class each token belongs to.
 */
using System;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Collections;

namespace Equations.Translators
{
	public class SQLTranslator
	{
		/// <summary>
		/// A token counts as an operator when this pattern matches anywhere in it.
		/// CompareTokenWithRegex is unanchored, so the order of the alternatives does not matter
		/// for that test.
		/// </summary>
		public static string regex_SupportedOperators = @"(AND|LIKE|IS|NOT|OR|>=|>|<|<=|<>|=)";
		/// <summary>
		/// Matched as whole words, ignoring case, against the input after properties and quoted
		/// values are blanked out. Any hit makes Translate(string, Hashtable) throw before
		/// tokenizing, so constructs such as IN, BETWEEN or SELECT never reach the parser. NULL is
		/// not listed, so 'IS NULL' passes.
		/// </summary>
		public static string regex_UnsupportedKeywords = @"\b(" + 
											"ADD|"+
											"ALL|"+
											"ALTER|"+
											"ANY|"+
											"AS|"+
											"ASC|"+
											"AUTHORIZATION|"+
											"BACKUP|"+
											"BEGIN|"+
											"BETWEEN|"+
											"BREAK|"+
											"BROWSE|"+
											"BULK|"+
											"BY|"+
											"CASCADE|"+
											"CASE|"+
											"CHECK|"+
											"CHECKPOINT|"+
											"CLOSE|"+
											"CLUSTERED|"+
											"COALESCE|"+
											"COLLATE|"+
											"COLUMN|"+
											"COMMIT|"+
											"COMPUTE|"+
											"CONSTRAINT|"+
											"CONTAINS|"+
											"CONTAINSTABLE|"+
											"CONTINUE|"+
											"CONVERT|"+
											"CREATE|"+
											"CROSS|"+
											"CURRENT|"+
											"CURRENT_DATE|"+
											"CURRENT_TIME|"+
											"CURRENT_TIMESTAMP|"+
											"CURRENT_USER|"+
											"CURSOR|"+
											"DATABASE|"+
											"DBCC|"+
											"DEALLOCATE|"+
											"DECLARE|"+
											"DEFAULT|"+
											"DELETE|"+
											"DENY|"+
											"DESC|"+
											"DISK|"+
											"DISTINCT|"+
											"DISTRIBUTED|"+
											"DOUBLE|"+
											"DROP|"+
											"DUMMY|"+
											"DUMP|"+
											"ELSE|"+
											"END|"+
											"ERRLVL|"+
											"ESCAPE|"+
											"EXCEPT|"+
											"EXEC|"+
											"EXECUTE|"+
											"EXISTS|"+
											"EXIT|"+
											"FETCH|"+
											"FILE|"+
											"FILLFACTOR|"+
											"FOR|"+
											"FOREIGN|"+
											"FREETEXT|"+
											"FREETEXTTABLE|"+
											"FROM|"+
											"FULL|"+
											"FUNCTION|"+
											"GOTO|"+
											"GRANT|"+
											"GROUP|"+
											"HAVING|"+
											"HOLDLOCK|"+
											"IDENTITY|"+
											"IDENTITY_INSERT|"+
											"IDENTITYCOL|"+
											"IF|"+
											"IN|"+
											"INDEX|"+
											"INNER|"+
											"INSERT|"+
											"INTERSECT|"+
											"INTO|"+
											"JOIN|"+
											"KEY|"+
											"KILL|"+
											"LEFT|"+
											"LINENO|"+
											"LOAD|"+
											"NATIONAL|"+
											"NOCHECK|"+
											"NONCLUSTERED|"+
											"NULLIF|"+
											"OF|"+
											"OFF|"+
											"OFFSETS|"+
											"ON|"+
											"OPEN|"+
											"OPENDATASOURCE|"+
											"OPENQUERY|"+
											"OPENROWSET|"+
											"OPENXML|"+
											"OPTION|"+
											"ORDER|"+
											"OUTER|"+
											"OVER|"+
											"PERCENT|"+
											"PLAN|"+
											"PRECISION|"+
											"PRIMARY|"+
											"PRINT|"+
											"PROC|"+
											"PROCEDURE|"+
											"PUBLIC|"+
											"RAISERROR|"+
											"READ|"+
											"READTEXT|"+
											"RECONFIGURE|"+
											"REFERENCES|"+
											"REPLICATION|"+
											"RESTORE|"+
											"RESTRICT|"+
											"RETURN|"+
											"REVOKE|"+
											"RIGHT|"+
											"ROLLBACK|"+
											"ROWCOUNT|"+
											"ROWGUIDCOL|"+
											"RULE|"+
											"SAVE|"+
											"SCHEMA|"+
											"SELECT|"+
											"SESSION_USER|"+
											"SET|"+
											"SETUSER|"+
											"SHUTDOWN|"+
											"SOME|"+
											"STATISTICS|"+
											"SYSTEM_USER|"+
											"TABLE|"+
											"TEXTSIZE|"+
											"THEN|"+
											"TO|"+
											"TOP|"+
											"TRAN|"+
											"TRANSACTION|"+
											"TRIGGER|"+
											"TRUNCATE|"+
											"TSEQUAL|"+
											"UNION|"+
											"UNIQUE|"+
											"UPDATE|"+
											"UPDATETEXT|"+
											"USE|"+
											"USER|"+
											"VALUES|"+
											"VARYING|"+
											"VIEW|"+
											"WAITFOR|"+
											"WHEN|"+
											"WHERE|"+
											"WHILE|"+
											"WITH|"+
											"WRITETEXT"+
											@")\b";
		//have to process '[propname] someexpression'; a quoted value keeps its doubled quotes, a number its sign and decimals
		public static string regex_SupportedSQL = @"\[[^\]]+\]|'([^']|'')+'|\(|\)|(is|and)\s+not|not\s+(like)|-?\d+(\.\d+)?\b|\w+|<>|(=|<=|>=|<|>)";
		public static string regex_LeftScopeOperator = @"\(";
		public static string regex_RigthScopeOperator = @"\)";
		/// <summary>
		/// Matches the operators and both parentheses; IsTokenOperand uses it to decide which
		/// tokens are not values.
		/// </summary>
		public static string regex_NotOperand = regex_SupportedOperators + "|"+regex_LeftScopeOperator+"|"+ regex_RigthScopeOperator;
		/// <summary>
		/// Used unanchored, so any token that contains a bracketed run counts as a property.
		/// </summary>
		public static string regex_Property = @"\[[^\]]+\]";
		

		private static SQLTranslator _instance;

		/// <summary>
		/// One shared instance, created on the first read; the private constructor leaves this
		/// getter as the only way to get one.
		/// </summary>
		public static SQLTranslator Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new SQLTranslator();
				}
				return _instance;
			}
		}
		private SQLTranslator()
		{}

		/// <summary>
		/// Every property parsed from text gets this string-typed Property, and the bracketed name,
		/// without its brackets, becomes the condition's object.
		/// </summary>
		private Property stringProperty = new Property("stringProperty", typeof(string));

		public string Translate(Equation equation)
		{
			return Translate(equation, null);
		}
		/// <summary>
		/// Rendering starts at the root condition and recurses through Condition2String.
		/// </summary>
		public string Translate(Equation equation, Hashtable propertyMapping)
		{
			return Condition2String(equation.RootCondition);
		}
		public Equation Translate(string equation)
		{
			return Translate(equation, null);
		}
		/// <summary>
		/// Parses text such as "[a] = 1 AND [b] &gt; 2" into an Equation that keeps the original
		/// text and a tree with AND at the root and the two comparisons beneath it.
		/// </summary>
		public Equation Translate(string equation, Hashtable propertyMapping)
		{
			RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace;
			Regex regex = new Regex(regex_UnsupportedKeywords, options);
			//words inside quoted values and bracketed property names are no SQL keywords
			string sqlOnly = Regex.Replace(equation, regex_Property + @"|'([^']|'')+'", " ", options);
			// Searching the blanked copy lets a value like 'order by date' or a column [From]
			// through, while the tokenizer below still works on the original text.
			Match match = regex.Match(sqlOnly);
			if(match.Length > 0)
			{
				string message = "The following SQL keywords are currently not supported: \n\t";
				// Each hit is appended after ", ", so the list starts with a separator right after
				// the tab.
				MatchCollection matches = regex.Matches(sqlOnly);
				for (int i = 0; i < matches.Count; i++)
				{
					message += ", "+ matches[i].Value;
				}
				throw new NotSupportedException(message);
			}

			// In prefix order each operator comes before its two operands, so parsing from
			// position 0 needs no lookahead and no precedence handling.
			ArrayList inputStack = PrefixStack(equation);
			Equation ret = new Equation(equation);
			
			int pos;
			ret.RootCondition = NextCondition(inputStack, 0, out pos);

			return ret;
		}

		/// <summary>
		/// Recurses depth-first: a leaf returns its own text, and an inner node joins its operands'
		/// texts with the operator's text, adding parentheses when it has two or more operands.
		/// </summary>
		private string Condition2String(ICondition condition)
		{
			string op = condition.Operator.ToString();
			string ret = string.Empty;
			if(condition is LeafCondition )
			{
				LeafCondition l = (LeafCondition)condition;
				// The ToString calls below need the leaf to hold an object.
				Trace.Assert(((LeafCondition)condition).Object != null ,"Some knucklehead didn't make a decent equation");
				if(condition is PropertyCondition)
				{
					// A property leaf renders as its name in square brackets.
					return string.Format("[{0}]",((PropertyCondition)condition).Object.ToString());
				}
				else
				{
					string value = l.Object.ToString();
					string check= value.ToLower();
					string ret2;

					// Because the check is lower-cased, 'NULL', 'null', '(null)' and an empty
					// value all render as the keyword NULL, which the parent then pairs with IS.
					if(string.Compare(check, "null") == 0 ||string.Compare(check, "(null)") == 0 || string.Compare(check, string.Empty) == 0 )
					{
						ret2 = "NULL";
					}
					else
					{
						//check for quoting problems; a bracketed value stays one column name, its ']' doubled
						if(value.Length >= 2 && value[0] == '[' && value[value.Length - 1] == ']')
						{
							// Example: the value "[a]b]" gives "[a]]b]".
							ret2 = "[" + value.Substring(1, value.Length - 2).Replace("]", "]]") + "]";
						}
						else
						{
							// One pair of surrounding quotes is removed first so that an already
							// quoted value is not quoted twice. Inner quotes are then doubled:
							// O'Brien becomes 'O''Brien', and 'x' stays 'x'.
							if(value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
							{
								value = value.Substring(1, value.Length - 2);
							}
							ret2 = string.Format("'{0}'", value.Replace("'", "''"));
						}
					}

					return ret2;
				}
			}

			for (int i = 0; i < condition.Operands.Count; i++)
			{
				if(i > 0)
				{
					string curop = Condition2String(condition.Operands[i]);
					// When a later operand renders as NULL, Equal becomes Is and NotEqual becomes
					// IsNot, so the output reads IS NULL or IS NOT NULL instead of = NULL. Other
					// operators are left as they are.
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
					// Each operand after the first is appended with the operator before it, so
					// three operands give 'x op y op z'.
					ret = string.Format("{0} {1} {2}",ret, op , curop);
				}
				else
				{
					ret = Condition2String(condition.Operands[i]);
				}

			}
			// A node with one operand is returned without parentheses.
			if(condition.Operands.Count > 1)
			{
				return "("+ret+")";
			}
			else
			{
				return ret;
			}
		}
		/// <summary>
		/// Recursive descent over the prefix token list: pos is the token to read, and newPos
		/// receives the index just past the subtree. An operand uses one token. An operator reads
		/// its first operand at pos+1 and its second where the first ended. Trace for AND, =, [a],
		/// 1, &gt;, [b], 2: AND reads '=' at 1, which reads [a] at 2 and 1 at 3 and ends at 4; AND
		/// then reads '&gt;' at 4, which ends at 7.
		/// </summary>
		private ICondition NextCondition(ArrayList list, int pos, out int newPos)
		{
			int c0pos = pos+1;
			int c1pos = pos+2;
			// newPos keeps this pos+2 default when the token is neither an operand nor an
			// operator, and null is returned in that case.
			newPos = c1pos;
			char chr = '\'';
			ICondition ret = null;
			string token = list[pos].ToString();
			if(IsTokenOperand(token))
			{
				if(IsTokenProperty(token))
				{
					ret = new PropertyCondition(stringProperty, token.Substring(1, token.Length - 2));
				}
				else
				{
					// A quoted value loses its outer quotes and its doubled quotes collapse, which
					// reverses the quoting done by Condition2String: 'O''Brien' becomes O'Brien.
					if(token[0] == chr && token[token.Length -1] == chr)
					{
						token = token.Substring(1, token.Length -2).Replace("''", "'");
					}
					ret = new LeafCondition(token);
				}
				newPos = c0pos;
			}
			else if(IsTokenOperator(token))
			{
				ret = GetLogicalCondition(token);
				// This overwrites c1pos with the end of the first operand, so the second operand
				// starts right after it.
				ret.Operands.Add(NextCondition(list, c0pos, out c1pos));
				ret.Operands.Add(NextCondition(list, c1pos, out newPos));
			}

			return ret;
		}
		/// <summary>
		/// Maps one operator token, in any case, to a LogicalCondition that has no operands yet;
		/// NextCondition adds them.
		/// </summary>
		private LogicalCondition GetLogicalCondition(string token)
		{
			token = token.ToUpper().Trim();
			if ("AND".Equals(token))				return new LogicalCondition(LogicalOperator.And);
			if ("OR".Equals(token))					return new LogicalCondition(LogicalOperator.Or);
			if (">".Equals(token))					return new LogicalCondition(LogicalOperator.GreaterThan);
			if (">=".Equals(token))					return new LogicalCondition(LogicalOperator.GreaterThanOrEqual);
			if ("<".Equals(token))					return new LogicalCondition(LogicalOperator.LessThan);
			if ("<=".Equals(token))					return new LogicalCondition(LogicalOperator.LessThanOrEqual);
			if ("<>".Equals(token))					return new LogicalCondition(LogicalOperator.NotEqual);
			if ("=".Equals(token))					return new LogicalCondition(LogicalOperator.Equal);
			if ("LIKE".Equals(token))				return new LogicalCondition(LogicalOperator.Like);
			// A regex is used because the token keeps the original whitespace between NOT and
			// LIKE, which an exact comparison would not match.
			if (CompareTokenWithRegex("not\\s+like", token))				return new LogicalCondition( LogicalOperator.NotLike);
			if ("IS".Equals(token))					return new LogicalCondition(LogicalOperator.Is);
			if (CompareTokenWithRegex("is\\s+not", token))				return new LogicalCondition(LogicalOperator.IsNot);
			// A bare NOT is rejected here. A combined token such as 'and not' from the tokenizer
			// matches none of these checks and reaches the generic exception below.
			if("NOT".Equals(token)) throw new NotSupportedException("'NOT' ouside of the context of 'LIKE' or 'IS' is currently unsupported");
			throw new NotSupportedException(string.Format("Operator '{0}' is currently not supported",token));
		}
		/// <summary>
		/// Returns the tokens in their original order as Match objects, whose ToString gives the
		/// matched text.
		/// </summary>
		public ArrayList InfixStack(string equationLine)
		{
			return Tokenize(equationLine);
		}
		/// <summary>
		/// Returns the same tokens reordered into prefix form as strings, which is the input
		/// NextCondition expects.
		/// </summary>
		public ArrayList PrefixStack(string equationLine)
		{
			ArrayList inputStack = Tokenize(equationLine);
			return Infix2Prefix(inputStack);
		}

		private ArrayList Tokenize(string eq)
		{
			ArrayList list = new ArrayList();
			RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace;
			// The alternatives are tried in order at each position. So '<>' stays one token
			// instead of '<' and '>', and 'is not' or 'not like' become single tokens before \w+
			// can split them. Text that matches no alternative, such as spaces or commas, is
			// dropped.
			Regex regex = new Regex( regex_SupportedSQL, options);
			list.AddRange(regex.Matches(eq));
			return list;
		}
		private bool IsTokenProperty(string token)
		{
			return CompareTokenWithRegex(regex_Property, token);
		}
		private bool IsTokenRightScopeOperator(string token)
		{
			return CompareTokenWithRegex(regex_RigthScopeOperator,token);
		}
		private bool IsTokenLeftScopeOperator(string token)
		{
			return CompareTokenWithRegex(regex_LeftScopeOperator,token);
		}
		private bool IsTokenOperator(string token)
		{
			return CompareTokenWithRegex(regex_SupportedOperators, token);
		}
		/// <summary>
		/// Positive when op1 binds more loosely than op2.
		/// </summary>
		private int CompareOperands(string op1, string op2)
		{
			return GetOperatorScore(op1) - GetOperatorScore(op2);
		}
		/// <summary>
		/// Lower scores bind tighter: comparisons 0, AND 1, OR 2. So in "[a]=1 OR [b]=2 AND [c]=3"
		/// the OR ends up at the root.
		/// </summary>
		private int GetOperatorScore(string op)
		{
			op = op.ToLower();
			if(op.Equals("or"))
			{
				return 2;
			}
			if(op.Equals("and"))
			{
				return 1;
			}

			return 0;
		}

		private bool IsTokenOperand(string token)
		{
			// The operator pattern matches inside words too ("[Store]", "'Portland'"), so bracketed
			// properties and quoted values are operands before it is tried.
			return IsTokenProperty(token) || token.StartsWith("'") || !CompareTokenWithRegex(regex_NotOperand, token);
		}
		/// <summary>
		/// The pattern is not anchored, so a match anywhere in the token counts; case is ignored.
		/// </summary>
		private bool CompareTokenWithRegex(string regex, string token)
		{
			RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace;
			Regex regexObj = new Regex(regex, options);
			Match matchResults = regexObj.Match(token);
			int len = matchResults.Length;
			return len > 0;
		}
		/// <summary>
		/// Shunting-yard run from right to left. Tokens are scanned from the end, operands go
		/// straight to the output, and operators wait on a stack. The output is reversed at the end
		/// to give prefix order.
		/// </summary>
		private ArrayList Infix2Prefix(ArrayList list)
		{
			Stack operands = new Stack();
			ArrayList prefixList = new ArrayList();
			for (int i = list.Count-1 ; i >= 0; i--)
			{
				//add operands to list
				string tk = list[i].ToString();
				if(IsTokenOperand(tk))
				{
					prefixList.Add(tk);
				}
				else if(IsTokenRightScopeOperator(tk))
				{
					// Scanning backwards, ')' opens a group and marks where the matching '(' stops
					// popping.
					operands.Push(tk);
				}
				else if(IsTokenOperator(tk))
				{
					// every operator that binds tighter than this one goes out first
					while(operands.Count > 0 && IsTokenOperator(operands.Peek().ToString()) && CompareOperands(tk, operands.Peek().ToString()) > 0)
					{
						prefixList.Add(operands.Pop());
					}
					// Operators with equal scores stay stacked. After the final reversal this
					// nests a chain such as a AND b AND c as AND(AND(a,b),c).
					operands.Push(tk);
				}
				else if(IsTokenLeftScopeOperator(tk))
				{
					// Scanning backwards, '(' closes the group: operators move to the output down
					// to the ')', which is discarded. A '(' met with an empty stack makes
					// Stack.Pop throw InvalidOperationException.
					string op = operands.Pop().ToString();
					while(op != null && ! IsTokenRightScopeOperator(op))
					{
						prefixList.Add(op);

						if(operands.Count > 0)
						{
							op = operands.Pop().ToString();
						}
						else
						{
							op = null;
						}
					}

				}
			}
			//add stack to list and return list
			while (operands.Count > 0)
			{
				// Leftover operators are flushed in stack order before the reversal.
				prefixList.Add(operands.Pop());
			}
			ArrayList ret = new ArrayList();
			for (int i = prefixList.Count - 1; i >= 0; i--)
			{
				ret.Add(prefixList[i]);
			}

			return ret;
		}
	}
}
