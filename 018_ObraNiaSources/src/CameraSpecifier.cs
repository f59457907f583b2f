using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// A class representing a camera for serialization purposes that can
    /// uniquely identify the camera in a Video security system.
    /// </summary>
    /// <remarks>
    /// The camera number is part of the specifier, since cameras must be uniquely
    /// identified and no ID is reserved for this purpose.  For example, a client
    /// could have a set of view panes (each holding one camera) that are serialized/
    /// deserialized with the help of this class.
    /// </remarks>
    [Serializable]
    public class CameraSpecifier
    {
        /// <summary>
        /// Field name for named XML serialization.
        /// </summary>
        public const string FieldName = "CameraSpecifier";

        /// <summary>
        /// XML format string.
        /// </summary>
        public const string XmlFormatString =
            "<c s=\"{0}\" r=\"{1}\" p=\"{2}\" n=\"{3}\" />";

        string _system;
        string _recorder;
        int _port;
        int _cameraNumber;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="system">Video security system name.</param>
        /// <param name="recorder">Recorder name.</param>
        /// <param name="port">Recorder port (if applicable; 0 otherwise).</param>
        /// <param name="cameraNumber">Camera number.</param>
        public CameraSpecifier(string system, string recorder, int port, int cameraNumber)
        {
            _system = system;
            _recorder = recorder;
            _port = port;
            _cameraNumber = cameraNumber;
        }

        /// <summary>
        /// Constructor which constructs specifier from its XML representation
        /// in the form specified by XmlFormatString.
        /// </summary>
        /// <param name="xml">The camera specifier XML.</param>
        public CameraSpecifier(string xml)
        {
            // Splitting on both '=' and '"' turns the format into exactly 13 tokens: the values
            // sit at 2, 5, 8 and 11, each between a '"' pair. Any other count leaves all fields at
            // null or 0, so ToCamera then finds nothing.
            string[] parsed = xml.Split(new char[] { '=', '"' });
            // expecting this specific number of tokens
            if (parsed.Length == 13)
            {
                _system = parsed[2];
                _recorder = parsed[5];
                // A port or number that fails to parse stays 0, with no exception.
                Int32.TryParse(parsed[8], out _port);
                Int32.TryParse(parsed[11], out _cameraNumber);
            }
        }

        /// <summary>
        /// Constructor accepting a camera object.
        /// </summary>
        /// <param name="cam">Camera object.</param>
        public CameraSpecifier(ICamera cam)
        {
            // A null camera, or one whose source is not a recorder in a system, leaves every field
            // null or 0. ToString then writes the null names as empty.
            if (cam != null)
            {
                IRecorder recorder = cam.Source as IRecorder;

                if (recorder != null && recorder.DVRSystem != null)
                {
                    _system = recorder.DVRSystem.Name;
                    _recorder = recorder.Name;
                    _cameraNumber = cam.Number;
                    _port = recorder.Port;
                }
            }
        }

        /// <summary>
        /// Gets the system name.
        /// </summary>
        public string System
        {
            get { return _system; }
        }

        /// <summary>
        /// Gets the recorder name.
        /// </summary>
        public string Recorder
        {
            get { return _recorder; }
        }

        /// <summary>
        /// Gets the recorder port (if applicable; 0 otherwise).
        /// </summary>
        public int Port
        {
            get { return _port; }
        }

        /// <summary>
        /// Gets the camera number.
        /// </summary>
        public int CameraNumber
        {
            get { return _cameraNumber; }
        }

        /// <summary>
        /// Obtains a camera object from the system it is defining, if possible.
        /// </summary>
        /// <returns>Camera final object; null if camera was undefined.</returns>
        public ICamera ToCamera()
        {
            // The system lookup reuses the recorder port, since the specifier stores no separate
            // system port.
            ObraNia.Sources.IDVRSystem actualSystem = SystemFactory.FindSystem<ObraNia.Sources.IDVRSystem>(
                _system, _port);

            if (actualSystem != null)
            {
                ObraNia.Sources.IRecorder actualRecorder =
                    SourceFactory.Instance.FindSource<ObraNia.Sources.IRecorder>(
                    _recorder, _port);

                if (actualRecorder != null)
                {
                    // check this recorder is indeed in this system
                    if (!ReferenceEquals(actualRecorder.DVRSystem, actualSystem))
                    {
                        // Once cleared here, the name and address lookups in the else branch are
                        // not tried.
                        actualRecorder = null;
                    }
                }
                else
                {
                    // try to find recorder by IP address first
                    actualRecorder = actualSystem.Recorders.FindByIPAddress(_recorder);

                    if (actualRecorder == null)
                    {
                        // find recorder by name giving specified port
                        actualRecorder = actualSystem.Recorders.FindByName(
                            _recorder);
                    }
                }

                if (actualRecorder != null)
                {
                    return actualRecorder.Cameras.FindByNumber(_cameraNumber);
                }
            }

            // specified system, recorder, or camera not found
            return null;
        }

        /// <summary>
        /// Gets a string representation of the camera specifier XML.
        /// </summary>
        /// <returns>Camera specifier XML string.</returns>
        public override string ToString()
        {
            // Quotes become '_' so they cannot close an attribute and change the 13-token split
            // the XML constructor relies on. For example, a system named a"b is written as a_b and
            // reads back as a_b.
            return string.Format(CameraSpecifier.XmlFormatString, (_system ?? string.Empty).Replace(
                '"', '_'), (_recorder ?? string.Empty).Replace('"', '_'), _port, _cameraNumber);
        }

        /// <summary>
        /// Determines where this object is equal to another  object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns><strong>true</strong> if objects are equal;
        /// <strong>false</strong> otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            // Equality compares the formatted XML, so two specifiers whose names differ only by a
            // quote versus '_' count as equal. GetHashCode must keep using the same string.
            return String.Equals(ToString(), obj.ToString());
        }

        /// <summary>
        /// Gets hash code of this object.
        /// </summary>
        /// <returns>Hash code of this object.</returns>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Obtains a camera object from the system specified by an XML
        /// representation representing the camera instance.
        /// </summary>
        /// <param name="xml">XML representing the camera.</param>
        /// <returns>The camera instance.</returns>
        public static ObraNia.Sources.ICamera ToCamera(string xml)
        {
            CameraSpecifier cameraSpecifier = new CameraSpecifier(xml);
            return cameraSpecifier.ToCamera();
        }

        /// <summary>
        /// Obtains an XML representation of a camera instance.
        /// </summary>
        /// <param name="camera">Camera instance to encode.</param>
        /// <returns>XML representing the camera instance.</returns>
        public static string ToXml(ObraNia.Sources.ICamera camera)
        {
            CameraSpecifier cameraSpecifier = new CameraSpecifier(camera);
            return cameraSpecifier.ToString();
        }
    }
}
