using System.Collections.Generic;
using Equations;

namespace EquationEditor
{
    /// <summary>
    /// One row of the EquationBuilder: a property compared with a value by an operator, read
    /// from a LogicalCondition whose operands are a PropertyCondition and a LeafCondition.
    /// </summary>
    public class EquationCondition
    {
        private readonly Equation _equation;
        private readonly Property _property;
        private LogicalOperator _operator;
        private object _value;
        private bool _changed;

        public EquationCondition(Equation eqn, LogicalCondition condition)
        {
            _equation = eqn;
            _operator = condition.Operator as LogicalOperator;
            foreach (ICondition operand in condition.Operands)
            {
                // PropertyCondition is a LeafCondition too, so it is tested first.
                PropertyCondition pc = operand as PropertyCondition;
                if (pc != null)
                    _property = pc.Property;
                else if (operand is LeafCondition)
                    _value = ((LeafCondition)operand).Object;
            }
        }

        public Property Property
        {
            get { return _property; }
        }

        public LogicalOperator Operator
        {
            get { return _operator; }
            set { _operator = value; _changed = true; }
        }

        public object Value
        {
            get { return _value; }
            set { _value = value; _changed = true; }
        }

        /// <summary>
        /// True once the operator or the value was changed.
        /// </summary>
        public bool IsChanged
        {
            get { return _changed; }
        }

        /// <summary>
        /// The operators offered for the property's type, as the WinForms EquationEditor offers
        /// them: comparisons for numbers and dates, LIKE for text, both for anything else.
        /// </summary>
        public LogicalOperator[] Operators
        {
            get
            {
                List<LogicalOperator> ops = new List<LogicalOperator>();
                ops.Add(LogicalOperator.Equal);
                ops.Add(LogicalOperator.NotEqual);
                System.Type type = _property == null ? null : _property.Type;
                if (type != typeof(string))
                {
                    ops.Add(LogicalOperator.GreaterThan);
                    ops.Add(LogicalOperator.GreaterThanOrEqual);
                    ops.Add(LogicalOperator.LessThan);
                    ops.Add(LogicalOperator.LessThanOrEqual);
                }
                if (type != typeof(decimal) && type != typeof(System.DateTime) && type != typeof(int) && type != typeof(double))
                    ops.Add(LogicalOperator.Like);
                return ops.ToArray();
            }
        }

        /// <summary>
        /// The values the equation's value providers suggest for the property.
        /// </summary>
        public object[] SuggestedValues
        {
            get { return _equation == null || _property == null ? new object[0] : _equation.GetValues(_property); }
        }

        /// <summary>
        /// The condition this row stands for: the property compared with the value.
        /// </summary>
        public LogicalCondition ToCondition()
        {
            LogicalCondition condition = new LogicalCondition(_operator);
            ICondition property = new PropertyCondition(_property);
            ICondition value = new LeafCondition(_value);
            property.Parent = condition;
            value.Parent = condition;
            condition.Operands.Add(property);
            condition.Operands.Add(value);
            return condition;
        }
    }
}
