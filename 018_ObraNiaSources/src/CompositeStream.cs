using System.Diagnostics.CodeAnalysis;
using Equations;
using Integral.Archiving.Storage;

namespace ObraNia.Sources
{
	/// <summary>
	/// A Series of streams combined into a single entity
	/// </summary>
	public class CompositeStream
	{
		/// <summary>
		/// Internal constructor: instances can only be created inside this assembly.
		/// </summary>
		internal CompositeStream()
		{
		}
	}
}
