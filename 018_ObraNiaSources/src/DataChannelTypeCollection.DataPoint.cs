using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObraNia.Sources
{
    // Finding a transaction-data device type by its id, apart from DataChannelTypeCollection.cs because it needs DataPointChannelType.
    public partial class DataChannelTypeCollection
    {
        /// <summary>
        /// Forwards request to underlying list instance.
        /// </summary>
        public IDataChannelType FindByID(int id)
        {
            // Declared outside the lambda and reused for each item; only entries of type
            // DataPointChannelType can match an ID.
            DataPointChannelType dataPointChannelType = null;

            return this.Find(type =>
            {
                dataPointChannelType = type as DataPointChannelType;

                return (dataPointChannelType != null) && (dataPointChannelType.ID == id);
            });
        }
    }
}
