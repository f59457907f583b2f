using System;

namespace Integral.ObjectFinder
{
	public class ObjectAttributes
	{
		public Type ObjectType;		// Type definition for the found object within the assembly
		public string AssemblyPath;	// Assembly name, typically an absolute path with backslashes not forward slashes
		public string ObjectName;   // Name of the object within the assembly
		public Exception Exception;	// Exception is set when loading the object cause an exception.  No other fields will be set in this case
									// as all other values will be meaningless

		public ObjectAttributes(Type type, string assemblyPath, string objectName)
		{
			this.ObjectType = type;
			this.AssemblyPath = assemblyPath;
			this.ObjectName = objectName;
			this.Exception = null;
		}
		/// <summary>
		/// Failure form: only AssemblyPath and Exception are set.
		/// </summary>
		public ObjectAttributes(string assemblyPath, Exception exception)
		{
			this.ObjectType = null;
			this.AssemblyPath = assemblyPath;
			this.ObjectName = null;
			this.Exception = exception;
		}
		public override string ToString()
		{
			// The exception is checked first so that a failed load shows its message; a successful
			// one shows ObjectName.
			if (this.Exception != null)
			{
				return string.Format("Exception Loading {0}: {1}", this.AssemblyPath, this.Exception.Message);
			}

			return this.ObjectName;
		}
	}
}
