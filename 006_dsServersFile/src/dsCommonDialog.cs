/*
 * Wraps the ANSI Win32 common dialogs (font, open, save, print) and WinHelp behind a settings
 * object. A caller sets properties, calls one Show method, then reads the properties back. Each
 * Show method starts by resetting APIReturn and ExtendedError and recording its kind in Action. It
 * then copies the relevant fields into a native structure and calls the API. A return of 1 copies
 * the user's choices back into the fields, and a return of 0 raises VB error 32755 only when
 * CancelError is set. Any other return stores CommDlgExtendedError in ExtendedError.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.InteropServices;

namespace dsServersFile
{
    /// <summary>
    /// One instance holds the settings for every dialog kind. Each Show method writes back only the
    /// fields that belong to its own dialog, so values set for one kind stay in place across later
    /// calls for another.
    /// </summary>
    internal class dsCommonDialog
    {
        /// <summary>
        /// Mirrors the Win32 LOGFONT with an ANSI face name. Field order is the marshalled layout,
        /// because C# structs default to sequential layout, and ShowFont copies it into global
        /// memory and back.
        /// </summary>
        private struct LOGFONT
        {
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            /// <summary>
            /// ShowFont writes 700 here for bold and, after the dialog, treats any weight of 700 or
            /// more as bold.
            /// </summary>
            public int lfWeight;
            /// <summary>
            /// Flags use 1 for set and 0 for clear, and ShowFont reads back only the exact value 1
            /// as true.
            /// </summary>
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public byte lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;
            /// <summary>
            /// Marshalled inline as a fixed block of LF_FACESIZE (32) bytes of ANSI text, and
            /// sByteArrayToString reads it up to the first zero byte.
            /// </summary>
            [VBFixedArray(32)]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = LF_FACESIZE)]
            public byte[] lfFaceName;

            // Methods
            public void Initialize()
            {
                // A default-constructed LOGFONT leaves this array null, so this allocates the
                // face-name buffer.
                this.lfFaceName = new byte[0x21];
            }
        }

        /// <summary>
        /// Mirrors the ANSI CHOOSEFONT layout with handles and pointers held as 32-bit ints, so the
        /// layout matches only a 32-bit process.
        /// </summary>
        private struct CHOOSEFONT
        {
            public int lStructSize;
            public int hwndOwner;
            public int hdc;
            /// <summary>
            /// Receives the locked address of the global block that holds the LOGFONT the dialog
            /// reads and fills.
            /// </summary>
            public int lpLogFont;
            /// <summary>
            /// Size in tenths of a point, both as sent to the dialog and as it comes back.
            /// </summary>
            public int iPointSize;
            public int flags;
            public int rgbColors;
            public int lCustData;
            public int lpfnHook;
            public string lpTemplateName;
            public int hInstance;
            public string lpszStyle;
            public short nFontType;
            /// <summary>
            /// Fills the two bytes after nFontType so that nSizeMin and nSizeMax keep their native
            /// offsets.
            /// </summary>
            public short MISSING_ALIGNMENT;
            public int nSizeMin;
            public int nSizeMax;
        }

        /// <summary>
        /// Mirrors the ANSI CHOOSECOLOR layout. rgbResult carries the colour as a COLORREF and
        /// lpCustColors is the address of the custom-colour array.
        /// </summary>
        private struct ChooseColor
        {
            public int lStructSize;
            public int hwndOwner;
            public int hInstance;
            public int rgbResult;
            public int lpCustColors;
            public int flags;
            public int lCustData;
            public int lpfnHook;
            public string lpTemplateName;
        }

        /// <summary>
        /// Mirrors the ANSI OPENFILENAME layout. ShowFileDialog fills it for both GetOpenFileName
        /// and GetSaveFileName.
        /// </summary>
        private struct OpenFilename
        {
            public int lStructSize;
            public int hwndOwner;
            public int hInstance;
            /// <summary>
            /// Needs description/pattern pairs separated by NULs and ended by a double NUL.
            /// sAPIFilter builds this form from the pipe-separated Filter property.
            /// </summary>
            public string lpstrFilter;
            public string lpstrCustomFilter;
            public int nMaxCustFilter;
            public int iFilterIndex;
            /// <summary>
            /// In-out buffer: it goes in padded to a fixed length and comes back holding the chosen
            /// path up to the first NUL.
            /// </summary>
            public string lpstrFile;
            public int nMaxFile;
            /// <summary>
            /// In-out buffer for the bare file name, sized and padded the same way as lpstrFile.
            /// </summary>
            public string lpstrFileTitle;
            public int nMaxFileTitle;
            public string lpstrInitialDir;
            public string lpstrTitle;
            public int flags;
            public short nFileOffset;
            public short nFileExtension;
            public string lpstrDefExt;
            public int lCustData;
            public int lpfnHook;
            public string lpTemplateName;
        }

        /// <summary>
        /// Mirrors the ANSI PRINTDLG layout. The page and copy fields are 16-bit, so ShowPrinter
        /// narrows its int fields into them.
        /// </summary>
        private struct PrintDlg
        {
            public int lStructSize;
            public int hwndOwner;
            public int hDevMode;
            public int hDevNames;
            public int hdc;
            public int flags;
            public short nFromPage;
            public short nToPage;
            public short nMinPage;
            public short nMaxPage;
            public short nCopies;
            public int hInstance;
            public int lCustData;
            public int lpfnPrintHook;
            public int lpfnSetupHook;
            public string lpPrintTemplateName;
            public string lpSetupTemplateName;
            public int hPrintTemplate;
            public int hSetupTemplate;
        }

        /// <summary>
        /// GMEM_MOVEABLE combined with GMEM_ZEROINIT gives 0x42. A movable block is only a handle
        /// until GlobalLock returns its address.
        /// </summary>
        private const short GMEM_MOVEABLE = 2;
        private const short GMEM_ZEROINIT = 0x40;
        private const bool GHND = true;
        /// <summary>
        /// Byte length of the face-name array in LOGFONT and the SizeConst used to marshal it.
        /// </summary>
        private const short LF_FACESIZE = 0x20;
        private const short LF_FULLFACESIZE = 0x40;
        /// <summary>
        /// Same value as the literal weight ShowFont uses for bold.
        /// </summary>
        private const short FW_BOLD = 700;
        /// <summary>
        /// Dialog kind last shown: 1 open, 2 save, 4 font, 5 printer, 6 help.
        /// </summary>
        private short iAction;
        /// <summary>
        /// When true, a dialog that returns 0 makes the Show method raise VB error 32755.
        /// </summary>
        private bool bCancelError;
        private int lColor;
        private int lCopies;
        private string sDefaultExt;
        private string sDialogTitle;
        private string sFileName;
        private string sFileTitle;
        private string sFilter;
        private short iFilterIndex;
        /// <summary>
        /// Passed unchanged into the flags field of whichever native structure the Show method
        /// builds.
        /// </summary>
        private int lFlags;
        private bool bFontBold;
        private bool bFontItalic;
        private string sFontName;
        /// <summary>
        /// Whole points. ShowFont sends it as tenths, so 12 becomes 120.
        /// </summary>
        private int lFontSize;
        private bool bFontStrikethru;
        private bool bFontUnderline;
        private int lFromPage;
        /// <summary>
        /// Used as the owner window handle by the file dialogs and WinHelp, and as the hdc field by
        /// PrintDlg.
        /// </summary>
        private int lhdc;
        private int lHelpCommand;
        private string sHelpContext;
        private string sHelpFile;
        private string sHelpKey;
        private string sInitDir;
        private int lMax;
        /// <summary>
        /// Buffer length for file names. The constructor sets it to 255, and ShowFileDialog falls
        /// back to 255 when it is zero or less.
        /// </summary>
        private int lMaxFileSize;
        private int lMin;
        private object objObject;
        private short iPrinterDefault;
        private int lToPage;
        /// <summary>
        /// Raw return of the last API call. It is reset to 0 at the start of each Show method, so
        /// it stays 0 when a method exits before calling the API.
        /// </summary>
        private int lApiReturn;
        /// <summary>
        /// Set from CommDlgExtendedError when a dialog returns something other than 0 or 1, and
        /// after every WinHelp call.
        /// </summary>
        private int lExtendedError;
        /// <summary>
        /// Codes CommDlgExtendedError can report. The CDERR values are general, and the FNERR
        /// values (0x3000 range) belong to the open/save dialogs.
        /// </summary>
        private const short CDERR_DIALOGFAILURE = -1;
        private const short CDERR_FINDRESFAILURE = 6;
        private const short CDERR_GENERALCODES = 0;
        private const short CDERR_INITIALIZATION = 2;
        private const short CDERR_LOADRESFAILURE = 7;
        private const short CDERR_LOADSTRFAILURE = 5;
        private const short CDERR_LOCKRESFAILURE = 8;
        private const short CDERR_MEMALLOCFAILURE = 9;
        private const short CDERR_MEMLOCKFAILURE = 10;
        private const short CDERR_NOHINSTANCE = 4;
        private const short CDERR_NOHOOK = 11;
        private const short CDERR_NOTEMPLATE = 3;
        private const short CDERR_REGISTERMSGFAIL = 12;
        private const short CDERR_STRUCTSIZE = 1;
        private const short FNERR_BUFFERTOOSMALL = 0x3003;
        private const short FNERR_FILENAMECODES = 0x3000;
        private const short FNERR_INVALIDFILENAME = 0x3002;
        private const short FNERR_SUBCLASSFAILURE = 0x3001;
        /// <summary>
        /// The imports bind the ANSI entry points by exact name, so strings in the structures are
        /// marshalled as single-byte ANSI text.
        /// </summary>
        [DllImport("comdlg32.dll", EntryPoint = "ChooseColorA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int ChooseColor_Renamed(ref dsCommonDialog.ChooseColor pChoosecolor);
        [DllImport("comdlg32.dll", EntryPoint = "ChooseFontA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int CHOOSEFONT_Renamed(ref dsCommonDialog.CHOOSEFONT pChoosefont);
        /// <summary>
        /// VBByRefStr lets the native side read the help file string by reference from the field
        /// passed in.
        /// </summary>
        [DllImport("user32", EntryPoint = "WinHelpA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int WinHelp(int hwnd, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpHelpFile, int wCommand, int dwData);
        [DllImport("comdlg32.dll", EntryPoint = "GetOpenFileNameA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int GetOpenFileName(ref dsCommonDialog.OpenFilename pOpenfilename);
        [DllImport("comdlg32.dll", EntryPoint = "GetSaveFileNameA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int GetSaveFileName(ref dsCommonDialog.OpenFilename pOpenfilename);
        [DllImport("comdlg32.dll", EntryPoint = "PrintDlgA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int PrintDlg_Renamed(ref dsCommonDialog.PrintDlg pPrintdlg);
        [DllImport("comdlg32.dll", EntryPoint = "CommDlgExtendedError", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int CommDlgExtendedError();
        /// <summary>
        /// Returns a memory handle as an int, or 0 when the allocation fails.
        /// </summary>
        [DllImport("KERNEL32", EntryPoint = "GlobalAlloc", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int GlobalAlloc(int wFlags, int dwBytes);
        [DllImport("KERNEL32", EntryPoint = "GlobalFree", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int GlobalFree(int hMem);
        [DllImport("KERNEL32", EntryPoint = "GlobalLock", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int GlobalLock(int hMem);
        [DllImport("KERNEL32", EntryPoint = "GlobalUnlock", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int GlobalUnlock(int hMem);
        [DllImport("KERNEL32", EntryPoint = "RtlMoveMemory", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern void CopyMemory(ref object hpvDest, ref object hpvSource, int cbCopy);
        /// <summary>
        /// Pipe-separated filter text such as "Text (*.txt)|*.txt|All (*.*)|*.*". It is converted
        /// to NUL-separated form only at the time the file dialog is shown.
        /// </summary>
        public string Filter_Renamed
        {
            get
            {
                return this.sFilter;
            }
            set
            {
                this.sFilter = value;
            }
        }

        /// <summary>
        /// Holds the initial name shown in the file dialog, and after a confirmed dialog the
        /// selected path.
        /// </summary>
        public string FileName
        {
            get
            {
                return this.sFileName;
            }
            set
            {
                this.sFileName = value;
            }
        }

        /// <summary>
        /// Read-only. Set by each Show method to the dialog kind it ran.
        /// </summary>
        public short Action
        {
            get
            {
                return this.iAction;
            }
        }

        /// <summary>
        /// Passed straight to iFilterIndex. In the OPENFILENAME convention it selects a filter pair
        /// starting from 1.
        /// </summary>
        public short FilterIndex
        {
            get
            {
                return this.iFilterIndex;
            }
            set
            {
                this.iFilterIndex = value;
            }
        }

        public bool CancelError
        {
            get
            {
                return this.bCancelError;
            }
            set
            {
                this.bCancelError = value;
            }
        }

        public int Color
        {
            get
            {
                return this.lColor;
            }
            set
            {
                this.lColor = value;
            }
        }

        public int Copies
        {
            get
            {
                return this.lCopies;
            }
            set
            {
                this.lCopies = value;
            }
        }

        public string DefaultExt
        {
            get
            {
                return this.sDefaultExt;
            }
            set
            {
                this.sDefaultExt = value;
            }
        }

        public string DialogTitle
        {
            get
            {
                return this.sDialogTitle;
            }
            set
            {
                this.sDialogTitle = value;
            }
        }

        public int flags
        {
            get
            {
                return this.lFlags;
            }
            set
            {
                this.lFlags = value;
            }
        }

        public bool FontBold
        {
            get
            {
                return this.bFontBold;
            }
            set
            {
                this.bFontBold = value;
            }
        }

        public bool FontItalic
        {
            get
            {
                return this.bFontItalic;
            }
            set
            {
                this.bFontItalic = value;
            }
        }

        public string FontName
        {
            get
            {
                return this.sFontName;
            }
            set
            {
                this.sFontName = value;
            }
        }

        /// <summary>
        /// Whole points. ShowFont converts to and from tenths of a point around the dialog call.
        /// </summary>
        public int FontSize
        {
            get
            {
                return this.lFontSize;
            }
            set
            {
                this.lFontSize = value;
            }
        }

        public bool FontStrikethru
        {
            get
            {
                return this.bFontStrikethru;
            }
            set
            {
                this.bFontStrikethru = value;
            }
        }

        public bool FontUnderline
        {
            get
            {
                return this.bFontUnderline;
            }
            set
            {
                this.bFontUnderline = value;
            }
        }

        /// <summary>
        /// Narrowed to a 16-bit value by ShowPrinter, and overwritten with the user's choice after
        /// a confirmed print dialog.
        /// </summary>
        public int FromPage
        {
            get
            {
                return this.lFromPage;
            }
            set
            {
                this.lFromPage = value;
            }
        }

        public int hdc
        {
            get
            {
                return this.lhdc;
            }
            set
            {
                this.lhdc = value;
            }
        }

        public int HelpCommand
        {
            get
            {
                return this.lHelpCommand;
            }
            set
            {
                this.lHelpCommand = value;
            }
        }

        public string HelpContext
        {
            get
            {
                return this.sHelpContext;
            }
            set
            {
                this.sHelpContext = value;
            }
        }

        public string HelpFile
        {
            get
            {
                return this.sHelpFile;
            }
            set
            {
                this.sHelpFile = value;
            }
        }

        public string HelpKey
        {
            get
            {
                return this.sHelpKey;
            }
            set
            {
                this.sHelpKey = value;
            }
        }

        public string InitDir
        {
            get
            {
                return this.sInitDir;
            }
            set
            {
                this.sInitDir = value;
            }
        }

        public int Max
        {
            get
            {
                return this.lMax;
            }
            set
            {
                this.lMax = value;
            }
        }

        /// <summary>
        /// Length in characters of the file and title buffers built by ShowFileDialog.
        /// </summary>
        public int MaxFileSize
        {
            get
            {
                return this.lMaxFileSize;
            }
            set
            {
                this.lMaxFileSize = value;
            }
        }

        public int Min
        {
            get
            {
                return this.lMin;
            }
            set
            {
                this.lMin = value;
            }
        }

        public object Object_Renamed
        {
            get
            {
                return RuntimeHelpers.GetObjectValue(this.objObject);
            }
            set
            {
                this.objObject = RuntimeHelpers.GetObjectValue(value);
            }
        }

        public short PrinterDefault
        {
            get
            {
                return this.iPrinterDefault;
            }
            set
            {
                this.iPrinterDefault = value;
            }
        }

        public int ToPage
        {
            get
            {
                return this.lToPage;
            }
            set
            {
                this.lToPage = value;
            }
        }

        public string FileTitle
        {
            get
            {
                return this.sFileTitle;
            }
            set
            {
                this.sFileTitle = value;
            }
        }

        /// <summary>
        /// Raw return of the last API call. For the dialogs, 1 means confirmed and 0 means
        /// cancelled.
        /// </summary>
        public int APIReturn
        {
            get
            {
                return this.lApiReturn;
            }
        }

        /// <summary>
        /// Extended error code from the last failed call, or 0 when none was recorded.
        /// </summary>
        public int ExtendedError
        {
            get
            {
                return this.lExtendedError;
            }
        }

        /// <summary>
        /// Shows the font dialog seeded with the bold, italic, underline and strikeout settings and
        /// the size. On OK it copies the chosen style, face name and size back into the fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void ShowFont()
        {
            // Clears any VB Err state left by earlier code, so an error seen later belongs to this
            // call.
            ProjectData.ClearProjectError();
            int hMem;
            int dwBytes;
            int hglbl;
            dsCommonDialog.CHOOSEFONT Cf = new dsCommonDialog.CHOOSEFONT();
            dsCommonDialog.LOGFONT Lf = new dsCommonDialog.LOGFONT();
            object DestStruct;
            object SourceStruct;
            // Default LOGFONT used when the boxed value unboxed below is null.
            dsCommonDialog.LOGFONT logfont = new dsCommonDialog.LOGFONT();
            // Overflow in the arithmetic below throws, and the handler at the end of the method
            // catches it.
            checked
            {
                try
                {
                    this.iAction = 4;
                    this.lApiReturn = 0;
                    this.lExtendedError = 0;
                    // Lf starts fully zeroed, so only the attributes that are set need writing.
                    // Clear ones stay 0 (normal weight, not italic, and so on).
                    if (this.bFontBold)
                    {
                        Lf.lfWeight = 700;
                    }

                    if (this.bFontItalic)
                    {
                        Lf.lfItalic = 1;
                    }

                    if (this.bFontUnderline)
                    {
                        Lf.lfUnderline = 1;
                    }

                    if (this.bFontStrikethru)
                    {
                        Lf.lfStrikeOut = 1;
                    }

                    // Strings.Len on a structure gives its byte size, which the dialog checks
                    // against its expected CHOOSEFONT size.
                    Cf.lStructSize = Strings.Len(Cf);
                    dwBytes = Strings.Len(Lf);
                    // Zeroed movable block big enough for one LOGFONT. The dialog reads the
                    // initial font from it and writes the selection back into it.
                    hglbl = GlobalAlloc(GMEM_MOVEABLE | GMEM_ZEROINIT, dwBytes);
                    // On allocation failure the method returns before any dialog, leaving
                    // APIReturn at 0.
                    if (hglbl == 0)
                    {
                        return;
                    }

                    // Locking turns the handle into the address placed in lpLogFont.
                    hMem = GlobalLock(hglbl);
                    if (hMem == 0)
                    {
                        return;
                    }

                    DestStruct = hMem;
                    SourceStruct = Lf;
                    // Copies the prepared LOGFONT into the locked block, so the dialog opens with
                    // the requested style already selected.
                    Marshal.StructureToPtr(Lf, new IntPtr(hMem), false);
                    object obj;
                    // SourceStruct still holds a boxed copy of Lf, so unboxing it here leaves Lf
                    // with the same values.
                    obj = SourceStruct;
                    dsCommonDialog.LOGFONT lOGFONT;
                    if (obj == null)
                    {
                        lOGFONT = logfont;
                    }
                    else
                    {
                        lOGFONT = (dsCommonDialog.LOGFONT)obj;
                    }

                    Lf = lOGFONT;
                    // DestStruct holds hMem boxed as an object, so converting it back yields the
                    // same address.
                    hMem = Conversions.ToInteger(DestStruct);
                    Cf.lpLogFont = hMem;
                    // Converts points to tenths of a point: 10 becomes 100.
                    Cf.iPointSize = this.lFontSize * 10;
                    Cf.flags = this.lFlags;
                    // The dialog blocks until closed. It returns 1 on OK and 0 on cancel, and
                    // fills the LOGFONT block and iPointSize on OK.
                    this.lApiReturn = CHOOSEFONT_Renamed(ref Cf);
                    switch (this.lApiReturn)
                    {
                        default:
                            // Any return other than 0 or 1 records the extended error code and
                            // leaves the font fields unchanged.
                            this.lExtendedError = CommDlgExtendedError();
                            return;
                        case 0:
                            if (this.bCancelError)
                            {
                                // With CancelError set, a cancelled font dialog raises VB error
                                // 32755.
                                Information.Err().Raise(32755, null, null, null, null);
                                return;
                            }

                            return;
                        case 1:
                            SourceStruct = Lf;
                            DestStruct = hMem;
                            // Reads back the LOGFONT the dialog wrote into the locked global
                            // block.
                            SourceStruct = Marshal.PtrToStructure(new IntPtr(hMem), typeof(dsCommonDialog.LOGFONT));
                            hMem = Conversions.ToInteger(DestStruct);
                            object obj2;
                            obj2 = SourceStruct;
                            dsCommonDialog.LOGFONT lOGFONT2;
                            if (obj2 == null)
                            {
                                lOGFONT2 = logfont;
                            }
                            else
                            {
                                lOGFONT2 = (dsCommonDialog.LOGFONT)obj2;
                            }

                            Lf = lOGFONT2;
                            // Weight 700 or more counts as bold. For example, 800 reads as bold
                            // and 400 does not.
                            if (Lf.lfWeight >= 700)
                            {
                                this.bFontBold = true;
                            }
                            else
                            {
                                this.bFontBold = false;
                            }

                            if (Lf.lfItalic == 1)
                            {
                                this.bFontItalic = true;
                            }
                            else
                            {
                                this.bFontItalic = false;
                            }

                            if (Lf.lfUnderline == 1)
                            {
                                this.bFontUnderline = true;
                            }
                            else
                            {
                                this.bFontUnderline = false;
                            }

                            if (Lf.lfStrikeOut == 1)
                            {
                                this.bFontStrikethru = true;
                            }
                            else
                            {
                                this.bFontStrikethru = false;
                            }

                            // Takes the face name from the byte array up to its first zero byte.
                            this.FontName = this.sByteArrayToString(ref Lf.lfFaceName);
                            // Converts tenths back to points with Math.Round's default
                            // round-half-to-even. 115 gives 11.5, which rounds to 12, and 125
                            // gives 12.5, which also rounds to 12.
                            this.lFontSize = (int)Math.Round(Cf.iPointSize / 10.0);
                            return;
                    }
                }
                catch (Exception ex)
                {
                    // Records the exception in VB Err and clears it again, so it does not
                    // propagate out of ShowFont.
                    ProjectData.SetProjectError(ex);
                    ProjectData.ClearProjectError();
                }
            }
        }

        /// <summary>
        /// Calls WinHelp with the HelpFile, HelpCommand and hdc fields, always passing 0 as the
        /// command's data argument.
        /// </summary>
        public void ShowHelp()
        {
            ProjectData.ClearProjectError();
            try
            {
                this.iAction = 6;
                this.lApiReturn = 0;
                this.lExtendedError = 0;
                int num;
                num = 0;
                // WinHelp returns nonzero on success.
                this.lApiReturn = WinHelp(this.lhdc, ref this.sHelpFile, this.lHelpCommand, num);
                int lApiReturn = this.lApiReturn;
                // ExtendedError is read from CommDlgExtendedError whichever way WinHelp returns.
                if (lApiReturn == 0)
                {
                    this.lExtendedError = CommDlgExtendedError();
                }
                else
                {
                    this.lExtendedError = CommDlgExtendedError();
                }
            }
            catch (Exception exception)
            {
                // Records and clears the exception, so ShowHelp never throws to its caller.
                ProjectData.SetProjectError(exception);
                ProjectData.ClearProjectError();
            }
        }

        public void ShowOpen()
        {
            // Action code 1 makes ShowFileDialog call GetOpenFileName.
            this.ShowFileDialog(1);
        }

        /// <summary>
        /// Shows the print dialog seeded from the page range, limits and copy count. On OK it
        /// copies the user's values back into those fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void ShowPrinter()
        {
            dsCommonDialog.PrintDlg Pd = new dsCommonDialog.PrintDlg();
            ProjectData.ClearProjectError();
            try
            {
                this.iAction = 5;
                this.lApiReturn = 0;
                this.lExtendedError = 0;
                // Structure size in bytes, which PrintDlg checks before doing anything else.
                Pd.lStructSize = Strings.Len(Pd);
                Pd.hdc = this.lhdc;
                Pd.flags = this.lFlags;
                // The narrowing casts below are checked. A FromPage of 40000, for example, throws
                // OverflowException before the dialog opens, the handler swallows it, and
                // APIReturn stays 0.
                checked
                {
                    Pd.nFromPage = (short)this.lFromPage;
                    Pd.nToPage = (short)this.lToPage;
                    Pd.nMinPage = (short)this.lMin;
                    Pd.nMaxPage = (short)this.lMax;
                    Pd.nCopies = (short)this.lCopies;
                    this.lApiReturn = PrintDlg_Renamed(ref Pd);
                    switch (this.lApiReturn)
                    {
                        default:
                            this.lExtendedError = CommDlgExtendedError();
                            break;

                        case 0:
                            // Without CancelError a cancel simply leaves every field as it was.
                            if (!this.bCancelError)
                            {
                                break;
                            }
                            Information.Err().Raise(32755, null, null, null, null);
                            break;

                        case 1:
                            // Widens the 16-bit values the dialog returned back into the int
                            // fields.
                            this.lFromPage = (int)Pd.nFromPage;
                            this.lToPage = (int)Pd.nToPage;
                            this.lMin = (int)Pd.nMinPage;
                            this.lMax = (int)Pd.nMaxPage;
                            this.lCopies = (int)Pd.nCopies;
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                // Records and clears the exception, so ShowPrinter does not throw to its caller.
                ProjectData.SetProjectError(exception);
                ProjectData.ClearProjectError();
            }
        }

        public void ShowSave()
        {
            // Action code 2 makes ShowFileDialog call GetSaveFileName.
            this.ShowFileDialog(2);
        }

        /// <summary>
        /// Returns the text before the first NUL, using InStr's 1-based position. "abc\0   " gives
        /// position 4, so Mid(1, 3) returns "abc". Input with no NUL is returned unchanged.
        /// </summary>
        private object sLeftOfNull(string sIn)
        {
            int NullPos;
            object objReturn;
            objReturn = sIn;
            NullPos = Strings.InStr(sIn, "\0");
            checked
            {
                if (NullPos > 0)
                {
                    objReturn = Strings.Mid(sIn, 1, NullPos - 1);
                }
                return objReturn;
            }
        }

        /// <summary>
        /// Turns each "|" into a NUL and adds one more NUL at the end. "Text|*.txt" becomes
        /// "Text\0*.txt\0", and string marshalling appends the final terminator to form the double
        /// NUL. Empty input yields "\0".
        /// </summary>
        private object sAPIFilter(ref object sIn)
        {
            int i;
            object sChar;
            string sFilter = "";
            checked
            {
                // Walks the string one character at a time, using 1-based Mid positions up to its
                // length.
                int loopTo = Strings.Len(sIn);
                for (i = 1; i <= loopTo; i++)
                {
                    sChar = Strings.Mid(Conversions.ToString(sIn), i, 1);
                    if (Operators.CompareString(Conversions.ToString(sChar), "|", false) == 0)
                    {
                        sFilter = sFilter + '\0';
                    }
                    else
                    {
                        sFilter = sFilter + Conversions.ToString(sChar);
                    }
                }

                sFilter += '\0';
                return sFilter;
            }
        }

        /// <summary>
        /// Builds a string from bytes up to the first zero, or from all bytes when none is zero,
        /// turning each byte into one character through Strings.Chr.
        /// </summary>
        private string sByteArrayToString(ref byte[] abBytes)
        {
            int i;
            int iChar;
            string sReturn;
            checked
            {
                sReturn = "";
                int loopTo = Information.UBound(abBytes, 1);
                for (i = Information.LBound(abBytes, 1); i <= loopTo; i++)
                {
                    iChar = abBytes[i];
                    if (iChar == 0)
                    {
                        break;
                    }

                    sReturn += Conversions.ToString(Strings.Chr(iChar));
                }

                return sReturn;
            }
        }

        /// <summary>
        /// Shared body of ShowOpen and ShowSave. It builds an OPENFILENAME from the fields, runs
        /// the dialog selected by iAction, and on OK stores the chosen path and title. Errors,
        /// including the cancel error, are raised again to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private void ShowFileDialog(short iAction)
        {
            checked
            {
                // This local shadows the MaxFileSize property and is the buffer length actually
                // used below.
                int MaxFileSize;
                string sFile;
                string sFileTitle;
                dsCommonDialog.OpenFilename Opfile = new dsCommonDialog.OpenFilename();
                ProjectData.ClearProjectError();
                try
                {
                    this.iAction = iAction;
                    this.lApiReturn = 0;
                    this.lExtendedError = 0;
                    Opfile.lStructSize = Strings.Len(Opfile);
                    Opfile.hwndOwner = this.lhdc;
                    object obj;
                    obj = this.sFilter;
                    // sAPIFilter takes its argument by reference, so the field is routed through
                    // obj and assigned back. sAPIFilter does not change obj, so sFilter keeps its
                    // pipe form.
                    string sAPIFilter = Conversions.ToString(RuntimeHelpers.GetObjectValue(this.sAPIFilter(ref obj)));
                    this.sFilter = Conversions.ToString(obj);
                    Opfile.lpstrFilter = sAPIFilter;
                    Opfile.iFilterIndex = this.iFilterIndex;
                    // Zero or negative MaxFileSize falls back to a 255-character buffer.
                    if (this.lMaxFileSize > 0)
                    {
                        MaxFileSize = this.lMaxFileSize;
                    }
                    else
                    {
                        MaxFileSize = 255;
                    }

                    // Pads with spaces to MaxFileSize - 1, cuts to that length and appends a NUL,
                    // giving exactly MaxFileSize characters. With 255, "a.txt" grows to 254
                    // characters plus the NUL, and any longer name is cut to 254.
                    sFile = this.sFileName;
                    while (Strings.Len(sFile) < MaxFileSize - 1)
                    {
                        sFile += ' ';
                    }

                    sFile = Strings.Mid(sFile, 1, MaxFileSize - 1);
                    sFile += '\0';
                    Opfile.lpstrFile = sFile;
                    // Otherwise nMaxFile keeps its default value of 0.
                    if (this.lMaxFileSize > 0)
                    {
                        Opfile.nMaxFile = this.lMaxFileSize;
                    }

                    // The title buffer is built the same way, and its length is passed in
                    // nMaxFileTitle.
                    sFileTitle = this.sFileTitle;
                    while (Strings.Len(sFileTitle) < MaxFileSize - 1)
                    {
                        sFileTitle += ' ';
                    }

                    sFileTitle = Strings.Mid(sFileTitle, 1, MaxFileSize - 1);
                    sFileTitle += '\0';
                    Opfile.lpstrFileTitle = sFileTitle;
                    Opfile.nMaxFileTitle = MaxFileSize;
                    Opfile.lpstrInitialDir = this.sInitDir;
                    Opfile.lpstrTitle = this.sDialogTitle;
                    Opfile.flags = this.lFlags;
                    Opfile.lpstrDefExt = this.sDefaultExt;
                    switch (iAction)
                    {
                        case 1:
                            {
                                this.lApiReturn = GetOpenFileName(ref Opfile);
                                break;
                            }

                        case 2:
                            {
                                this.lApiReturn = GetSaveFileName(ref Opfile);
                                break;
                            }

                        // Action codes other than 1 and 2 return without a dialog, leaving
                        // APIReturn at 0.
                        default:
                            return;
                    }

                    switch (this.lApiReturn)
                    {
                        default:
                            this.lExtendedError = CommDlgExtendedError();
                            break;

                        case 0:
                            if (!this.bCancelError)
                            {
                                break;
                            }
                            Information.Err().Raise(32755, null, null, null, null);
                            break;

                        case 1:
                            // The buffers come back padded, so only the text before the first NUL
                            // is kept.
                            this.sFileName = Conversions.ToString(this.sLeftOfNull(Opfile.lpstrFile));
                            this.sFileTitle = Conversions.ToString(this.sLeftOfNull(Opfile.lpstrFileTitle));
                            break;
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    // Raises the error again so it leaves this method. A cancel becomes error
                    // 32755 with its own source and a cancel description, and any other error
                    // keeps its number, source and description.
                    switch (Information.Err().Number)
                    {
                        case 32755:
                            {
                                Information.Err().Raise(32755, "zcAsiCommonDialog", "User Canceled Dialog");
                                break;
                            }

                        default:
                            {
                                Information.Err().Raise(Information.Err().Number, Information.Err().Source, Information.Err().Description);
                                break;
                            }
                    }

                    ProjectData.ClearProjectError();
                }
            }
        }

        private void Class_Initialize_Renamed()
        {
            // Default file name buffer length used by ShowFileDialog.
            this.lMaxFileSize = 255;
        }

        public dsCommonDialog()
        {
            // The constructor only sets the default buffer length, and all other settings start at
            // their type defaults.
            this.Class_Initialize_Renamed();
        }
    }
}
