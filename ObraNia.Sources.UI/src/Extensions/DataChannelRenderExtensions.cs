using System;
using System.Linq;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Shows one data channel's transactions in a list (a WPF list box the channel's provider adds
    /// them to). A named channel type belongs to the extension made for it; the general one takes
    /// the channels no such extension claims. The channel type names are those the data server
    /// gives its devices.
    /// </summary>
    public abstract class DataChannelRenderExtension : StreamRenderExtension
    {
        internal static readonly string[] ClaimedChannelTypes =
        {
            RecorderNotificationsRenderExtention.ChannelType,
            ActiveAlertNotificationsRenderExtention.ChannelType,
            RssItemRenderExtension.ChannelType,
            WasteManagementRenderExtension.ChannelType,
            iOmniscientRenderExtension.ChannelType,
            eIDCShowImageRenderExtension.ChannelType
        };

        private readonly string _channelType;

        /// <param name="channelType">The channel type shown; null: any channel no other extension claims.</param>
        protected DataChannelRenderExtension(string channelType)
        {
            _channelType = channelType;
        }

        protected override Type Destination
        {
            get { return typeof(System.Windows.Controls.ListBox); }
        }

        protected override bool Accepts(StreamCollection streams)
        {
            if (streams.Count != 1 || streams.DataChannels.Count != 1)
                return false;
            IDataChannelType type = streams.DataChannels[0].ChannelType;
            string name = type != null ? type.Name : null;
            return _channelType != null ? name == _channelType : !ClaimedChannelTypes.Contains(name);
        }
    }

    public class DataListBoxRenderExtension : DataChannelRenderExtension
    {
        public DataListBoxRenderExtension() : base(null) { }
    }

    public class RecorderNotificationsRenderExtention : DataChannelRenderExtension
    {
        internal const string ChannelType = "RecorderNotifications";

        public RecorderNotificationsRenderExtention() : base(ChannelType) { }
    }

    public class ActiveAlertNotificationsRenderExtention : DataChannelRenderExtension
    {
        internal const string ChannelType = "ActivEye";

        public ActiveAlertNotificationsRenderExtention() : base(ChannelType) { }
    }

    public class RssItemRenderExtension : DataChannelRenderExtension
    {
        internal const string ChannelType = "RSS";

        public RssItemRenderExtension() : base(ChannelType) { }
    }

    public class WasteManagementRenderExtension : DataChannelRenderExtension
    {
        internal const string ChannelType = "WasteManagement";

        public WasteManagementRenderExtension() : base(ChannelType) { }
    }

    public class iOmniscientRenderExtension : DataChannelRenderExtension
    {
        internal const string ChannelType = "iOmniscient";

        public iOmniscientRenderExtension() : base(ChannelType) { }
    }

    /// <summary>
    /// Shows the image the newest transaction of a data channel carries (DataImageView).
    /// </summary>
    public class DataShowImageRenderExtension : DataChannelRenderExtension
    {
        public DataShowImageRenderExtension() : this(null) { }

        protected DataShowImageRenderExtension(string channelType) : base(channelType) { }

        protected override Type Destination
        {
            get { return typeof(DataImageView); }
        }
    }

    public class eIDCShowImageRenderExtension : DataShowImageRenderExtension
    {
        internal const string ChannelType = "eIDC";

        public eIDCShowImageRenderExtension() : base(ChannelType) { }
    }

    /// <summary>
    /// Counts a slot's data channels' transactions, one row each in a DataCountControl.
    /// </summary>
    public class DataCountRenderExtension : StreamRenderExtension
    {
        protected override Type Destination
        {
            get { return typeof(DataCountControl); }
        }

        protected override bool Accepts(StreamCollection streams)
        {
            return streams.Count > 0 && streams.DataChannels.Count == streams.Count;
        }

        /// <summary>
        /// Counting adds the channels' results as rows: to the count the slot shows (the panel keeps
        /// its channels), else in a new count. A slot shown without asking lists a channel instead.
        /// </summary>
        public override RenderPossibility[] GetRenderPossibilities(RenderPanelItem existingItem, StreamCollection newStreams, string destinationType)
        {
            RenderPossibility[] possibilities = base.GetRenderPossibilities(existingItem, newStreams, destinationType);
            if (possibilities != null)
                possibilities[0].RenderAction = RenderAction.AddDataResult;
            return possibilities;
        }

        protected override RenderParameter CreateParameter(RenderPanelItem item, IStream stream)
        {
            RenderParameter parameter = base.CreateParameter(item, stream);
            parameter.AddParameter(RenderParameter.DATA_Count, VideoOverlayItems.Counter1);
            return parameter;
        }
    }
}
