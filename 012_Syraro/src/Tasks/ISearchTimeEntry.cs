using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.IPCameras.IPFrameGrabber;
using Integral.Common.Persistence;
using Integral.Common.Sources.UI.Controls;
using Integral.Common.Utility;
using Integral.ErrorHandler;
using later_dsServers;
using Dranetia.Common.Media.LegacyExportFormats;
using Dranetia.Common.Sources.Audio;
using Dranetia.UniversalKeyboard;
using System;
using System.Drawing.Text;
using System.IO.Compression;
using System.Timers;
using System.Xml.Schema;
using System.Xml.Serialization;
using ObraNia.Utilities;
using Size = DXSharp.Size;
using Syraro.Tasks.Search.Controllers.Searchers;
using Rectangle = DXSharp.Rectangle;
using System.Windows.Controls;
using System.Windows;
using Syraro.Tasks.Search.Search_Info;

namespace Syraro.Tasks
{
    /// <summary>
    /// A search time window with a display format; TimeStart is meant to come before TimeEnd,
    /// though nothing here enforces that.
    /// </summary>
    internal interface ISearchTimeEntry
    {
        string TimeFormat { get; set; }
        DateTime TimeStart { get; set; }
        DateTime TimeEnd { get; set; }
    }
}
