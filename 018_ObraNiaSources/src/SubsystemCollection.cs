/*
 * Holds subsystem settings and finds them by a subsystem type that may be a combination of flag
 * bits.
 */
using System;


namespace ObraNia.Sources
{
	internal class SubsystemCollection : BaseCollection<SystemSettings>
	{
		public SubsystemCollection()
			: base()
		{
		}

		public bool ExistsType(SubsystemTypes type)
		{
			// Matches when the type is equal, or when a nonzero query's bits are all set in the
			// subsystem's type. For example, a subsystem of A|B matches a query for A, while a
			// query of 0 matches only a type of exactly 0.
			return this.Exists(subsystem => subsystem.Type == type || (type != 0 && (subsystem.Type & type) == type));
		}

		public SystemSettings FindByType(SubsystemTypes type)
		{
			return this.Find(subsystem => subsystem.Type == type || (type != 0 && (subsystem.Type & type) == type));
		}
	}
}
