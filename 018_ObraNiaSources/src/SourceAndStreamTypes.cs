/*
 * Declares render event delegates, source and stream kinds, and a plain holder for a data stream's
 * guid string, system type and name.
 */
using System;
using System.Collections.Generic;
using KVP = System.Collections.Generic.KeyValuePair<string, object>;

namespace ObraNia.Sources
{
    public delegate void RenderProgressEventHandler(object sender, RenderProgressEventArgs e);
    public delegate void RenderCompleteEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Marked Flags, so kinds combine: Live | Search is 9. StreamType also uses power-of-two values
    /// but lacks Flags.
    /// </summary>
    [Flags]
    public enum SourceType
    {
        Unknown = 0,
        Live = 1,
        Local = 2,
        File = 4,
        Search = 8,
        Data = 16
    }

    public enum StreamType
    {
        Unknown = 0,
        Audio = 1,
        Data = 2,
        Video = 4,
        Local = 8
    }

    public class DataStreamInfo
    {
        public string StreamGuid;
        public SystemType DVRType;
        public string Name;
    }
    
}
