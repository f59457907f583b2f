/*
 * Turns an equation's condition tree into readable text through one lazily created shared
 * instance. Translate passes the root condition to a recursive walk that joins a node's operands
 * with its operator and wraps groups of two or more in parentheses. A node with exactly two leaf
 * operands is written as "left middle right", with each side formatted by GetStringRepresentation.
 */
namespace Equations.Translators
{
	public class LogicalTextTranslator
	{
		private static LogicalTextTranslator _instance;

		public static LogicalTextTranslator Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new LogicalTextTranslator();
				}
				return _instance;
			}
		}
		private LogicalTextTranslator()
		{

		}
		public string Translate(Equation equation)
		{
			return Condition2String(equation.RootCondition);
		}
		private string Condition2String(ICondition condition)
		{
			string op = condition.Operator.ToString();
			string ret = string.Empty;
			if(condition.Operands.Count == 2 && condition.Operands[0] is LeafCondition && condition.Operands[1] is LeafCondition)
			{
				string operand1 = GetStringRepresentation(condition.Operands[0]);
				// The middle word comes from the node's own ToString, not from its Operator.
				string oper = condition.ToString();
				string operand2 = GetStringRepresentation(condition.Operands[1]);
				return string.Format("{0} {1} {2}", operand1, oper, operand2);
			}

			for (int i = 0; i < condition.Operands.Count; i++)
			{
				if(i > 0)
				{
					string curop = Condition2String(condition.Operands[i]);
					// When an operand renders as "NULL", Equal becomes Is and NotEqual becomes
					// IsNot, and that change also holds for later operands.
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
			// A node with one operand is returned without parentheses, and a node with none gives
			// an empty string.
			if(condition.Operands.Count > 1)
			{
				return "("+ret+")";
			}
			else
			{
				return ret;
			}
		}
		private string GetStringRepresentation(ICondition condition)
		{
			if(condition is PropertyCondition)
			{
				PropertyCondition p = condition as PropertyCondition;
				if(p.Property != null)
				{
					return string.Format("[{0}]", p.Property.Name);
				}
				else
				{
					return "[<unspecified>]";
				}
			}
			else if(condition is LeafCondition)
			{
				LeafCondition l = condition as LeafCondition;
				string ret = l.ToString();
				// Empty text, or "null" or "(null)" in any letter case, is shown as "<nothing>".
				if(string.IsNullOrEmpty(ret)||string.Compare(ret, "null", true) == 0 ||string.Compare(ret, "(null)", true) ==0)
				{
					return "<nothing>";
				}
				else
				{
					return ret;
				}
			}
			// Any condition that is neither a property nor a leaf gives null.
			return null;
		}
	}
}
