/*
 * Keeps one track line per tracked object id and turns those lines into a packed byte buffer.
 * Update adds a point to a line only when the object has moved far enough, and drops the oldest
 * point once the line passes the cap. Synchronize removes lines that have not been updated
 * recently. SEDData reads the current lines and writes them out as one header record, then a line
 * record and its points for each line. All three lock the same dictionary, so updates, expiry and
 * serialization do not overlap inside the lock.
 */
using System;
using System.Collections.Generic;
using Integral.SampleExtraData;
using System.Drawing;

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    class DranetiaEnduraTrackLineCache
    {
        #region Constants ===============================================================================================
        /// <summary>
        /// The track line plot threshold for plotting points during a live search.
        /// </summary>
        /// <remarks>
        /// Note this threshold is defined in terms of zero-based Integral coordinates, 
        /// despite Dranetia using 0 to 10000 discrete units.
        /// </remarks>
        private const Int32 TRACK_LINE_THRESHOLD = 200;

        /// <summary>
        /// Maximum points kept per line. When an append pushes the count past 50, the oldest point
        /// is removed, so a line never stores more than 50 points.
        /// </summary>
        private const Int32 TRACK_POINT_MAX_COUNT = 50;

        /// <summary>
        /// Age in seconds, measured from LastUpdate, at which Synchronize drops a line. The test
        /// uses &gt;=, so a line idle for exactly 3 seconds is removed.
        /// </summary>
        private const Int32 TRACK_UPDATE_TIMEOUT = 3;
        #endregion ======================================================================================================

        #region Members =================================================================================================

        /// <summary>The structure containing track lines and time last updated.</summary>
        private Dictionary<Int32, _DranetiaTrackLine> _trackLines;

        #endregion ======================================================================================================

        #region Properties ==============================================================================================
        /// <summary>Gets the RAW sample data for track lines.</summary>
        public unsafe Byte[] SEDData
        {
            get
            {
                // An empty cache returns null without building a buffer. A cache whose lines all
                // have a single point also returns null, at the bNormalize check further down.
                if (_trackLines.Count == 0)
                {
                    return null;
                }

                lock (_trackLines)
                {
                    //First determine the size of the byte array required
                    bool bNormalize = false;
                    // The first pass sizes the buffer. For example, a single line with 3 stored
                    // points needs one header, one line record and 4 point records. The 4th point
                    // is the center point appended at the end.
                    Int32 iTotal = sizeof(ENDURA_TRACK_LINES);
                    foreach (KeyValuePair<Int32, _DranetiaTrackLine> pair in _trackLines)
                    {
                        // Lines holding only their seed point are skipped. The write pass must use
                        // the same Count > 1 test, or it would write past the end of retVal.
                        if (pair.Value.Points.Count > 1)
                        {
                            bNormalize = true;
                            iTotal += sizeof(ENDURA_TRACK_LINE);
                            iTotal += (sizeof(ENDURA_TRACK_POINT) * pair.Value.Points.Count);
                            iTotal += sizeof(ENDURA_TRACK_POINT); // Add 1 point to connect center point
                        }
                    }

                    if (!bNormalize)
                    {
                        return null;
                    }

                    // Create a new byte array.
                    Byte[] retVal = new Byte[iTotal];

                    // Fill the byte array with content from the track lines
                    fixed (byte* pBuf = retVal)
                    {
                        // iOffset is the running write position. Records are placed back to back,
                        // each advancing the offset by its own struct size.
                        Int32 iOffset = 0;
                        ENDURA_TRACK_LINES* pie = (ENDURA_TRACK_LINES*)pBuf;
                        iOffset += sizeof(ENDURA_TRACK_LINES);
                        // LineCount is counted up only for lines actually written. It therefore
                        // matches the number of line records that follow the header.
                        pie->LineCount = 0;

                        ENDURA_TRACK_LINE* pLines = null;
                        ENDURA_TRACK_POINT* pPoints = null;

                        foreach (KeyValuePair<Int32, _DranetiaTrackLine> pair in _trackLines)
                        {
                            if (pair.Value.Points.Count > 1)
                            {
                                pie->LineCount++;

                                pLines = (ENDURA_TRACK_LINE*)&pBuf[iOffset];
                                iOffset += sizeof(ENDURA_TRACK_LINE);

                                pLines->TrackId = (uint)pair.Key;
                                pLines->Color = (uint)pair.Value.Color.ToArgb();
                                // The count includes the extra center point written after the
                                // stored points. For example, 3 stored points give a PointCount of
                                // 4.
                                pLines->PointCount = (uint)pair.Value.Points.Count + 1;

                                foreach (Point ptTrack in pair.Value.Points)
                                {
                                    pPoints = (ENDURA_TRACK_POINT*)&pBuf[iOffset];
                                    iOffset += sizeof(ENDURA_TRACK_POINT);

                                    pPoints->X = (UInt16)ptTrack.X;
                                    pPoints->Y = (UInt16)ptTrack.Y;
                                }

                                // The closing point is the line's latest CenterPoint. It can
                                // differ from the last stored point when recent movement stayed
                                // under the threshold.
                                pPoints = (ENDURA_TRACK_POINT*)&pBuf[iOffset];
                                iOffset += sizeof(ENDURA_TRACK_POINT);

                                pPoints->X = (UInt16)pair.Value.CenterPoint.X;
                                pPoints->Y = (UInt16)pair.Value.CenterPoint.Y;
                            }
                        }
                    }
                    // Each call allocates a new array, so the caller gets a snapshot that later
                    // updates do not change.
                    return retVal;
                }

            }
        }
        #endregion ======================================================================================================

        #region Ctors ===================================================================================================
        /// <summary>Initializes a new instance of the DranetiaEnduraTrackLineCache class.</summary>
        public DranetiaEnduraTrackLineCache()
        {
            _trackLines = new Dictionary<Int32, _DranetiaTrackLine>();
        }
        #endregion ======================================================================================================

        #region Public Methods ==========================================================================================
        /// <summary>Updates track line cache based on the provided track primitive.</summary>
        /// <param name="track">The track primitive passed in from the recorder.</param>
        public void Update(DranetiaEnduraTrackPrimitive track)
        {
            lock (_trackLines)
            {
                // Add the track line if is doesn't exist
                if (!_trackLines.ContainsKey(track.ObjectId))
                {
                    // A new line is seeded with the current center point as its first point.
                    // Points is therefore never empty, which keeps the Points[Count - 1] lookups
                    // below valid.
                    _trackLines.Add(track.ObjectId, new _DranetiaTrackLine(track.Color, track.CenterPoint));
                }

                _DranetiaTrackLine tl = _trackLines[track.ObjectId];

                // Update common track data
                tl.Color = track.Color;
                tl.CenterPoint = track.CenterPoint;

                // Only update the position if the track line threshold has been met.
                #region Update Track Points =========================================================================
                Int32 xDif = Math.Abs(track.CenterPoint.X - tl.Points[tl.Points.Count - 1].X);
                // Distance is measured from the last stored point, not from the previous update.
                // For example, with a stored X of 1000, an update at X 1150 (difference 150) is
                // not stored. A later update at X 1250 (difference 250) exceeds 200 and is
                // appended.
                Int32 yDif = Math.Abs(track.CenterPoint.Y - tl.Points[tl.Points.Count - 1].Y);

                // Movement on either axis alone is enough. A change of 201 in Y with no change in
                // X still adds a point.
                if (xDif > TRACK_LINE_THRESHOLD || yDif > TRACK_LINE_THRESHOLD)
                {
                    // Enqueue new track position
                    tl.Points.Add(track.CenterPoint);
                    if (tl.Points.Count > TRACK_POINT_MAX_COUNT)
                    {
                        // Removing index 0 drops the oldest point, so Points behaves as a
                        // first-in, first-out window of the most recent positions.
                        tl.Points.RemoveAt(0);
                    }
                }
                #endregion ==========================================================================================

                // Update timestamp.
                tl.LastUpdate = DateTime.Now;
            }
        }

        /// <summary>
        /// Expires idle lines. LastUpdate is refreshed on every Update call, even when no point is
        /// stored, so a stationary object keeps its line alive.
        /// </summary>
        public void Synchronize()
        {
            lock (_trackLines)
            {
                // Remove all track lines that haven't been updated in over 3 seconds
                List<Int32> _markedForRemoval = null;
                // Expired keys are collected first and removed after the loop. Removing entries
                // from a Dictionary while enumerating it throws InvalidOperationException.
                foreach (KeyValuePair<Int32, _DranetiaTrackLine> pair in _trackLines)
                {
                    TimeSpan ts = DateTime.Now - pair.Value.LastUpdate;

                    // Has this track expired?
                    if (ts.TotalSeconds >= TRACK_UPDATE_TIMEOUT)
                    {
                        if (_markedForRemoval == null)
                        {
                            // The constructor argument only sets the list's starting capacity. The
                            // list still grows when more than three lines expire.
                            _markedForRemoval = new List<int>(TRACK_UPDATE_TIMEOUT);
                        }
                        _markedForRemoval.Add(pair.Key);
                    }
                }

                // Remove any invalid track lines.
                if (_markedForRemoval != null)
                {
                    foreach (Int32 id in _markedForRemoval)
                    {
                        _trackLines.Remove(id);
                    }
                }
            }
        }
        #endregion ==================================================================================================

        #region Local Helper Classes ====================================================================================
        /// <summary>Represents a Dranetia track line.</summary>
        internal class _DranetiaTrackLine
        {
            #region Members =============================================================================================
            /// <summary>The color to be rendering in.</summary>
            private Color _color;

            /// <summary>The non-compressed track points.</summary>
            private List<Point> _points;

            /// <summary>Representative center point to render.</summary>
            private Point _centerPt;

            /// <summary>When the track was last updated.</summary>
            private DateTime _lastUpdated;
            #endregion ==================================================================================================

            #region Properties ==========================================================================================
            public Color Color
            {
                get { return _color; }
                set { _color = value; }
            }

            public Point CenterPoint
            {
                get { return _centerPt; }
                set { _centerPt = value; }
            }

            public DateTime LastUpdate
            {
                get { return _lastUpdated; }
                set { _lastUpdated = value; }
            }

            public List<Point> Points
            {
                get { return _points; }
            }
            #endregion ==================================================================================================

            #region Ctors ===============================================================================================
            /// <summary>
            /// The line starts with one point, equal to its center. LastUpdate keeps its default
            /// value until Update sets it, which happens in the same call that creates the line.
            /// </summary>
            public _DranetiaTrackLine(Color color, Point centerPt)
            {
                _color = color;
                _points = new List<Point>();
                _points.Add(centerPt);
                _centerPt = centerPt;
            }
            #endregion ==================================================================================================
        }
        #endregion ======================================================================================================
    }
}
