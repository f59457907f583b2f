/*
 * Provides a fixed set of logical and comparison operators, each kept as a single lazily created
 * instance identified by an integer id built from LOGICAL_BASE. Callers get an instance from a
 * named static property, from GetInstance with an id, or from GetInstance with its text form, and
 * ToString turns an instance back into that text. Only thirteen of the nineteen operators have a
 * text form, so Nand, Nor, Xor, BeginsWith, EndsWith and NotContains can be reached by property or
 * id but cannot be parsed from text. GetNegation pairs most operators with their opposite.
 */
using System;

namespace Equations
{
    [Serializable]
    public sealed class LogicalOperator : Operator
    {
        // Constants are < 1000
        private const int LOGICAL_BASE = 100;
        /// <summary>
        /// Each id is LOGICAL_BASE plus a distinct offset from 1 to 19, so ids run from 101 to 119;
        /// for example LIKE is 100 + 18 = 118. GetInstance(int), ToString and GetNegation all
        /// switch on these values, so a new operator needs a constant here and a case in each of
        /// those switches.
        /// </summary>
        private const int AND = LOGICAL_BASE + 1;
        private const int OR = LOGICAL_BASE + 2;
        private const int NAND = LOGICAL_BASE + 3;
        private const int NOR = LOGICAL_BASE + 4;
        private const int XOR = LOGICAL_BASE + 5;
        private const int EQUAL = LOGICAL_BASE + 6;
        private const int NOTEQUAL = LOGICAL_BASE + 7;
        private const int GREATERTHAN = LOGICAL_BASE + 8;
        private const int LESSTHAN = LOGICAL_BASE + 9;
        private const int GREATERTHANOREQUAL = LOGICAL_BASE + 10;
        private const int LESSTHANOREQUAL = LOGICAL_BASE + 11;
        private const int BEGINSWITH = LOGICAL_BASE + 12;
        private const int ENDSWITH = LOGICAL_BASE + 13;
        private const int CONTAINS = LOGICAL_BASE + 14;
        private const int NOTCONTAIN = LOGICAL_BASE + 15;
        private const int IS = LOGICAL_BASE + 16;
        private const int ISNOT = LOGICAL_BASE + 17;
        private const int LIKE = LOGICAL_BASE + 18;
        private const int NOTLIKE = LOGICAL_BASE + 19;

        #region Name definitions ...
        /// <summary>
        /// Text forms that GetInstance(string) matches and ToString returns. A C# string switch
        /// compares exactly, so "and" or "IS  NOT" with a different case or spacing does not match.
        /// </summary>
        public const string
        nameAnd = "AND",
        nameOr = "OR",
        nameEqual = "=",
        nameNotEqual = "<>",
        nameGreaterThan = ">",
        nameGreaterThanOrEqual = ">=",
        nameLessThan = "<",
        nameLessThanEqual = "<=",
        nameIs = "IS",
        nameIsNot = "IS NOT",
        nameLike = "LIKE",
        nameNotLike = "NOT LIKE",
        nameContains = "CONTAINS";
        #endregion

        /// <summary>
        /// Backing fields for the static properties below; each stays null until its property is
        /// first read.
        /// </summary>
        private static LogicalOperator
            _and, _or, _nand, _nor, _xor,
            _equal, _notequal, _greaterthan, _lessthan,
            _greaterthanorequal, _lessthanorequal,
            _beginswith, _endswith, _contains, _notcontain, _is, _isnot, _like, _notlike;


        /// <summary>
        /// Maps a text form to its operator instance by exact comparison with the name constants.
        /// For example "&lt;=" selects LessThanOrEqual, and "&gt;=" selects GreaterThanOrEqual
        /// rather than GreaterThan because the whole string must match.
        /// </summary>
        public static LogicalOperator GetInstance(string name)
        {
            // Check by name
            LogicalOperator op = null;
            switch (name)
            {
                case nameAnd:
                    op = And;
                    break;
                case nameOr:
                    op = Or;
                    break;
                case nameEqual:
                    op = Equal;
                    break;
                case nameNotEqual:
                    op = NotEqual;
                    break;
                case nameGreaterThan:
                    op = GreaterThan;
                    break;
                case nameGreaterThanOrEqual:
                    op = GreaterThanOrEqual;
                    break;
                case nameLessThan:
                    op = LessThan;
                    break;
                case nameLessThanEqual:
                    op = LessThanOrEqual;
                    break;
                case nameContains:
                    op = Contains;
                    break;
                case nameIs:
                    op = Is;
                    break;
                case nameIsNot:
                    op = IsNot;
                    break;
                case nameLike:
                    op = Like;
                    break;
                case nameNotLike:
                    op = NotLike;
                    break;
                default:
                    // Reached for any unlisted text, including a null name and any text meant for
                    // Nand, Nor, Xor, BeginsWith, EndsWith or NotContains, which have no name
                    // constants.
                    throw new IndexOutOfRangeException(string.Format("GetInstance ({0}) is out of range from supported operator types", name));
            }

            return op;
        }

        /// <summary>
        /// Maps an id constant to its instance; unlike the text lookup, this covers all nineteen
        /// operators. For example 103 (NAND) returns Nand.
        /// </summary>
        public static LogicalOperator GetInstance(int id)
        {
            // Check by Id
            LogicalOperator op = null;
            switch (id)
            {
                case AND:
                    op = And;
                    break;
                case OR:
                    op = Or;
                    break;
                case NAND:
                    op = Nand;
                    break;
                case NOR:
                    op = Nor;
                    break;
                case XOR:
                    op = Xor;
                    break;
                case EQUAL:
                    op = Equal;
                    break;
                case NOTEQUAL:
                    op = NotEqual;
                    break;
                case GREATERTHAN:
                    op = GreaterThan;
                    break;
                case GREATERTHANOREQUAL:
                    op = GreaterThanOrEqual;
                    break;
                case LESSTHAN:
                    op = LessThan;
                    break;
                case LESSTHANOREQUAL:
                    op = LessThanOrEqual;
                    break;
                case BEGINSWITH:
                    op = BeginsWith;
                    break;
                case ENDSWITH:
                    op = EndsWith;
                    break;
                case CONTAINS:
                    op = Contains;
                    break;
                case NOTCONTAIN:
                    op = NotContains;
                    break;
                case IS:
                    op = Is;
                    break;
                case ISNOT:
                    op = IsNot;
                    break;
                case LIKE:
                    op = Like;
                    break;
                case NOTLIKE:
                    op = NotLike;
                    break;
                default:
                    // Any id outside 101 to 119 ends here with an IndexOutOfRangeException that
                    // carries the id.
                    throw new IndexOutOfRangeException(string.Format("GetInstance ({0}) is out of range from supported operator types", id));

            }

            return op;
        }


        /// <summary>
        /// Returns the text form for operators that have one; because it uses the same constants as
        /// GetInstance(string), passing the result back there returns the same operator.
        /// </summary>
        public override string ToString()
        {
            switch (this.Id)
            {
                case AND:
                    return nameAnd;
                case OR:
                    return nameOr;
                case EQUAL:
                    return nameEqual;
                case NOTEQUAL:
                    return nameNotEqual;
                case GREATERTHAN:
                    return nameGreaterThan;
                case GREATERTHANOREQUAL:
                    return nameGreaterThanOrEqual;
                case LESSTHAN:
                    return nameLessThan;
                case LESSTHANOREQUAL:
                    return nameLessThanEqual;
                case IS:
                    return nameIs;
                case ISNOT:
                    return nameIsNot;
                case LIKE:
                    return nameLike;
                case NOTLIKE:
                    return nameNotLike;
                case CONTAINS:
                    return nameContains;
                default:
                    // Nand, Nor, Xor, BeginsWith, EndsWith and NotContains fall through to here,
                    // so their text cannot be parsed back by GetInstance(string).
                    return "LogicalOperator: Unknown";
            }
        }

        /// <summary>
        /// Private, so instances come only from the static properties; passes the id and 2 to the
        /// base constructor.
        /// </summary>
        private LogicalOperator(int value) : base(value, 2) { }

        /// <summary>
        /// Called only by And and Or; it forwards the id with 1 and
        /// Operator.DEFAULT_MAXIMUM_OPERANDS to the base constructor.
        /// </summary>
        private LogicalOperator(int value, int minOperands)
            : base(value, 1, Operator.DEFAULT_MAXIMUM_OPERANDS) { }

        /// <summary>
        /// Marks every instance of this class as logical for code that checks the base Operator
        /// property.
        /// </summary>
        public override bool IsLogical
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the operator that inverts this one, or null when none is listed. Comparisons
        /// pair as opposites rather than mirrors: LessThan negates to GreaterThanOrEqual, not
        /// GreaterThan, since not (a &lt; b) equals a &gt;= b.
        /// </summary>
        public LogicalOperator GetNegation()
        {
            LogicalOperator negation = null;

            // Matches the value GetHashCode returns against the id constants.
            switch (this.GetHashCode())
            {
                case AND:
                    negation = LogicalOperator.Nand;
                    break;
                case NAND:
                    negation = LogicalOperator.And;
                    break;
                case OR:
                    negation = LogicalOperator.Nor;
                    break;
                case NOR:
                    negation = LogicalOperator.Or;
                    break;
                case EQUAL:
                    negation = LogicalOperator.NotEqual;
                    break;
                case NOTEQUAL:
                    negation = LogicalOperator.Equal;
                    break;
                case LESSTHAN:
                    negation = LogicalOperator.GreaterThanOrEqual;
                    break;
                case LESSTHANOREQUAL:
                    negation = LogicalOperator.GreaterThan;
                    break;
                case GREATERTHAN:
                    negation = LogicalOperator.LessThanOrEqual;
                    break;
                case GREATERTHANOREQUAL:
                    negation = LogicalOperator.LessThan;
                    break;
                case CONTAINS:
                    negation = LogicalOperator.NotContains;
                    break;
                case NOTCONTAIN:
                    negation = LogicalOperator.Contains;
                    break;
                case LIKE:
                    negation = LogicalOperator.NotLike;
                    break;
                case NOTLIKE:
                    negation = LogicalOperator.Like;
                    break;
            }

            // Null for Xor, Is, IsNot, BeginsWith and EndsWith, and for any value that matches no
            // case, so callers must check the result before using it.
            return negation;
        }

        /// <summary>
        /// The first read creates the instance and stores it in the backing field, and later reads
        /// return that stored instance. Every property below follows this pattern.
        /// </summary>
        public static LogicalOperator Like
        {
            get
            {
                if (_like == null)
                {
                    _like = new LogicalOperator(LIKE);
                }
                return _like;
            }
        }

        public static LogicalOperator NotLike
        {
            get
            {
                if (_notlike == null)
                {
                    _notlike = new LogicalOperator(NOTLIKE);
                }
                return _notlike;
            }
        }

        /// <summary>
        /// Built through the two-argument constructor, which passes 1 and
        /// Operator.DEFAULT_MAXIMUM_OPERANDS to the base instead of 2.
        /// </summary>
        public static LogicalOperator And
        {
            get
            {
                if (_and == null)
                {
                    _and = new LogicalOperator(AND, 1);
                }
                return _and;
            }
        }

        /// <summary>
        /// Uses the same two-argument constructor as And; every other operator uses the
        /// one-argument form.
        /// </summary>
        public static LogicalOperator Or
        {
            get
            {
                if (_or == null)
                {
                    _or = new LogicalOperator(OR, 1);
                }
                return _or;
            }
        }

        /// <summary>
        /// Paired with IsNot by name and id, but GetNegation has no case for either, so negating Is
        /// returns null.
        /// </summary>
        public static LogicalOperator Is
        {
            get
            {
                if (_is == null)
                {
                    _is = new LogicalOperator(IS);
                }
                return _is;
            }
        }

        public static LogicalOperator IsNot
        {
            get
            {
                if (_isnot == null)
                {
                    _isnot = new LogicalOperator(ISNOT);
                }
                return _isnot;
            }
        }

        /// <summary>
        /// Negation of And in GetNegation and the reverse, yet it is built with the one-argument
        /// constructor, unlike And.
        /// </summary>
        public static LogicalOperator Nand
        {
            get
            {
                if (_nand == null)
                {
                    _nand = new LogicalOperator(NAND);
                }
                return _nand;
            }
        }

        public static LogicalOperator Nor
        {
            get
            {
                if (_nor == null)
                {
                    _nor = new LogicalOperator(NOR);
                }
                return _nor;
            }
        }

        /// <summary>
        /// Reachable only through this property or id 105; it has no text form and no negation.
        /// </summary>
        public static LogicalOperator Xor
        {
            get
            {
                if (_xor == null)
                {
                    _xor = new LogicalOperator(XOR);
                }
                return _xor;
            }
        }

        public static LogicalOperator Equal
        {
            get
            {
                if (_equal == null)
                {
                    _equal = new LogicalOperator(EQUAL);
                }
                return _equal;
            }
        }

        public static LogicalOperator NotEqual
        {
            get
            {
                if (_notequal == null)
                {
                    _notequal = new LogicalOperator(NOTEQUAL);
                }
                return _notequal;
            }
        }

        public static LogicalOperator GreaterThan
        {
            get
            {
                if (_greaterthan == null)
                {
                    _greaterthan = new LogicalOperator(GREATERTHAN);
                }
                return _greaterthan;
            }
        }

        public static LogicalOperator LessThan
        {
            get
            {
                if (_lessthan == null)
                {
                    _lessthan = new LogicalOperator(LESSTHAN);
                }
                return _lessthan;
            }
        }

        public static LogicalOperator GreaterThanOrEqual
        {
            get
            {
                if (_greaterthanorequal == null)
                {
                    _greaterthanorequal = new LogicalOperator(GREATERTHANOREQUAL);
                }
                return _greaterthanorequal;
            }
        }

        public static LogicalOperator LessThanOrEqual
        {
            get
            {
                if (_lessthanorequal == null)
                {
                    _lessthanorequal = new LogicalOperator(LESSTHANOREQUAL);
                }
                return _lessthanorequal;
            }
        }

        /// <summary>
        /// Reachable only through this property or id 112; it has no text form and no negation.
        /// </summary>
        public static LogicalOperator BeginsWith
        {
            get
            {
                if (_beginswith == null)
                {
                    _beginswith = new LogicalOperator(BEGINSWITH);
                }
                return _beginswith;
            }
        }

        public static LogicalOperator EndsWith
        {
            get
            {
                if (_endswith == null)
                {
                    _endswith = new LogicalOperator(ENDSWITH);
                }
                return _endswith;
            }
        }

        /// <summary>
        /// Paired with NotContains in GetNegation; this one also has the text form "CONTAINS".
        /// </summary>
        public static LogicalOperator Contains
        {
            get
            {
                if (_contains == null)
                {
                    _contains = new LogicalOperator(CONTAINS);
                }
                return _contains;
            }
        }
        /// <summary>
        /// Backed by the field _notcontain and id NOTCONTAIN; it has no text form, so ToString
        /// returns the unknown text for it.
        /// </summary>
        public static LogicalOperator NotContains
        {
            get
            {
                if (_notcontain == null)
                {
                    _notcontain = new LogicalOperator(NOTCONTAIN);
                }
                return _notcontain;
            }
        }

    }
}
