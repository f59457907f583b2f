/*
 * Describes a recorder channel: its number, name, media presence, resolution, frame rate, and
 * disabled, covert and PTZ states.
 */
using System.Drawing;

namespace DXSharp
{
    public interface IChannel
    {
        int ChannelNumber { get; }

        string Name { get; }
        
        bool HasVideo { get; }
        
        bool HasAudio { get; }

        Size Resolution { get; }

        int Framerate { get; }

        bool IsDisabled { get; }

        bool IsCovert { get; }

        bool IsPtz { get; }
    }
}
