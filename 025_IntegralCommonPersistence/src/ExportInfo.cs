using System.Runtime.Serialization;
using ObraNia.Sources;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// How video is exported by default: where files go, in which format, and the e-mail settings for sending them.
    /// </summary>
    [DataContract(Name = "ExportInfo", Namespace = "http://schemas.vendor.example/2007/07/Persistence", IsReference = false)]
    public sealed class ExportInfo : IExtensibleDataObject
    {
        /// <summary>
        /// Every member is optional. An element missing from the file leaves its property at the
        /// type default: null, false, 0, or the enum's zero value.
        /// </summary>
        [DataMember(Name = "ExportPath", Order = 0, IsRequired = false)]
        public string ExportPath { get; set; }

        [DataMember(Name = "AlarmExportPath", Order = 1, IsRequired = false)]
        public string AlarmExportPath { get; set; }

        [DataMember(Name = "ExportType", Order = 2, IsRequired = false)]
        public ExportVideoFormat ExportType { get; set; }

        [DataMember(Name = "ExportToCD", Order = 3, IsRequired = false)]
        public bool ExportToCD { get; set; }

        [DataMember(Name = "ExportViaEmail", Order = 4, IsRequired = false)]
        public bool ExportViaEmail { get; set; }

        [DataMember(Name = "ExportExe", Order = 5, IsRequired = false)]
        public bool ExportExe { get; set; }

        [DataMember(Name = "UsingAdvancedEmail", Order = 6, IsRequired = false)]
        public bool UsingAdvancedEmail { get; set; }

        [DataMember(Name = "EmailTo", Order = 7, IsRequired = false)]
        public string EmailTo { get; set; }

        [DataMember(Name = "EmailFrom", Order = 8, IsRequired = false)]
        public string EmailFrom { get; set; }

        [DataMember(Name = "EmailSubject", Order = 9, IsRequired = false)]
        public string EmailSubject { get; set; }

        [DataMember(Name = "EmailBody", Order = 10, IsRequired = false)]
        public string EmailBody { get; set; }

        [DataMember(Name = "SmtpServer", Order = 11, IsRequired = false)]
        public string SmtpServer { get; set; }

        /// <summary>
        /// Reads as 0 when the file has no SmtpPort element. Nothing in this class supplies a
        /// standard port.
        /// </summary>
        [DataMember(Name = "SmtpPort", Order = 12, IsRequired = false)]
        public int SmtpPort { get; set; }

        [DataMember(Name = "SmtpUser", Order = 13, IsRequired = false)]
        public string SmtpUser { get; set; }

        [DataMember(Name = "SmtpPassword", Order = 14, IsRequired = false)]
        public string SmtpPassword { get; set; }

        /// <summary>
        /// Keeps unknown elements across a read and a save, so data from a newer writer is not
        /// dropped.
        /// </summary>
        ExtensionDataObject IExtensibleDataObject.ExtensionData { get; set; }
    }
}
