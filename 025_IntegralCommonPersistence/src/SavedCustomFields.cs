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
        public SavedCustomFields(string guidTag, string strValue)
        {
            GuidTag = guidTag;
            StrValue = strValue;
        }

        /// <summary>
        /// The field's Guid as text (Guid.ToString()): the key of the systems' AddedFieldValues.
        /// </summary>
        [DataMember(Name = "GuidTag", Order = 0, IsRequired = false)]
        public string GuidTag { get; set; }

        [DataMember(Name = "StrValue", Order = 1, IsRequired = false)]
        public string StrValue { get; set; }
    }
}
