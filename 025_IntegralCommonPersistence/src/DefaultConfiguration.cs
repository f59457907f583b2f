using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// The set of tabs saved at exit.
    /// </summary>
    [DataContract(Name = "DefaultConfiguration", Namespace = "http://schemas.vendor.example/2007/07/Persistence", IsReference = false)]
    public sealed class DefaultConfiguration : IExtensibleDataObject
    {
        public DefaultConfiguration()
        {
            SetDefaults();
        }

        /// <summary>
        /// DataContractSerializer runs no constructor; members missing from the file keep these.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            SetDefaults();
        }

        private void SetDefaults()
        {
            TabItems = new List<CPTabItem>();
        }

        [DataMember(Name = "TabItems", Order = 0, IsRequired = false)]
        public List<CPTabItem> TabItems { get; set; }

        ExtensionDataObject IExtensibleDataObject.ExtensionData { get; set; }
    }
}
