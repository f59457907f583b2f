/*
 * Internal contract for an entry holding a search time range as start and end DateTime values,
 * plus a format string. All three can be read and written.
 */
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Integral.Common.Utility;
using Integral.ErrorHandler;
using Dranetia.UniversalKeyboard;
using System;
using System.Drawing.Text;
using System.IO.Compression;
using System.Timers;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.Windows;

namespace Syraro.Tasks
{
    internal interface ISearchTimeEntry
    {
        string TimeFormat { get; set; }
        DateTime TimeStart { get; set; }
        DateTime TimeEnd { get; set; }
    }
}
