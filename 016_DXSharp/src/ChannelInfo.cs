using System;

namespace DXSharp
{
    /// <summary>
    /// Identifies one stream of a recorder: a 1-based channel number and whether it is the video
    /// or the audio stream. Two instances with the same number and kind are equal, so a new
    /// instance finds the handlers registered under another (it is used as a dictionary key).
    /// </summary>
    public sealed class ChannelInfo : IEquatable<ChannelInfo>
    {
        public ChannelInfo(int channelNumber, bool isVideo)
        {
            ChannelNumber = channelNumber;
            IsVideo = isVideo;
        }

        public int ChannelNumber { get; private set; }
        public bool IsVideo { get; private set; }

        public bool Equals(ChannelInfo other)
        {
            if (ReferenceEquals(other, null)) return false;
            return ChannelNumber == other.ChannelNumber && IsVideo == other.IsVideo;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ChannelInfo);
        }

        public override int GetHashCode()
        {
            return (ChannelNumber << 1) | (IsVideo ? 1 : 0);
        }

        public static bool operator ==(ChannelInfo left, ChannelInfo right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(ChannelInfo left, ChannelInfo right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", IsVideo ? "Video" : "Audio", ChannelNumber);
        }
    }
}
