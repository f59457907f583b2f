/*
 * Condition tree node contract: operands, operator, settable parent and type id.
 */
namespace Equations
{
	public interface ICondition
	{
        ConditionCollection Operands { get; }
       
        Operator Operator { get; }

        ICondition Parent { get; set; }
        
        int ConditionTypeId { get; }
	}
}
