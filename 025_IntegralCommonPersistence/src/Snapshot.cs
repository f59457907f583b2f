/*
 * Holds snapshot settings: a save path, a default name, an export type string and a KeepOpen flag,
 * each exposed as a get/set over a DataMember field in contract order 0 to 3.
 */
using System.Runtime.Serialization;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// Stores snapshot settings for ControlPoint
    /// </summary>
    [DataContract(Name = "Snapshot", Namespace = "http://schemas.vendor.example/2007/07/Persistence", IsReference = false)]
    public sealed class Snapshot
    {
        #region PublicProperties
        #region SavePath
        /// <summary>
        /// Gets or sets the SavePath
        /// </summary>
        public string SavePath
        {
            get { return _savePath; }
            set { _savePath = value; }
        }

        /// <summary>
        /// An empty string is not the default for a string, so a new instance writes an empty
        /// SavePath element; only null is skipped. A file lacking the element loads with SavePath
        /// null, not empty, because the reader does not run this initializer. DefaultName and
        /// ExportType behave the same way.
        /// </summary>
        [DataMember(Name = "SavePath", Order = 0, IsRequired = false, EmitDefaultValue = false)]
        private string _savePath = string.Empty;
        #endregion
        #region DefaultName
        /// <summary>
        /// Gets or sets the DefaultName
        /// </summary>
        public string DefaultName
        {
            get { return _defaultName; }
            set { _defaultName = value; }
        }

        [DataMember(Name = "DefaultName", Order = 1, IsRequired = false, EmitDefaultValue = false)]
        private string _defaultName = string.Empty;
        #endregion
        #region ExportType
        /// <summary>
        /// Gets or sets the ExportType
        /// </summary>
        public string ExportType
        {
            get { return _exportType; }
            set { _exportType = value; }
        }

        [DataMember(Name = "ExportType", Order = 2, IsRequired = false, EmitDefaultValue = false)]
        private string _exportType = string.Empty;
        #endregion
        #region KeepOpen
        /// <summary>
        /// Gets or sets the KeepOpen
        /// </summary>
        public bool KeepOpen
        {
            get { return _keepOpen; }
            set { _keepOpen = value; }
        }

        /// <summary>
        /// KeepOpen false is omitted on write and comes back as false when the element is absent.
        /// </summary>
        [DataMember(Name = "KeepOpen", Order = 3, IsRequired = false, EmitDefaultValue = false)]
        private bool _keepOpen;
        #endregion
        #endregion PublicProperties
    }
}
