using System;
using System.Runtime.Serialization;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// A custom column of the system list: its key and its caption.
    /// </summary>
    [DataContract(Name = "SavedCustomFields", Namespace = "http://schemas.vendor.example/2007/07/Persistence", IsReference = false)]
    public sealed class SavedCustomFields
    {
        public SavedCustomFields(Guid guidTag, string strValue)
        {
            GuidTag = guidTag;
            StrValue = strValue;
        }

        [DataMember(Name = "GuidTag", Order = 0, IsRequired = false)]
        public Guid GuidTag { get; set; }

        [DataMember(Name = "StrValue", Order = 1, IsRequired = false)]
        public string StrValue { get; set; }
    }
}
