namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Still pictures of a camera over a time range, for a strip of the given size: as many 4:3
    /// thumbnails as fit across the strip, taken at evenly spaced times from a search of the
    /// camera. <see cref="Updated"/> tells of each picture, <see cref="Completed"/> of the end.
    /// </summary>
    public class ThumbnailSearch : IDisposable
    {
        /// <summary>
        /// One picture and the time it was asked for (UTC).
        /// </summary>
        public sealed class Thumbnail
        {
            internal Thumbnail(DateTime time, Image image)
            {
                Time = time;
                Image = image;
            }

            public DateTime Time { get; private set; }
            public Image Image { get; private set; }
        }

        private readonly ICamera _camera;
        private readonly DateTime _start;
        private readonly DateTime _end;
        private readonly List<Thumbnail> _thumbnails = new List<Thumbnail>();
        private Search _search;
        private volatile bool _disposed;

        public ThumbnailSearch(ICamera camera, DateTime startUtc, DateTime endUtc, Size stripSize)
        {
            if (camera == null)
                throw new ArgumentNullException("camera");
            if (endUtc < startUtc)
                throw new ArgumentOutOfRangeException("endUtc");

            _camera = camera;
            _start = startUtc;
            _end = endUtc;

            int height = Math.Max(1, stripSize.Height);
            ImageSize = new Size(Math.Max(1, height * 4 / 3), height);
            Count = Math.Max(1, stripSize.Width / ImageSize.Width);
        }

        /// <summary>
        /// Gets the size of each picture.
        /// </summary>
        public Size ImageSize { get; private set; }

        /// <summary>
        /// Gets how many pictures are taken.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Gets the time of picture <paramref name="index"/>: the middle of its share of the range.
        /// </summary>
        public DateTime GetTime(int index)
        {
            long span = (_end - _start).Ticks;
            return _start.AddTicks((long)(span * ((index + 0.5) / Count)));
        }

        /// <summary>
        /// Gets the pictures taken so far, in time order.
        /// </summary>
        public Thumbnail[] GetImages()
        {
            lock (_thumbnails)
                return _thumbnails.OrderBy(t => t.Time).ToArray();
        }

        /// <summary>
        /// Searches the camera's recordings and takes the pictures (on the calling thread).
        /// </summary>
        public void Search()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().Name);

            try
            {
                _search = new Search();
                _search.InputStreams.Add(_camera);
                _search.TimeStart = _start;
                _search.TimeEnd = _end;
                _search.PerformSearch();

                Stream recorded = _search.OutputStreams.Cameras.FirstOrDefault() as Stream;
                for (int i = 0; i < Count && !_disposed; i++)
                {
                    DateTime time = GetTime(i);
                    Image image = recorded != null ? SnapshotProvider.GetSnapshot(recorded, ImageSize, time) : null;
                    lock (_thumbnails)
                        _thumbnails.Add(new Thumbnail(time, image));
                    Raise(Updated);
                }
            }
            finally
            {
                if (!_disposed)
                    Raise(Completed);
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public event EventHandler Updated;
        public event EventHandler Completed;

        public void Dispose()
        {
            _disposed = true;
            Search search = _search;
            _search = null;
            if (search != null)
                search.Dispose();
        }
    }
}
