using System;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Pauses the playback of a search while something is changed, and plays it again when
    /// disposed (a using block): only if it was playing, unless 'alwaysResume' is set (a caller that
    /// stops the search and starts it anew). A null source does nothing.
    /// </summary>
    public sealed class SearchResumer : IDisposable
    {
        private ISeekableSource _source;
        private readonly bool _resume;

        public SearchResumer(ISeekableSource source)
            : this(source, false, true)
        {
        }

        public SearchResumer(ISeekableSource source, bool alwaysResume, bool pause)
        {
            _source = source;
            if (source == null)
                return;
            bool playing = source.IsRunning;
            _resume = alwaysResume || playing;
            if (pause && playing)
                source.Pause();
        }

        public void Dispose()
        {
            ISeekableSource source = _source;
            _source = null;
            if (source != null && _resume)
                source.Play();
        }
    }
}
