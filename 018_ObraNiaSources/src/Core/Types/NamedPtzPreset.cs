namespace ObraNia.Sources
{
    using System.Runtime.Serialization;
    using ObraNia.Sources.Persistence;

    /// <summary>
    /// A name given to a PTZ preset of a camera.
    /// </summary>
    [DataContract(Name = "NamedPtzPreset", Namespace = "http://schemas.vendor.example/2007/07/Persistence")]
    public class NamedPtzPreset : IExtensibleDataObject
    {
        /// <summary>
        /// All three members are required. Loading a file that lacks any one of them fails with a
        /// SerializationException.
        /// </summary>
        [DataMember(Name = "Name", IsRequired = true, Order = 0)]
        private string _name;
        [DataMember(Name = "Stream", IsRequired = true, Order = 1)]
        private StreamReference _cameraReference;
        [DataMember(Name = "Preset", IsRequired = true, Order = 2)]
        private int _preset;
        private ExtensionDataObject _extensionData;

        public NamedPtzPreset(string name, ICamera camera, int preset)
        {
            _name = name;
            // Only the reference is saved. The camera is looked up again on each read of Camera.
            _cameraReference = new StreamReference(camera);
            _preset = preset;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int Preset
        {
            get { return _preset; }
            set { _preset = value; }
        }

        /// <summary>
        /// Gets the camera, resolved from its saved reference.
        /// </summary>
        public ICamera Camera
        {
            // Null when there is no reference or when it resolves to something that is not an
            // ICamera.
            get { return _cameraReference != null ? _cameraReference.GetRealObject() as ICamera : null; }
        }

        internal StreamReference CameraReference
        {
            get { return _cameraReference; }
        }

        ExtensionDataObject IExtensibleDataObject.ExtensionData
        {
            get { return _extensionData; }
            set { _extensionData = value; }
        }
    }
}
