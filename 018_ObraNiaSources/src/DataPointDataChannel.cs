using System;
using Integral.Common.Utility;
using GardaRia.ServiceReferences.TD;

namespace ObraNia.Sources
{
    /// <summary>
    /// A Data Channel for the DataPoint Data Source.
    /// </summary>
    [Serializable()]
    sealed class DataPointDataChannel : DataChannel
    {
        private Guid _id;
        private string _manager;

        /// <summary>
        /// A channel for a device of the TD host. Its number is the hash code of the device id,
        /// which is how transactions find their channel (DataTransaction, FindByNumber); the
        /// channel type is looked up among the host's device types.
        /// </summary>
        internal DataPointDataChannel(DataPointSource source, Device device)
            : base(source, device.Name, device.Id.GetHashCode(), source.Connection.DataChannelTypes.FindByID(device.DeviceTypeId))
        {
            _id = device.Id;
            _manager = device.DriverManagerName;
        }

        /// <summary>
        /// Identifies the data channel.
        /// </summary>
        public Guid Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Identifies the driver manager the data channel is configured on.
        /// </summary>
        public string Manager
        {
            get { return _manager; }
        }

        #region IRenderable Members

        /// <summary>
        /// Initialize and return a rendering provider.
        /// </summary>
        /// <param name="parameter">Optional parameter to provide extra information to initialize the provider.</param>
        /// <returns>The rendering provider created.</returns>
        internal override object CreateProvider(RenderParameter parameter)
        {
            // Only the presence of the DATA_COUNT key matters; its value is discarded. A count
            // provider is built when it is present, a channel provider otherwise.
            object dummy;
            if (null != parameter && parameter.TryGetValue<object>("DATA_COUNT", out dummy))
            {
                return new DataPointDataCountProvider(this, parameter);
            }
            return new DataPointDataChannelProvider(this, parameter);
        }
        #endregion
    }
}
