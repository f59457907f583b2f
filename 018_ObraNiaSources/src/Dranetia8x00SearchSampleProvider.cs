using System;
using ObraNia.Sources.Features.DirectShow;
using Integral.SampleExtraData;
using DXSharp;
using DXSharp.DX8100;
using System.Drawing;

namespace ObraNia.Sources
{
    /// <summary>
    /// Implements media sample provider for two different search types, 'DXSharp.DX8100.DX8100SingleSearch' and 'DXSharp.DX8100.DX8100MultiSearch'
    /// </summary>
    public class Dranetia8x00SearchSampleProvider : DXSearchSampleProviderBase, IExportOnlyProvider
    {
        /// <summary>
        /// The base class chooses the initial search playback, which is taken to be a single
        /// search.
        /// </summary>
        public Dranetia8x00SearchSampleProvider(IRecorder recorder, ISource source, DXSharp.DX8100.DX8100System system, DXSharp.IChannel channel)
            : base(recorder, source, system, channel)
        {
            //set current search playback as Single Search
            this.SingleSearch = this.SearchPlayback as DX8100SingleSearch;

            //adjust timezone for dst
            DateTime now = DateTime.Now;
            // The offset is adjusted once, at construction; a daylight saving change while the
            // provider lives is not picked up.
            if (now.IsDaylightSavingTime())
            {
                // Adds the daylight delta for the current year, for example 1 hour, to the base
                // offset.
                this.TimezoneOffset += TimeZone.CurrentTimeZone.GetDaylightChanges(DateTime.Now.Year).Delta;
            }
        }

        #region DXSampleProviderBase methods

        /// <summary>
        /// This method defines media format of the incoming image as well as related image attributes
        /// </summary>
        /// <returns>DShowMediaFormat with media format related data set</returns>
        internal override DShowMediaFormat GetMediaFormat(FrameData data)
        {
            #region Set Frame Data

            // Resolution falls back from frame data, to the channel, to the IP camera settings,
            // and finally to 720x480.
            Size size = Size.Empty;
            
            if (data != null)
            {
                size = data.Resolution;
            }
            else
            {
                if (base.Channel.Resolution != Size.Empty)
                {
                    size = base.Channel.Resolution;
                }
                else
                {
                    // Assumes the channel is a DX8100Channel; any other channel type would raise a
                    // NullReferenceException here.
                    if ((base.Channel as DX8100Channel).CameraInfo.IPCameraSettings.Resolution != Size.Empty)
                    {
                        size = (base.Channel as DX8100Channel).CameraInfo.IPCameraSettings.Resolution;
                    }
                    else
                    {
                        size = new Size(720, 480);
                    }
                }
            }

            #endregion Set Frame Data

            #region Build DShowMediaFormat

            DShowMediaFormat mf = new DShowMediaFormat();

            mf.Planes = 1;
            mf.Compression = DShowMediaFormat.MakeFourCC((byte)'Y', (byte)'U', (byte)'Y', (byte)'2');// MEDIASUBTYPE_YUY2; // Subtype of Sample
            mf.SubType = DShowMediaFormat.MEDIASUBTYPE_DX8100;// Subtype of Sample
            mf.Width = size.Width;                                  // Width
            mf.Height = size.Height;                                 // Height
            mf.BitCount = 24;                                 // Color depth (24 bits)
            // YUY2 packs 2 bytes per pixel, so a 720x480 frame needs 720 * 480 * 2 = 691200 bytes.
            mf.SizeImage = mf.Width * mf.Height * 2;  // Buffer size
            mf.MajorType = DShowMediaFormat.MEDIATYPE_Video;    // Type of stream
            mf.FixedSizeSamples = false;
            mf.TemporalCompression = true;
            mf.FormatType = DShowMediaFormat.FORMAT_VideoInfo;

            #endregion Build DShowMediaFormat

            return mf;
        }

        /// <summary>
        /// This method returns ImageInfo structure that contains properties specific to DX8100 cameras
        /// </summary>
        /// <param name="frame">Frame the image info is created for</param>
        /// <returns></returns>
        internal override DSIMAGEINFO CreateDSImageInfo(FrameData frame)
        {
            // The size and id are overwritten so consumers read this info as the DX8100 layout.
            DSIMAGEINFO imageInfo = base.CreateDSImageInfo(frame);
            imageInfo.dwSize = (uint)DSImageInfoSize;
            imageInfo.dwId = DSIMAGEINFO_ID.DX8100;

            DX8100FrameData dx8100FrameData = frame as DX8100FrameData;
            if (dx8100FrameData != null)
            {

                // image marked as Continious
                if ((dx8100FrameData.RecordMode & RecordMode.Normal) == RecordMode.Normal)
                {
                    imageInfo.dwImageFlags = ImageFlags.IMAGEFLAG_CONTINUOUS;
                }

                // image marked as Motion
                if ((dx8100FrameData.RecordMode & RecordMode.Motion) == RecordMode.Motion)
                {
                    imageInfo.dwImageFlags = ImageFlags.IMAGEFLAG_MOTION;
                }

                // image marked as Alarm
                if ((dx8100FrameData.RecordMode & RecordMode.Alarm) == RecordMode.Alarm)
                {
                    imageInfo.dwImageFlags = ImageFlags.IMAGEFLAG_ALARM;

                }

                // image marked as Manual
                if ((dx8100FrameData.RecordMode & RecordMode.Manual) == RecordMode.Manual)
                {
                    imageInfo.dwImageFlags = ImageFlags.IMAGEFLAG_MANUAL;
                }

            }

            return imageInfo;
        }

        #endregion public nethods

        #region Properties

        /// <summary>
        /// This is the local variable hols DX8100 system Single Search object. The variable is set in the constructor.
        /// </summary>
        protected DX8100SingleSearch SingleSearch { get; set; }

        /// <summary>
        /// THis is the local variable that hols DX8100 system Multi Search object. The variable is lazy loaded when the camera switched to export only mode for the first time.
        /// </summary>
        protected DX8100MultiSearch MultiSearch { get; set; }
        #endregion Properties

        #region I/O Search management methods

        /// <summary>
        /// This method indicates whether the camera is in Export Only mode
        /// </summary>
        public bool IsExportOnly
        {
            get
            {
                // Export only mode is inferred from the type of the active playback, not stored
                // separately.
                return (this.SearchPlayback as DX8100MultiSearch) != null;
            }
            set
            {
                // Setting the current value does nothing, which avoids a needless stream restart.
                if (value == this.IsExportOnly)
                {
                    return;
                }

                // The stream is stopped and its source detached before the playback object is
                // swapped, and re-added only after the new playback has started.
                lock (StreamControlLock)
                {
                    this.StopStream();
                    this.RemoveSearchSource();

                    if (!value)
                    {
                        this.SearchPlayback = this.SingleSearch;

                        this.StartStream();
                    }
                    else
                    {
                        // A type-wide lock keeps providers for the same system from each creating
                        // their own multi search at the same moment.
                        lock (typeof(Dranetia8x00SearchSampleProvider))
                        {
                            // An existing multi search on the system is reused before a new one is
                            // created.
                            foreach (SearchPlayback search in this.System.Searches)
                            {
                                if (search is DX8100MultiSearch)
                                {
                                    this.MultiSearch = search as DX8100MultiSearch;
                                    break;
                                }
                            }

                            if(this.MultiSearch == null)
                            {
                                this.MultiSearch = this.System.CreateMultiSearch() as DX8100MultiSearch;
                            }

                            this.SearchPlayback = this.MultiSearch;

                            this.StartStream();
                        }
                    }
                    this.AddSearchSource();
                }
            }
        }

        /// <summary>
        /// Each playback is made current in turn so that StopStream stops both the multi and the
        /// single search.
        /// </summary>
        public override void Dispose()
        {
            if (this.MultiSearch != null)
            {
                this.SearchPlayback = this.MultiSearch;
                this.StopStream();
            }

            if (this.SingleSearch != null)
            {
                this.SearchPlayback = this.SingleSearch;
                this.StopStream();
            }
        }

        #endregion IExportOnlyProvider Members

    }
}
