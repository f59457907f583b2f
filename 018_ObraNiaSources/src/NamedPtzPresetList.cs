/*
 * A serializable list of NamedPtzPreset entries that answers lookups by name, by preset number and
 * by camera. Per-camera lookups first filter with FindAllByCamera, then search or sort that
 * subset. Fields that data contract deserialization does not recognise are kept in the extension
 * data so they can be written back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ObraNia.Sources
{
	[CollectionDataContract(Name = "NamedPtzPresets", Namespace = "http://schemas.vendor.example/2007/07/Persistence", ItemName="Preset")]
	public class NamedPtzPresetList : List<NamedPtzPreset>, IExtensibleDataObject
	{
		#region Constructors
		public NamedPtzPresetList() : base()
		{
		}

		public NamedPtzPresetList(IEnumerable<NamedPtzPreset> collection) : base(collection)
		{
		}

		public NamedPtzPresetList(int capacity) : base(capacity)
		{
		}
		#endregion

		#region Public methods
		public List<NamedPtzPreset> FindAllByName(string name)
		{
			// Case-sensitive, culture-aware comparison, so "Door" and "door" are different names.
			return FindAll(delegate(NamedPtzPreset p) { return string.Compare(p.Name, name) == 0; });
		}

		public List<NamedPtzPreset> FindAllByPreset(int preset)
		{
			return FindAll(delegate(NamedPtzPreset p) { return p.Preset == preset; });
		}

		public List<NamedPtzPreset> FindAllByCamera(ICamera camera)
		{
			Persistence.StreamReference sr = new Persistence.StreamReference(camera);
			// A camera's presets are the entries whose CameraReference equals a fresh
			// StreamReference built from it, so StreamReference equality decides membership.
			return FindAll(delegate(NamedPtzPreset p) { return object.Equals(p.CameraReference, sr); });
		}

		public string[] GetPresetNames(ICamera camera)
		{
			List<NamedPtzPreset> presets = FindAllByCamera(camera);
			if ((null != presets) && (presets.Count > 0))
			{
				List<string> presetNames = new List<string>(presets.Count);
				foreach (NamedPtzPreset preset in presets)
				{
					presetNames.Add(preset.Name);
				}
				// Sorted alphabetically, so list order does not matter; duplicate names are kept.
				presetNames.Sort();

				return presetNames.ToArray();
			}

			// A camera with no presets yields an empty array, not null.
			return new string[0];
		}

		public string GetPresetName(ICamera camera, int preset)
		{
			List<NamedPtzPreset> presets = FindAllByCamera(camera);
			if ((null != presets) && (presets.Count > 0))
			{
				foreach (NamedPtzPreset p in presets)
				{
					// If several entries share a number, the first in list order wins.
					if (p.Preset == preset)
						return p.Name;
				}
			}

			return null;
		}
		
		public int GetPresetNumber(ICamera camera, string name)
		{
			List<NamedPtzPreset> presets = FindAllByCamera(camera);
			if ((null != presets) && (presets.Count > 0))
			{
				foreach (NamedPtzPreset p in presets)
				{
					if (string.Compare(p.Name, name) == 0)
						return p.Preset;
				}
			}

			// 0 also comes back for an unknown name, so it cannot be told apart from a preset
			// numbered 0.
			return 0;
		}
		#endregion

		#region IExtensibleDataObject Members

		ExtensionDataObject IExtensibleDataObject.ExtensionData
		{
			get
			{
				return _extensionData;
			}
			set
			{
				_extensionData = value;
			}
		}

		#endregion

		ExtensionDataObject _extensionData;
	}
}
