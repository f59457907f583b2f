using FileBurner.Interop;

namespace FileBurner
{
    /// <summary>
    /// What a burn or a format works with. DiscRecorder must be set; the rest have defaults (no
    /// eject, no volume label, no verification, quick erase, media left open).
    /// </summary>
    public class Options
    {
        public MsftDiscRecorder2 DiscRecorder { get; set; }

        /// <summary>
        /// Eject the disc when the burn or format ends.
        /// </summary>
        public bool EjectDisk { get; set; }

        public string VolumeLabel { get; set; }

        public IMAPI_BURN_VERIFICATION_LEVEL VerificationLevel { get; set; }

        /// <summary>
        /// Format with a full erase rather than a quick one.
        /// </summary>
        public bool FullErase { get; set; }

        /// <summary>
        /// Close the media after the burn, so no later session can be added.
        /// </summary>
        public bool CloseMedia { get; set; }
    }
}
