/*
 * Builds one composite bitmap from the video panels on screen and sends it to the printer, a print
 * preview or an image file. The page's panel raises print and preview events, and both call
 * PrintImage. PrintImage keeps only panel items that have a printable stream and passes them to
 * BuildPrintImage. BuildPrintImage takes the current frame of each item's first video stream,
 * falling back to a camera-specific native capture when the overlay gives nothing. It sizes the
 * output from the most common aspect ratio and stores the result in mPrintBitmap for ImagePrinter.
 * ExportImage reuses the same builder with no target size and saves the result through a file
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.InteropServices;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using DSGraphSupport;
using jpegapi = global::JpegExportAPI;
using Grid = System.Windows.Controls.Grid;
using Syraro.Properties;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Syraro.Tasks
{
	// dialogs
	class PrintTaskSetupPage : TaskDialog
	{ 
		private ISearch mSelectedSearch = null;
		public ISearch SelectedSearch
		{
			get
			{
				return mSelectedSearch;
			}
			set
			{
				mSelectedSearch = value;
				// Choosing a search pauses its playback, so the printed frame stays on the current
				// image.
				if (mSelectedSearch != null)
				{
					mSelectedSearch.Transport.Pause();
				}
			}
		}

		/// <summary>
		/// Computed on every read from the running application and context manager, so it reflects
		/// the selection at the moment of printing.
		/// </summary>
		private RenderPanelItem[] SelectedRenderPanelItemList
		{
			get
			{
				var list = ApplicationTaskHelpers.GetSelectedRenderPanelItems(ContextRunningApplication, ContextRunningManger);

				// When there is only 1 style, the render item for this
				// style is not selected but we want to be able to print it.
				// Therefore if we have no selection, we just print what we
				// have.
				if (list.Length == 0)
				{
					list = GetRenderPanelItems(ContextRunningApplication, ContextRunningManger);
				}

				return list;
			}
		}

		/// <summary>
		/// Grid used when best fit is off; it starts as NotDefined until a caller sets
		/// ImageLayoutFormat.
		/// </summary>
		private LayoutFormat mCurrentLayout = LayoutFormat.NotDefined;
		public LayoutFormat ImageLayoutFormat
		{
			get
			{
				return mCurrentLayout;
			}
			set
			{
				mCurrentLayout = value;
			}
		}

		private PrintPageSetupPanel mPrintPageSetupPanel;
		/// <summary>
		/// Both flags read the setup panel's check boxes and fall back to false when no panel
		/// exists; they go straight into BuildPrintImage.
		/// </summary>
		private bool IsOverlay
		{
			get
			{
				if (mPrintPageSetupPanel != null)
					return mPrintPageSetupPanel.IsOverlay;
				else return false;
			}
		}
		private bool IsBestFit
		{
			get
			{
				if (mPrintPageSetupPanel != null)
					return mPrintPageSetupPanel.IsBestFit;
				else return false;
			}
		}
		
		/// <summary>
		/// Wires the panel's check-box and button events to this page, makes the panel the dialog
		/// content, and stores the application and context manager that later selection lookups
		/// depend on.
		/// </summary>
		public PrintTaskSetupPage(IntegralApplication aApplication, IContextManager aContextManager)
		{
			mPrintPageSetupPanel = new PrintPageSetupPanel();
			mPrintPageSetupPanel.OverlayCheckedEvent +=
				new PrintPageSetupPanel.CheckBoxEventDelegate(mPrintPageSetupPanel_OverlayCheckedEvent);
			mPrintPageSetupPanel.BestFitCheckedEvent +=
				new PrintPageSetupPanel.CheckBoxEventDelegate(mPrintPageSetupPanel_BestFitCheckedEvent);
			mPrintPageSetupPanel.PrintEvent += new PrintPageSetupPanel.ButtonEventDelegate(mPrintPageSetupPanel_PrintEvent);
			mPrintPageSetupPanel.PrintPreviewEvent += new PrintPageSetupPanel.ButtonEventDelegate(mPrintPageSetupPanel_PrintPreviewEvent);
			Content = mPrintPageSetupPanel;

			ContextRunningApplication = aApplication;
			ContextRunningManger = aContextManager;

			// mImagePrinter already exists here because field initializers run before the
			// constructor body, so printing defaults to landscape from the start.
			mImagePrinter.Landscape = true;

			Title = Properties.Resources.Print_Name;
			Information = Properties.Resources.Print_Content;
			DefaultCommand = DialogCommands.Close.Name;
			Commands.Add(DialogCommands.Close);
		}

		/// <summary>
		/// Holds the last composite built by PrintImage; it is disposed and replaced on each print
		/// or preview.
		/// </summary>
		private Bitmap mPrintBitmap = new Bitmap(10, 10);
		/// <summary>
		/// Frees the GDI bitmap handles returned by the native capture calls; Bitmap.FromHbitmap
		/// copies the pixels into a new Bitmap and leaves the handle for the caller to release.
		/// </summary>
		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);

		private CompositeImageBuilder mCompositeImageBuilder = new CompositeImageBuilder();
		private ImagePrinter mImagePrinter = new ImagePrinter();

		private IntegralApplication mApplication = null;
		private IntegralApplication ContextRunningApplication
		{
			get
			{
				return mApplication;
			}
			set
			{
				mApplication = value;
			}
		}
		private IContextManager mContextManager = null;
		private IContextManager ContextRunningManger
		{
			get
			{
				return mContextManager;
			}
			set
			{
				mContextManager = value;
			}
		}

		void mPrintPageSetupPanel_PrintPreviewEvent()
		{
			try
			{
				// The printable area of the current printer settings becomes the target size, so
				// the composite width matches the page.
				PrintImage(mImagePrinter.GetPrintableRectangleSizeInPixels());

				// A null composite skips the preview without any message.
				if (mPrintBitmap != null)
				{
					mImagePrinter.BitmapToPrint = mPrintBitmap;
					mImagePrinter.SetOwner(this);
					mImagePrinter.ShowPrintPreview();
				}
			}
			catch (Exception ex)
			{
				// Any failure while building or previewing is shown as a modal error dialog over
				// the main page instead of propagating to the panel's event.
				string strContent = string.Format(Properties.Resources.Print_ErrorMessage,ex.Message);
				string strInformation = string.Empty;
				string strTitle = Properties.Resources.Print_ErrorCaption;

				TaskDialog taskDialog = new TaskDialog()
				{
					MainInstruction = strContent,
					Information = strInformation,
					Commands = { DialogCommands.Ok },
					DefaultCommand = DialogCommands.Ok.Name,
					ShowInTaskbar = false,
					Width = 400,
					Title = strTitle,
					Icon = App.CreateImageSource("Error_Image.png")
				};

				taskDialog.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);
			}
		}

		void mPrintPageSetupPanel_PrintEvent()
		{
			try
			{
				PrintImage(mImagePrinter.GetPrintableRectangleSizeInPixels());

				if (mPrintBitmap != null)
				{
					// The composite is built before the printer dialog opens, and it is handed to
					// the printer only if the user confirms.
					if (mImagePrinter.ShowPrintDialog() == DialogResult.OK)
					{
						mImagePrinter.BitmapToPrint = mPrintBitmap;
						mImagePrinter.SetOwner(this);
						mImagePrinter.PrintImage();
					}
				}
			}
			catch (Exception ex)
			{
				string strContent = string.Format(Properties.Resources.Print_ErrorMessage,ex.Message);
				string strInformation = string.Empty;
				string strTitle = Properties.Resources.Print_ErrorCaption;

				TaskDialog taskDialog = new TaskDialog()
				{
					MainInstruction = strContent,
					Information = strInformation,
					Commands = { DialogCommands.Ok },
					DefaultCommand = DialogCommands.Ok.Name,
					ShowInTaskbar = false,
					Width = 400,
					Title = strTitle,
					Icon = App.CreateImageSource("Error_Image.png")
				};

				taskDialog.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);
			}
		}

		private void mPrintPageSetupPanel_BestFitCheckedEvent(bool AChecked)
		{
		}

		private void mPrintPageSetupPanel_OverlayCheckedEvent(bool AChecked)
		{
		}

		/// <summary>
		/// Rebuilds mPrintBitmap for the given page size; the old bitmap is disposed first, so each
		/// call leaves one live composite.
		/// </summary>
		private void PrintImage(System.Drawing.SizeF aPrintSize)
		{
			if(mPrintBitmap != null)
			{
				mPrintBitmap.Dispose();
				mPrintBitmap = null;
			}
			List<RenderPanelItem> list = new List<RenderPanelItem>(SelectedRenderPanelItemList.Length);
			foreach(RenderPanelItem item in SelectedRenderPanelItemList)
			{
				// An item is kept once if any of its streams is printable; break stops a second
				// printable stream from adding the same item again.
				foreach(IStream stream in item.Streams)
				{
					if(PrintTask.IsPrintSupported(stream))
					{
						list.Add(item);
						break;
					}
				}
			}

			mPrintBitmap = BuildPrintImage(ContextRunningManger, mCompositeImageBuilder, 
				aPrintSize,list.ToArray(),ImageLayoutFormat, IsOverlay, IsBestFit);
		}

		/// <summary>
		/// Picks a square grid for the image count when best fit is on: 0 or 1 gives 1x1, 3 gives
		/// 2x2, 7 gives 3x3, and 10 or more gives 4x4.
		/// </summary>
		private static LayoutFormat MatchLayoutFormatWithImageCount(int aImageCount)
		{
			if(aImageCount >= 0 && aImageCount <= 1)
				return LayoutFormat._1x1;
			else if(aImageCount >= 2 && aImageCount <= 4)
				return LayoutFormat._2x2;
			else if(aImageCount >= 4 && aImageCount <= 9)
				return LayoutFormat._3x3;
			else
				return LayoutFormat._4x4;
		}

		#region Export Image

		/// <summary>
		/// The order of these entries must match EXPORT_FILTER_FORMATS, because the filter index
		/// the user picks selects the format by position.
		/// </summary>
		private static string[] EXPORT_FILTER_LIST = new string[]
													 {
														 "Bitmap Files (*.bmp)|*.bmp", // bmp
														 "JPEG Files (*.jpeg)|*.jpeg", // jpg
														 "GIF Files (*.gif)|*.gif", // gif
														 "TIFF Files (*.tiff)|*.tiff", // tiff
														 "PNG Files (*.png)|*.png" // png
													 };
		private static System.Drawing.Imaging.ImageFormat[] EXPORT_FILTER_FORMATS = new System.Drawing.Imaging.ImageFormat[]
															 {
																 System.Drawing.Imaging.ImageFormat.Bmp,
																 System.Drawing.Imaging.ImageFormat.Jpeg,
																 System.Drawing.Imaging.ImageFormat.Gif,
																 System.Drawing.Imaging.ImageFormat.Tiff,
																 System.Drawing.Imaging.ImageFormat.Png
															 };
		/// <summary>
		/// Joins the entries with "|", as SaveFileDialog.Filter expects; for example "PNG Files
		/// (*.png)|*.png" after "GIF Files (*.gif)|*.gif" gives "GIF Files (*.gif)|*.gif|PNG Files
		/// (*.png)|*.png". An empty list gives an empty string.
		/// </summary>
		private static string ExportFilter(string[] aFilterList)
		{
			string strFilter = string.Empty;
			if(aFilterList.Length > 0)
			{
				strFilter = aFilterList[0];
				for(int i = 1; i < aFilterList.Length; i++)
				{
					strFilter += "|";
					strFilter += aFilterList[i];
				}
			}

			return strFilter;
		}

		#endregion

		#region Build Composite Image

		/// <summary>
		/// Clears the shared builder, adds one image per item, then asks it for the composite at
		/// the computed size. The builder's Layout and contents are overwritten on every call.
		/// </summary>
		private static Bitmap BuildPrintImage(IContextManager contextMgr,
			CompositeImageBuilder aCompositeImageBuilder, SizeF aPrintSize, RenderPanelItem[] aRenderPanelItemList,
			LayoutFormat aLayoutFormat, bool aOverlay, bool aBestFit)
		{
			System.Drawing.Size _size = System.Drawing.Size.Empty;
			if(aCompositeImageBuilder == null)
			{
				return null;
			}
			// Best fit derives the grid from the item count and places images in list order (slot
			// i); otherwise the chosen layout and each item's DestinationIndex decide placement.
			aCompositeImageBuilder.Layout = aBestFit ? MatchLayoutFormatWithImageCount(aRenderPanelItemList.Length) : aLayoutFormat;
			aCompositeImageBuilder.ClearCompositeImage();

			// Aspect ratio used when no image yields a positive ratio.
			double ratio = (double)4/(double)3;
			// Counts how many images share each exact width/height ratio, so the output can follow
			// the majority shape.
			Dictionary<double, int> dicRatio = new Dictionary<double,int>();
			for(int i = 0; i < aRenderPanelItemList.Length; i++)
			{
				Bitmap bitImage = null;
				double dRatio = 0;
				StreamRenderInfoCollection streamRenderInfos = aRenderPanelItemList[i].StreamRenderInfos;
				if (aRenderPanelItemList[i] != null && streamRenderInfos.Count > 0)
				{
					IVideoOverlay videoOveray = streamRenderInfos[0].VideoOverlay;
					if (videoOveray != null && streamRenderInfos[0].Stream.Type == StreamType.Video)
					{
						// First attempt: the overlay supplies the current frame and its ratio,
						// drawn with or without overlay graphics as aOverlay says.
						videoOveray.GetCurrentImage(aOverlay, out bitImage, out dRatio);

                        // Use GrandEye interface to get images
                        #region Get Images via GrandEye interface

						if (contextMgr != null && bitImage == null)
						{
							ICameraDetails camera = null;
							try
							{
								StreamRenderInfo stream = streamRenderInfos[0] as StreamRenderInfo;
								
								if (stream.IsGrandeyeCamera)
								{
									// GET BITMAP METHOD 1
									IIntegralGrandeyeSettings geSettingsIface = GrandeyeTaskHelper.GetGrandeyeSettingsInterface(stream);
									if (geSettingsIface != null)
									{
										int hBitmap = 0;
										double dblRatio = 0.0;
										int ratioType = 0;
										// The native call returns a GDI bitmap handle by
										// reference; it is copied into a managed Bitmap, and the
										// handle is then freed with DeleteObject.
										geSettingsIface.GetGrandeyeCurrentImage(stream.StreamNumber, ref hBitmap, ref dblRatio, ratioType);
										bitImage = Bitmap.FromHbitmap(new IntPtr(hBitmap));
										if (hBitmap == 0)
											System.Console.WriteLine("Failed  FromHbitmap((IntPtr)hBitmap)  at geSettingsIface.GetGrandeyeCurrentImage()");
										DeleteObject(new IntPtr(hBitmap));
									}
								}
								else if (stream.IsDragonflyCamera)
								{
									// GET BITMAP METHOD 1
									IIntegralDragonflySettings dragonflySettingsIface = DragonflyTaskHelper.GetDragonflySettingsInterface(stream);
									if (dragonflySettingsIface != null)
									{
										int hBitmap = 0;
										double dblRatio = 0.0;
										int ratioType = 0;
										dragonflySettingsIface.GetDragonflyCurrentImage(stream.StreamNumber, ref hBitmap, ref dblRatio, ratioType);
										bitImage = Bitmap.FromHbitmap(new IntPtr(hBitmap));
										if (hBitmap == 0)
											System.Console.WriteLine("Failed  FromHbitmap((IntPtr)hBitmap)  at dragonflySettingsIface.GetDragonflyCurrentImage()");
										DeleteObject(new IntPtr(hBitmap));
									}
								}

								// THIS IS FOR THE RATIO CALQULATIONS
								if (bitImage != null)
									if (bitImage.Height != 0)
										dRatio = ((double)bitImage.Width / bitImage.Height);
							}
							catch (System.Exception)
							{
							}
						} // if bitmap==null

                        #endregion

						// Errors in the fallback are caught and ignored, so a failed capture still
						// arrives here with a null image, and its ratio is counted as well.
						if (dicRatio.ContainsKey(dRatio))
						{
							dicRatio[dRatio]++;
						}
						else
						{
							dicRatio.Add(dRatio, 1);
						}

						aCompositeImageBuilder.AddImageToComposite(bitImage, dRatio, 
							aBestFit ? i : aRenderPanelItemList[i].DestinationIndex);

						// The first image that was obtained sets the base tile size for an export
						// with no target size.
						if(_size == System.Drawing.Size.Empty && bitImage != null)
						{
							_size = bitImage.Size;
						}

						if(bitImage != null)
							bitImage.Dispose();
					}
				}
			}

			// With no target size (export), the tile size is scaled by the grid dimension: a
			// 640x480 first frame in a 2x2 layout gives 1280x960. Layouts not listed keep the
			// single-tile size.
			if(aPrintSize == SizeF.Empty)
			{
				switch (aCompositeImageBuilder.Layout)
				{
					case LayoutFormat._1x1:
						break;
					case LayoutFormat._2x2:
					case LayoutFormat._2x2QuadUL:
						_size.Width *= 2;
						_size.Height *= 2;
						break;
					case LayoutFormat._3x3:
					case LayoutFormat._3x3Big4:
						_size.Width *= 3;
						_size.Height *= 3;
						break;
					case LayoutFormat._4x4:
					case LayoutFormat._4x4Fisheye:
					case LayoutFormat._4x4Big4:
					case LayoutFormat._4x4Big8:
					case LayoutFormat._4x4Big9:
						_size.Width *= 4;
						_size.Height *= 4;
						break;
					case LayoutFormat._5x5:
						_size.Width *= 5;
						_size.Height *= 5;
						break;
					case LayoutFormat._6x6:
						_size.Width *= 6;
						_size.Height *= 6;
						break;
					default:
						break;
				}
			}
			else
			{
				// For printing, the printable area in pixels is used, rounded to whole pixels.
				_size.Width = Convert.ToInt32(aPrintSize.Width);
				_size.Height = Convert.ToInt32(aPrintSize.Height);
			}

			// Chooses the most frequent positive ratio; zero ratios from failed captures are
			// skipped, and on a tie the ratio seen first is kept because the count must be
			// strictly greater.
			int maxCount = 0;
			foreach(double temp in dicRatio.Keys)
			{
				double key = (double)temp;
				if(key > 0 && dicRatio[key] > maxCount)
				{
					ratio = key;
					maxCount = dicRatio[key];
				}
			}

			// Height is always recomputed from width so the page keeps the majority shape: width
			// 1000 with ratio 4/3 gives 750. In an export with no images the width is 0, so the
			// height is 0 too.
			_size.Height = Convert.ToInt32(_size.Width / ratio);

			return aCompositeImageBuilder.GetCompositeImage(_size.Width, _size.Height);
		}

		/// <summary>
		/// Builds the composite at its natural size and offers to save it. No dialog appears when
		/// the builder is null, and the bitmap is disposed whether or not the user saves.
		/// </summary>
		public static void ExportImage(IContextManager aContextManager, CompositeImageBuilder aCompositeImageBuilder, 
			RenderPanelItem[] aRenderPanelItemList,	LayoutFormat aLayoutFormat,bool aOverlay,bool aBestBit)
		{
			Bitmap bitmap = BuildPrintImage(aContextManager,
				aCompositeImageBuilder, SizeF.Empty, aRenderPanelItemList, aLayoutFormat, aOverlay, aBestBit);

			if(bitmap != null)
			{
				SaveFileDialog dlg = new SaveFileDialog();
				if(dlg != null)
				{
					dlg.Filter = ExportFilter(EXPORT_FILTER_LIST);
					dlg.RestoreDirectory = true;
					dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

					DialogResult result = dlg.ShowDialog();
					if(result == DialogResult.OK)
					{
						// FilterIndex is 1-based, so the first entry (bitmap) maps to index 0 of
						// EXPORT_FILTER_FORMATS.
						System.Drawing.Imaging.ImageFormat format = EXPORT_FILTER_FORMATS[dlg.FilterIndex - 1];
						bitmap.Save(dlg.FileName, format);
					}
				}

				bitmap.Dispose();
				bitmap = null;
			}
		}

		#endregion

		#region Get RenderPanelItem
		/// <summary>
		/// Returns every item of the selected output when that output is a render panel; any other
		/// output, or no output manager, gives an empty array, never null.
		/// </summary>
		public static RenderPanelItem[] GetRenderPanelItems(IntegralApplication application, IContextManager specificContext)
		{
			List<RenderPanelItem> list = new List<RenderPanelItem>();

			IOutputManager ouputMgr = ApplicationTaskHelpers.GetOutputManager(application, specificContext);
			if (ouputMgr != null)
			{
				IRenderPanel renderPanel = ouputMgr.SelectedOutput as IRenderPanel;
				if (renderPanel != null)
				{
					foreach (RenderPanelItem item in renderPanel.Items)
					{
						list.Add(item);
					}
				}
			}

			return list.ToArray();
		}
		#endregion
	}
}
