using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

using Integral.ErrorHandler;

namespace ObraNia.Sources
{
    /// <summary>
    /// A thin convenience wrapper around methods to print, show preview, show printer dialogs etc.
    /// for a given image.
    /// </summary>
    /// <remarks>
    /// Many of the returns from these methods are not actual results from the Windows Printing API's.
    /// They are just the results from the print dialog which is not particularly indicative 
    /// of the success or failure of a print job (found later in the spool queue).  Also, it is quite
    /// possible to have results that don't correspond to a real success or failure of the printing job at all.
    /// </remarks>
    public class ImagePrinter
    {
        /// <summary>
        /// Setting this stores a copy and disposes the previous copy; the caller keeps its own
        /// bitmap. A null value makes the Bitmap constructor throw after the old copy has already
        /// been disposed.
        /// </summary>
        public Bitmap BitmapToPrint
        {
            get
            {
                return mBitmapToPrint;
            }
            set
            {
                if (mBitmapToPrint != null)
                {
                    mBitmapToPrint.Dispose();
                    mBitmapToPrint = null;
                }

                mBitmapToPrint = new Bitmap(value);
            }
        }

        public ImagePrinter()
        {
            mPrintDocument.PrintPage += PrintDocumentOnPrintPage;
            // Margins are in hundredths of an inch: 1 inch left and right, 1.5 inches top and
            // bottom.
            mPrintDocument.DefaultPageSettings.Margins.Left = 100;
            mPrintDocument.DefaultPageSettings.Margins.Right = 100;
            mPrintDocument.DefaultPageSettings.Margins.Top = 150;
            mPrintDocument.DefaultPageSettings.Margins.Bottom = 150;
            mPrintDocument.PrinterSettings.MaximumPage = 1;
        }

        /// <summary>
        /// Gets the area able to be printed on given the Windows PrintDocument this instance was constructed with.
        /// Areas outside of the region cannot be printed.  The returned size is in pixels and uses the current display
        /// device information to generate a size.  Typically, this will be a 96dpi resolution.
        /// </summary>
        /// <returns>SizeF of printable area in display pixels.</returns>
        public SizeF GetPrintableRectangleSizeInPixels()
        {
            // Reads the default bitmap resolution, which reflects the display DPI, commonly 96.
            Bitmap dummy = new Bitmap(10, 10);
            float horiz = dummy.HorizontalResolution;
            float vert = dummy.VerticalResolution;
            dummy.Dispose();

            return GetPrintableRectangleSizeInPixels(horiz, vert);
        }

        /// <summary>
        /// Gets the area able to be printed on given the Windows PrintDocument this instance was constructed with.
        /// Areas outside of the region cannot be printed.  The returned size is in pixels and uses the specified display pixels per inch
        /// resolution given.
        /// </summary>
        public SizeF GetPrintableRectangleSizeInPixels(float HorizPixelsPerInch, float VertPixelsPerInch)
        {
            // PaperSize and margins are in hundredths of an inch, so the result is converted by
            // dividing by 100 and multiplying by DPI. Example: 8.5x11 in portrait at 96 DPI is 850
            // - 200 = 650, giving 624 px wide; 1100 - 300 = 800, giving 768 px high.
            SizeF returnSize = new SizeF(0, 0);

            float width = 0.0f;
            float height = 0.0f;

            int printerWidth = mPrintDocument.DefaultPageSettings.PaperSize.Width;
            int printerHeight = mPrintDocument.DefaultPageSettings.PaperSize.Height;


            if (mPrintDocument.DefaultPageSettings.Landscape)
            {
                printerWidth = mPrintDocument.DefaultPageSettings.PaperSize.Height;
                printerHeight = mPrintDocument.DefaultPageSettings.PaperSize.Width;
            }

            // Uses the larger of the margins or the unprintable hardware border. The hardware term
            // always uses unrotated PaperSize width and height, even in landscape.
            width = printerWidth - Math.Max(mPrintDocument.DefaultPageSettings.Margins.Right + mPrintDocument.DefaultPageSettings.Margins.Left,
                mPrintDocument.DefaultPageSettings.PaperSize.Width - mPrintDocument.DefaultPageSettings.PrintableArea.Width);
            height = printerHeight - Math.Max(mPrintDocument.DefaultPageSettings.Margins.Bottom + mPrintDocument.DefaultPageSettings.Margins.Top,
                mPrintDocument.DefaultPageSettings.PaperSize.Height - mPrintDocument.DefaultPageSettings.PrintableArea.Height);

            returnSize.Width = (width / 100.0f) * HorizPixelsPerInch;
            returnSize.Height = (height / 100.0f) * VertPixelsPerInch;

            return returnSize;
        }

        /// <summary>
        /// Gets or sets whether or not the document will be set to landscape orientation.
        /// </summary>
        public bool Landscape
        {
            get { return mPrintDocument.DefaultPageSettings.Landscape; }
            set { mPrintDocument.DefaultPageSettings.Landscape = value; }
        }

        /// <summary>
        /// Display print dialog for the current PrintDocument that this instance was created with.
        /// </summary>
        /// <returns>DialogResult.  If the user pressed OK, it will return DialogResult.OK.  Otherwise it will 
        /// return DialogResult.Cancel.
        /// The DialogResult.OK isn't necessarily a success though.  The OK result just indicates that 
        /// the Print Dialog has been confirmed and will attempt to print.  Actual success or failure will be determined later on.
        /// </returns>
        public DialogResult ShowPrintDialog()
        {
            DialogResult result = DialogResult.Cancel;

            PrintDialog printDlg = new PrintDialog();
            printDlg.Document = mPrintDocument;
            if (Owner != null)
                result = printDlg.ShowDialog(Owner);
            else
                result = printDlg.ShowDialog();

            return result;
        }

        /// <summary>
        /// Display the page setup dialog for the PrintDocument this instance was created with.
        /// </summary>
        /// <returns>
        /// DialogResult...see remarks.  If the user pressed OK, it will return DialogResult.OK.  Otherwise it will 
        /// return DialogResult.Cancel.
        /// The DialogResult.OK isn't necessarily a success though.  The OK result just indicates that 
        /// the Print Dialog has been confirmed and will attempt to print.  Actual success or failure will be determined later on.
        /// </returns>
        /// <remarks>
        /// One issue with this result is that when the user presses OK, all the properties
        /// set with this class are nullified.  There doesn't seem to be a good way around this issue.  As a result,
        /// this method <b>should</b> be called first before any of the other methods in this class.
        /// </remarks>
        public DialogResult ShowPageSetup()
        {
            DialogResult result = DialogResult.Cancel;

            PageSetupDialog pageDlg = new PageSetupDialog();
            pageDlg.Document = mPrintDocument;
            if (Owner != null)
                result = pageDlg.ShowDialog(Owner);
            else
                result = pageDlg.ShowDialog();


            return result;
        }

        /// <summary>
        /// Display print preview dialog for the current PrintDocument.
        /// </summary>
        /// <remarks>
        /// When the print preview dialog is closed and the user ends up close it by means of the X
        /// then the preview dialog will respond as if the user cancelled it, therefore, the user must close it using the
        /// Close button, or the Print button.
        /// </remarks>
        public void ShowPrintPreview()
        {
            PrintPreviewDialog preview = new PrintPreviewDialog();
            preview.Document = mPrintDocument;
            if (Owner != null)
                preview.ShowDialog(Owner);
            else
                preview.ShowDialog();
        }

        /// <summary>
        /// Print the image to the current printer, using print options set in this class instance.
        /// </summary>
        /// <remarks>
        /// The value returned only indicates whether the document was handed to the printing system.
        /// Real success or failure would have to be determined by watching the spool queue until an attempt
        /// by the printing device to print the document has been made.  It is possible that some
        /// devices will require monitoring the printer queue after the spooling has finished.
        /// </remarks>
        /// <returns>Indicator of whether the printing should proceed.</returns>
        public bool PrintImage()
        {
            bool bSuccess = false;

            if (BitmapToPrint != null)
            {
                try
                {
                    // Print itself raises PrintPage, which draws BitmapToPrint; any exception from
                    // it is reported as false.
                    mPrintDocument.Print();
                    bSuccess = true;
                }
                catch (Exception)
                {
                    bSuccess = false;
                }
            }

            return bSuccess;
        }

        private void PrintDocumentOnPrintPage(object sender, PrintPageEventArgs ppea)
        {
            Graphics g = ppea.Graphics;
            // The image is drawn at its own size from the top-left margin corner, not scaled; a
            // bitmap larger than the printable area is clipped.
            g.DrawImage(BitmapToPrint, ppea.MarginBounds.X, ppea.MarginBounds.Y);
        }

        /// <summary>
        /// Wraps a WPF window, or the window containing the given element, so WinForms dialogs can
        /// use it as their owner. If no window is found, Handle stays IntPtr.Zero.
        /// </summary>
        public void SetOwner(DependencyObject window)
        {
            WindowWrapper wrapper = new WindowWrapper(window);
            Owner = wrapper;
        }

        public System.Windows.Forms.IWin32Window Owner
        {
            get;
            set;
        }

        private class WindowWrapper : System.Windows.Forms.IWin32Window
        {
            public WindowWrapper(DependencyObject obj)
            {
                Window window = obj as Window;
                if (window == null)
                    window = Window.GetWindow(obj);

                if (window != null)
                {
                    WindowInteropHelper helper = new WindowInteropHelper(window);
                    this.Handle = helper.Handle;
                }
            }

            public IntPtr Handle { get; private set; }
        }

        private Bitmap mBitmapToPrint;
        /// <summary>
        /// Never read in this class.
        /// </summary>
        private Rectangle mPrintArea = new Rectangle(0, 0, 0, 0);
        private PrintDocument mPrintDocument = new PrintDocument();
    }
}
