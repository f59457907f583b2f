/*
 * Describes one named user right, with whether it is enabled and whether the system allows
 * changing it; it is read-only once built and marked serializable.
 */
using System;

namespace ObraNia.Sources
{
	[Serializable]
	public class UserRight
	{
		#region Constructors
		/// <summary>
		/// Only this assembly can create rights, so outside code reads the values but never builds
		/// them.
		/// </summary>
		internal UserRight(string name, bool enabled, bool systemSupportsRightModification)
		{
			_name = name;
			_enabled = enabled;
			_systemSupportsRightModification = systemSupportsRightModification;
		}
		#endregion

		#region Properties
		public string Name { get { return _name; } }
		public bool Enabled { get { return _enabled; } }
		public bool SystemSupportsRightModification { get { return _systemSupportsRightModification; } }
		#endregion

		#region Private Fields
		private string _name;
		private bool _enabled;
		private bool _systemSupportsRightModification;
		#endregion
	}
}
