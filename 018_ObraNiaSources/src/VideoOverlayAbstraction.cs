/*
 * Wraps an engine's overlay control and image-adjustment interfaces for a single video stream and
 * exposes them through managed types. The constructor checks and stores both interfaces and the
 * stream ID, then hands the engine localized texts for six info screens, sending the no-video-yet
 * lines to this stream's InfoScreen text overlay as well. Most members forward to one of the two
 * interfaces with the current StreamID, converting between Point, Color, Bitmap, bool and Mask on
 * the managed side and ints or arrays on the engine side. The bulk settings methods build or apply
 * whole setting sets by combining the same engine calls.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using DSGraphSupport;
using ObraNia.Sources.Properties;

namespace ObraNia.Sources
{
	/// <summary>
	/// Implementation of IVideoOverlay
	/// </summary>
	internal class VideoOverlayAbstraction : IVideoOverlay
	{
        /// <summary>
        /// Referenca to this object need to call DLL methods
        /// </summary>
        private DSGraphSupport.IIntegralImageAdjustments mIntegralImageAdjustments;

        /// <summary>
        /// Referenca to this object need to call DLL methods
        /// </summary>
        private DSGraphSupport.IIntegralOverlayControl2 mIntegralOverlayControl2;

        /// <summary>
        /// Streamd ID
        /// </summary>
        private int mStreamID;

        /// <summary>
        /// Windows function for releasing gdi objects allows memory leak prevention.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);


        /// <summary>
		/// constructor
		/// </summary>
		/// <param name="overlayControl">Overlay object for the DLL</param>
		/// <param name="imageAdjustments">Adjustment object for the DLL</param>
		/// <param name="streamID">Stream ID</param>
		internal VideoOverlayAbstraction(
            DSGraphSupport.IIntegralOverlayControl2 overlayControl,
            DSGraphSupport.IIntegralImageAdjustments imageAdjustments,
            int streamID)
		{
			// Only the two interfaces are checked; any int is accepted as stream ID, including
			// zero or negative values.
			if (overlayControl == null)
            {
				throw new ArgumentNullException("overlayControl");
            }

			if (imageAdjustments == null)
            {
				throw new ArgumentNullException("imageAdjustments");
            }

			// Both interfaces must be stored and StreamID set before the texts below are sent,
			// because the text overlay call reads this.StreamID.
			mIntegralOverlayControl2 = overlayControl;
			mIntegralImageAdjustments = imageAdjustments;
			StreamID = streamID;

            // initialize the resources for the different types of info screen..

            // no video yet
            Array strArray = null;
            if (Resources.NoVideoYetText4.Length > 0)
            {
                strArray = new string[4];
                strArray.SetValue(Resources.NoVideoYetText4, 3);
            }
            if (Resources.NoVideoYetText3.Length > 0)
            {
                if (strArray == null)
                {
                    strArray = new string[3];
                }
                strArray.SetValue(Resources.NoVideoYetText3, 2);
            }
            if (Resources.NoVideoYetText2.Length > 0)
            {
                if (strArray == null)
                {
                    strArray = new string[2];
                }
                strArray.SetValue(Resources.NoVideoYetText2, 1);
            }
            if (strArray == null)
                strArray = new string[1];
            strArray.SetValue(Resources.NoVideoYetText1, 0);
            // The same No Video Yet lines go both to the info screen and to the
            // InfoScreen text overlay of this stream.
            overlayControl.SetInfoScreenText(DSGraphSupport.InfoScreenType.InfoScreenSamplePending, ref strArray);
            // StreamID was assigned earlier in the constructor, so these lines go to the stream
            // this object serves. The other five info screens below are only set on the info
            // screen, not on a text overlay.
            overlayControl.SetGenericTextOverlayData(this.StreamID, (int)VideoOverlayItems.InfoScreen, ref strArray);

            // disconnected
            strArray = null;
            if (Resources.ServerDisconnectedText4.Length > 0)
            {
                strArray = new string[4];
                strArray.SetValue(Resources.ServerDisconnectedText4, 3);
            }
            if (Resources.ServerDisconnectedText3.Length > 0)
            {
                if (strArray == null)
                {
                    strArray = new string[3];
                }
                strArray.SetValue(Resources.ServerDisconnectedText3, 2);
            }
            if (Resources.ServerDisconnectedText2.Length > 0)
            {
                if (strArray == null)
                {
                    strArray = new string[2];
                }
                strArray.SetValue(Resources.ServerDisconnectedText2, 1);
            }
            if (strArray == null)
            {
                strArray = new string[1];
            }
            strArray.SetValue(Resources.ServerDisconnectedText1, 0);
            // Shown when the recorder is reported disconnected.
            overlayControl.SetInfoScreenText(DSGraphSupport.InfoScreenType.InfoScreenRecorderDisconnected, ref strArray);

            // no video
            strArray = null;
            if (Resources.NoVideoText4.Length > 0)
            {
                strArray = new string[4];
                strArray.SetValue(Resources.NoVideoText4, 3);
            }
            if (Resources.NoVideoText3.Length > 0)
            {
                if (strArray == null)
                {
                    strArray = new string[3];
                }
                strArray.SetValue(Resources.NoVideoText3, 2);
            }
            if (Resources.NoVideoText2.Length > 0)
            {
                if (strArray == null)
                {
                    strArray = new string[2];
                }
                strArray.SetValue(Resources.NoVideoText2, 1);
            }
            if (strArray == null)
            {
                strArray = new string[1];
            }
            strArray.SetValue(Resources.NoVideoText1, 0);
            // Same sizing rule; an empty NoVideoText2 between a filled Text3 and Text1 leaves a
            // null slot in the middle.
            overlayControl.SetInfoScreenText(DSGraphSupport.InfoScreenType.InfoScreenNoVideo, ref strArray);

            // no access
            strArray = null;
            if (Resources.NoAccessText4.Length > 0)
            {
                strArray = new string[4];
                strArray.SetValue(Resources.NoAccessText4, 3);
            }
            if (Resources.NoAccessText3.Length > 0)
            {
                if (strArray == null)
                {
                    strArray = new string[3];
                }
                strArray.SetValue(Resources.NoAccessText3, 2);
            }
            if (Resources.NoAccessText2.Length > 0)
            {
                if (strArray == null)
                {
                    strArray = new string[2];
                }
                strArray.SetValue(Resources.NoAccessText2, 1);
            }
            if (strArray == null)
            {
                strArray = new string[1];
            }
            strArray.SetValue(Resources.NoAccessText1, 0);
            // Set for the engine's no-access info screen type.
            overlayControl.SetInfoScreenText(DSGraphSupport.InfoScreenType.InfoScreenNoAccess, ref strArray);

            // configuring camera
            strArray = null;
            if (Resources.ConfiguringCameraText4.Length > 0)
            {
                strArray = new string[4];
                strArray.SetValue(Resources.ConfiguringCameraText4, 3);
            }
            if (Resources.ConfiguringCameraText3.Length > 0)
            {
                if (strArray == null)
                {
                    strArray = new string[3];
                }
                strArray.SetValue(Resources.ConfiguringCameraText3, 2);
            }
            if (Resources.ConfiguringCameraText2.Length > 0)
            {
                if (strArray == null)
                {
                    strArray = new string[2];
                }
                strArray.SetValue(Resources.ConfiguringCameraText2, 1);
            }
            if (strArray == null)
            {
                strArray = new string[1];
            }
            strArray.SetValue(Resources.ConfiguringCameraText1, 0);
            // Set for the engine's configuring-camera info screen type.
            overlayControl.SetInfoScreenText(DSGraphSupport.InfoScreenType.InfoScreenConfiguringCam, ref strArray);

            // connecting camera
            strArray = null;
            if (Resources.ConnectingCameraText4.Length > 0)
            {
                strArray = new string[4];
                strArray.SetValue(Resources.ConnectingCameraText4, 3);
            }
            if (Resources.ConnectingCameraText3.Length > 0)
            {
                if (strArray == null)
                {
                    strArray = new string[3];
                }
                strArray.SetValue(Resources.ConnectingCameraText3, 2);
            }
            if (Resources.ConnectingCameraText2.Length > 0)
            {
                if (strArray == null)
                {
                    strArray = new string[2];
                }
                strArray.SetValue(Resources.ConnectingCameraText2, 1);
            }
            if (strArray == null)
            {
                strArray = new string[1];
            }
            strArray.SetValue(Resources.ConnectingCameraText1, 0);
            // Last of the six info screens; no text overlay is set for this or the four blocks
            // before it.
            overlayControl.SetInfoScreenText(DSGraphSupport.InfoScreenType.InfoScreenConnectingCam, ref strArray);
		}

		/// <summary>
		/// Access to the DLL methods
		/// </summary>
		public VideoOverlayItems EnabledItems
		{
			get
			{
				int items = 0;
				// The engine returns the enabled overlays as one int bit mask, taken unsigned
				// into the VideoOverlayItems flags.
				mIntegralOverlayControl2.GetOverlayEnabledFlags(StreamID, out items);
				return (VideoOverlayItems)(uint)items;
			}
			set
			{
				// The flags are cast straight to int. A flag in bit 31 becomes a negative int, and
				// the getter's cast through uint turns it back into the same bit pattern.
				mIntegralOverlayControl2.SetOverlayEnabledFlags(StreamID,
					(int)value);
			}
		}

		/// <summary>
		/// Access to the DLL methods
		/// </summary>
		public void GetOverlayPosition(VideoOverlayItems Item, out Point Position, out int Format)
		{
			// The values are passed by ref, so they start at zero; if the engine leaves them
			// untouched the caller gets position (0, 0) and format 0.
			int x = 0;
			int y = 0;
			Format = 0;
			// The item enum is sent as its int value; Format is passed through without
			// interpretation.
			mIntegralOverlayControl2.GetOverlayPosition(StreamID, (int)Item, ref x, ref y, ref Format);
			Position = new Point(x, y);
		}

		/// <summary>
		/// Access to the DLL methods
		/// </summary>
		public void SetOverlayPosition(VideoOverlayItems Item, Point Position, int Format)
		{
			// Point is split into separate X and Y ints for the engine.
			mIntegralOverlayControl2.SetOverlayPosition(
				StreamID,
				(int)Item,
				Position.X,
				Position.Y,
				Format);
		}

		/// <summary>
		/// Acces to the DLL methods
		/// </summary>
		public void GetOverlayFont(VideoOverlayItems Item, out int Height, out string FontName)
		{
			// Height starts at 0 and FontName at null, so those values come back if the engine
			// does not write them.
			Height = 0;
			FontName = null;
			mIntegralOverlayControl2.GetOverlayFont(
				StreamID,
				(int)Item,
				ref Height,
				ref FontName);
		}

		/// <summary>
		/// Access to the DLL methods
		/// </summary>
		public void SetOverlayFont(VideoOverlayItems Item, int Height, string FontName)
		{
			mIntegralOverlayControl2.SetOverlayFont(
				StreamID,
				(int)Item,
				Height,
				FontName);
		}

		/// <summary>
		/// Access to the DLL methods
		/// </summary>
		public void GetOverlayColor(VideoOverlayItems Item, VideoOverlayLayer Layer, out bool Visible, out Color Color)
		{
			// items receives the packed color value, Vis the visibility flag and alpha the
			// opacity, all filled by reference.
			int items = 0;
			int Vis = 0;
			int alpha = 0;
			mIntegralOverlayControl2.GetOverlayColor(
				StreamID,
				(int)Item,
				(int)Layer,
				ref Vis,
				ref items,
				ref alpha);

			// Any nonzero value from the engine counts as visible.
			Visible = !(Vis == 0);

			// The color is packed as 0x00BBGGRR with red in the low byte. For example, 0x00336699
			// gives red 0x99, green 0x66 and blue 0x33; the top byte is ignored.
			int red = items & 0x000000ff;
			int green = (items & 0x0000ff00) >> 8;
			int blue = (items & 0x00ff0000) >> 16;

			// Values above 255 are capped so that Color.FromArgb accepts them.
			if (alpha > 255)
            {
				alpha = 255;
            }

			Color = Color.FromArgb(alpha, red, green, blue);
		}

		/// <summary>
		/// Access to the DLL methods
		/// </summary>
		public void SetOverlayColor(VideoOverlayItems Item, VideoOverlayLayer Layer, bool Visible, Color Color)
		{
			// Builds the same 0x00BBGGRR layout the getter unpacks: blue is shifted up twice,
			// green once, red stays in the low byte. For R=0x99, G=0x66, B=0x33 the steps give
			// 0x33, 0x3300, 0x3366, 0x336600, 0x336699. Alpha is not packed and goes as a separate
			// argument.
			int items;
			items = Color.B;
			items = items << 8;
			items += Color.G;
			items = items << 8;
			items += Color.R;
			mIntegralOverlayControl2.SetOverlayColor(
				StreamID,
				(int)Item,
				(int)Layer,
				(Visible ? 1 : 0),
				items,
				Color.A);
		}

		/// <summary>
		/// Access to the DLL methods
		/// </summary>
		public void GetGenericTextOverlayData(VideoOverlayItems Item, out string[] TextOverlayLines)
		{
			// The engine fills the array through a ref Array. The cast with as gives null when the
			// engine returns no array or an array that is not string[].
			TextOverlayLines = null;
			Array strArray = TextOverlayLines;
			mIntegralOverlayControl2.GetGenericTextOverlayData(StreamID, 
				(int)Item,
				ref strArray);
			TextOverlayLines = strArray as string[];
		}

		/// <summary>
		/// Access to the DLL methods
		/// </summary>
        public void SetGenericTextOverlayData(VideoOverlayItems Item, string[] TextOverlayLines)
        {
            // The engine signature takes ref Array, so the lines are passed through a local
            // variable of that type rather than through the caller's parameter.
            Array strArray = TextOverlayLines;
            mIntegralOverlayControl2.SetGenericTextOverlayData(StreamID,
                (int)Item,
                ref strArray);
        }

		/// <summary>
		/// Access to the DLL methods
		/// </summary>
		public Mask GetMotionMask()
		{
			int NoOfXBlocks = 0; 
			int NoOfYBlocks = 0;
			Array MaskData = null;
			mIntegralOverlayControl2.GetMotionMask(
				StreamID,
				ref NoOfXBlocks,
				ref NoOfYBlocks,
				ref MaskData);
			// The engine's answer is checked before a Mask is built: both block counts must be
			// nonzero, data must be present, and its length must equal columns times rows. For
			// example, 4 by 3 blocks need exactly 12 entries. Any failure gives an empty Mask
			// instead of an exception.
			if (((NoOfXBlocks == 0) ||
				(NoOfYBlocks == 0)) ||
				((MaskData == null) ||
				((NoOfXBlocks * NoOfYBlocks) != MaskData.Length)))
			{
				return new Mask();
			}
			return new Mask(NoOfXBlocks, NoOfYBlocks, MaskData);
		}

		/// <summary>
		/// Access to the DLL methods
		/// </summary>
		public void GetRawMotionMask(ref int XBlocks, ref int YBlocks, ref Array MaskData)
		{
			// Unlike GetMotionMask, the counts and data come back exactly as the engine supplies
			// them, with no size check and no Mask wrapping.
			mIntegralOverlayControl2.GetMotionMask(StreamID,
				ref XBlocks,
				ref YBlocks,
				ref MaskData);
		}

		/// <summary>
		/// Access to the DDL methods
		/// </summary>
		public void SetMotionMask(Mask mask)
		{
			// A null mask is ignored with no engine call.
			if (mask == null)
            {
				return;
            }
			// Columns are sent as the X block count and Rows as the Y block count, the same order
			// GetMotionMask reads them back.
			Array MaskData = mask.ToArray();
			mIntegralOverlayControl2.SetMotionMask(StreamID,
				mask.Columns,
				mask.Rows,
				ref MaskData);
		}

		/// <summary>
		/// Access to the DLL methods.
		/// </summary>
		public void GetVisibleRegion(out int PercentX, out int PercentY, out int ZoomFactor)
		{
			// The pan percentages and zoom factor come straight from the engine with no range
			// checks here.
			mIntegralOverlayControl2.GetVisibleRegion(
				StreamID,
				out PercentX,
				out PercentY,
				out ZoomFactor);
		}
	
		/// <summary>
		/// Access to the DLL methods.
		/// </summary>
        public void SetVisibleRegion(int PercentX, int PercentY, int ZoomFactor)
		{
			mIntegralOverlayControl2.SetVisibleRegion(
				StreamID,
				PercentX,
				PercentY,
				ZoomFactor);
		}

		/// <summary>
		/// Access to the DDL 
		/// </summary>
		public int Brightness
		{
			// Returns -1 whenever the engine reports any code other than DSGSNoError, so callers
			// cannot tell which error happened.
			get
			{
				int brightness;

				// Get the current brightness
				DSGSReturnCodes returnCode = mIntegralImageAdjustments.GetBrightness(StreamID, out brightness);

				// Verify the call
				if (returnCode == DSGSReturnCodes.DSGSNoError)
					return brightness;
				else
					return -1;
			}
			set
			{
				// The engine's return code is not read, so a rejected value is not reported to the
				// caller.
				mIntegralImageAdjustments.SetBrightness(StreamID, value);
			}
		}

		/// <summary>
		/// Access to the DDL 
		/// </summary>
		public int Contrast
		{
			get
			{
				int contrast;

				// Get the current contrast
				DSGSReturnCodes returnCode = mIntegralImageAdjustments.GetContrast(StreamID, out contrast);

				// Verify the call
                if (returnCode == DSGSReturnCodes.DSGSNoError)
					return contrast;
				else
					return -1;
			}
			set
			{
				// As with Brightness, the setter does not check the return code.
				mIntegralImageAdjustments.SetContrast(StreamID, value);
			}
		}

        /// <summary>
        /// Access to the DDL 
        /// </summary>
        public bool Inverse
        {
            get
            {
                int inverse;

                // Get the current mode
                DSGSReturnCodes returnCode = mIntegralImageAdjustments.GetInverse(StreamID, out inverse);

                // Verify the call
                return ((returnCode == DSGSReturnCodes.DSGSNoError) && (inverse != 0)) ? true : false;
            }
            set
            {
                mIntegralImageAdjustments.SetInverse(StreamID, (value) ? 1 : 0);
            }
        }

        /// <summary>
        /// Access to the DDL 
        /// </summary>
        public bool IgnoreAspectRatio
        {
            get
            {
                int ignoreAspectRatio;

                // Get the current setting
                DSGSReturnCodes returnCode = mIntegralImageAdjustments.GetIgnoreAspectRatio(StreamID, out ignoreAspectRatio);

                // Verify the call
                return ((returnCode == DSGSReturnCodes.DSGSNoError) && (ignoreAspectRatio != 0)) ? true : false;
            }
            set
            {
                mIntegralImageAdjustments.SetIgnoreAspectRatio(StreamID, (value) ? 1 : 0);
            }
        }

        /// <summary>
        /// Access to the DDL 
        /// </summary>
        public void GetCurrentImage(bool ShowOverlay, out Bitmap Bitmap, out double DesiredAspectRatio)
        {
            // Outputs start as null and 0 and keep those values when the engine returns no image.
            Bitmap = null;
            DesiredAspectRatio = 0;
            Int32 hbitmap = 0;
            int iShowOverlay = 0;
            if (ShowOverlay == true)
            {
                iShowOverlay = 1;
            }
            else
            {
                iShowOverlay = 0;
            }

            // The overlay choice is sent as 1 or 0; the handle comes back as a 32-bit int.
            mIntegralOverlayControl2.GetCurrentImage(StreamID, out hbitmap, out DesiredAspectRatio, iShowOverlay);
            if (hbitmap != 0)
            {
                // Image.FromHbitmap makes a managed copy, after which the GDI bitmap is still
                // owned by this code. DeleteObject frees it; without that call, each snapshot
                // would leak a GDI handle.
                Bitmap = Image.FromHbitmap((IntPtr)hbitmap);
                DeleteObject((IntPtr)hbitmap);
            }
        }

		/// <summary>
		/// Get the current OSD settings.
		/// </summary>
		public VideoOSDSettings GetOSDSettings()
		{
			VideoOSDSettings settings = new VideoOSDSettings();
			// Builds one descriptor for each key of VideoOverlay.BrowsableItems, each created from
			// this overlay.
			foreach (VideoOverlayItems item in VideoOverlay.BrowsableItems.Keys)
            {
                settings[item] = new VideoOverlayDescriptor(item, this);
            }

			return settings;
		}

		/// <summary>
		/// Set the current OSD settings.
		/// </summary>
		public void SetOSDSettings(VideoOSDSettings settings)
		{
			// A null settings object is ignored; otherwise each descriptor writes its own values
			// back into this overlay.
			if (settings != null)
				foreach (VideoOverlayDescriptor descriptor in settings)
					descriptor.CopyTo(this);
		}

		/// <summary>
		/// Get the current overlay settings.
		/// </summary>
		public ImageAdjustmentSettings GetImageAdjustmentSettings()
		{
			ImageAdjustmentSettings settings = new ImageAdjustmentSettings();

			
			// Return codes are not checked here, unlike the Brightness and Contrast properties, so
			// an engine failure is not turned into -1. IgnoreAspectRatio is not part of this
			// settings set.
			int itemp;
			mIntegralImageAdjustments.GetBrightness(StreamID, out itemp);
			settings.Brightness = itemp;
			mIntegralImageAdjustments.GetContrast(StreamID, out itemp);
			settings.Contrast = itemp;
			mIntegralImageAdjustments.GetInverse(StreamID, out itemp);
			settings.Inverse = (itemp != 0);

			int PercentX;
			int PercentY;
			int ZoomFactor;
			
			// The visible region is read through the overlay control, not the image-adjustment
			// interface, and its three outputs are stored as the zoom fields.
			mIntegralOverlayControl2.GetVisibleRegion(StreamID,
				out PercentX,
				out PercentY,
				out ZoomFactor);
			settings.ZoomFactor = ZoomFactor;
			settings.ZoomPercentX = PercentX;
			settings.ZoomPercentY = PercentY;

			return settings;
		}

		/// <summary>
		/// Set the current overlay settings.
		/// </summary>
		public void SetImageAdjustmentSettings(ImageAdjustmentSettings settings)
		{
			// settings must not be null. Values are sent in this order: brightness, contrast,
			// inverse, then visible region, with no return codes checked.
			mIntegralImageAdjustments.SetBrightness(StreamID, settings.Brightness);
			mIntegralImageAdjustments.SetContrast(StreamID, settings.Contrast);
			// Convert.ToInt32 turns true into 1 and false into 0, the same encoding the Inverse
			// property sends.
			mIntegralImageAdjustments.SetInverse(StreamID, Convert.ToInt32(settings.Inverse));

			mIntegralOverlayControl2.SetVisibleRegion(StreamID,
				settings.ZoomPercentX,
				settings.ZoomPercentY,
				settings.ZoomFactor);
		}


        /// <summary>
        /// Returns the current StreamID
        /// </summary>
        public int StreamID
        {
            // Every engine call in this class reads this value when it runs.
            get
            {
                return mStreamID;
            }
            // Setting it sends all later calls to another stream, but the info screen texts and
            // InfoScreen overlay lines from the constructor are not sent again.
            set
            {
                mStreamID = value;
            }
        }

	}
}
