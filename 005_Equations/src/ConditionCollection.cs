using System;
using System.Collections.ObjectModel;

namespace Equations
{
	/// <summary>
	/// The operands of a condition, in order.
	/// </summary>
	[Serializable]
	public class ConditionCollection : Collection<ICondition>
	{
	}
}
