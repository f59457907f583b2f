using System;

namespace Equations
{
    /// <summary>
    /// Represents the operator.
    /// Operators are used in conditions, examples are:
    /// equals, greater than, less than etc. Each operator takes one or more restrictions as operands.
    /// This class represents an operator.
    /// </summary>
    [Serializable]
    public abstract class Operator
    {
        #region static readonly fields

        public static readonly int DEFAULT_MINIMUM_OPERANDS = 1;
        /// <summary>
        /// Default maximum used by the single-id constructor.
        /// </summary>
        public static readonly int DEFAULT_MAXIMUM_OPERANDS = -1;

        #endregion

        #region private fields

        private readonly int _id;
        private readonly int _minOperands;
        private readonly int _maxOperands;

        #endregion

        #region constructors

        /// <summary>
        /// Default constructor. Intialises the id of the operator.
        /// Minimum number of operands by default is 1, where as maximum
        /// number of operands by default is -1. 
        /// </summary>
        /// <param name="id"></param>
        protected Operator(int id)
            : this(id, Operator.DEFAULT_MINIMUM_OPERANDS, Operator.DEFAULT_MAXIMUM_OPERANDS)
        {

        }

        /// <summary>
        /// Overloaded constructor. Initialses the id and number of operands for this operator.
        /// Minimum and maximum number of operands will be same as specified by numOperands.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="numOperands"></param>
        protected Operator(int id, int numOperands)
        {
            // Fixes the operand count. For example, 2 means exactly two operands, both minimum and
            // maximum.
            this._id = id;
            this._minOperands = numOperands;
            this._maxOperands = numOperands;
        }

        /// <summary>
        /// Overloaded constructor. Initialises the id, minimum 
        /// and maximum number of operands for this operator.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="minOperands"></param>
        /// <param name="maxOperands"></param>
        protected Operator(int id, int minOperands,
                           int maxOperands)
        {
            this._id = id;
            this._minOperands = minOperands;
            this._maxOperands = maxOperands;
        }

        #endregion

        #region public properties

        public virtual bool IsLogical
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the minimum number of operands initialised by this operator.
        /// </summary>
        public int MinimumOperands
        {
            get
            {
                return _minOperands;
            }
        }

        /// <summary>
        /// Returns the maximum number of operands initialised by this operator.
        /// </summary>
        public int MaximumOperands
        {
            get
            {
                return _maxOperands;
            }
        }

        #endregion

        #region overriden system functions

        /// <summary>
        /// Compares the supplied object with self to determine object equality.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (Object.ReferenceEquals(this, obj))
                return true;

            // Operators must have the same runtime type and the same id, so two subclasses sharing
            // an id are unequal.
            if (this.GetType() != obj.GetType())
                return false;

            Operator rhs = obj as Operator;
            return _id == rhs._id;
        }

        public static bool operator ==(Operator left,
                                       Operator right)
        {
            // The static object.Equals handles nulls and same references, then calls the virtual
            // Equals. Using it avoids calling == again inside ==.
            return Operator.Equals(left, right);
        }

        public static bool operator !=(Operator left,
                                       Operator right)
        {
            return !Operator.Equals(left, right);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, because equal operators share an id.
            return _id;
        }

        public override string ToString()
        {
            // Returns the full type name.
            return base.ToString();
        }

        public string ToString(Type type)
        {
            return base.ToString();
        }

        #endregion

        /// <summary>
        /// Gets the ID for this Operator
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }
        }
    }

    /// <summary>
    /// Represent an Empty operator.
    /// </summary>
    [Serializable]
    public sealed class EmptyOperator : Operator
    {
        #region private Fields

        /// <summary>
        /// Used as the id and as both operand limits: operator 0, taking no operands.
        /// </summary>
        private const int EMPTY = 0;

        private static EmptyOperator _empty;

        #endregion

        #region constructors

        /// <summary>
        /// Private constructor so that this class cannot be instantiated without using 
        /// the factory. See the Value property.
        /// </summary>
        private EmptyOperator()
            : base(EmptyOperator.EMPTY,
                   EmptyOperator.EMPTY,
                   EmptyOperator.EMPTY)
        {

        }

        #endregion

        #region properties

        /// <summary>
        /// Factory method to create or return the current instance.
        /// </summary>
        public static EmptyOperator Value
        {
            get
            {
                // The instance is created on first access. Equality goes by type and id, so every
                // EmptyOperator equals every other.
                if (_empty == null)
                {
                    _empty = new EmptyOperator();
                }

                return _empty;
            }
        }

        #endregion
    }
}
