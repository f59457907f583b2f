using System;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Utilities;
using Integral.Common.Interfaces.Cameras;
using Integral.Common.IPCameras.IPFrameGrabber;
using Integral.Common.Persistence;
using Integral.Common.Server.FDDS;
using Integral.Common.Server.Search.FDDS;
using Integral.Common.Sources.PTZ;
using Integral.Common.Sources.UI.Controls;
using Syraro.Timers;

namespace Syraro.Tasks.Setup.Settings
{
    /// <summary>
    /// Reports a status message along with a TimeSpan.
    /// </summary>
    public delegate void StatusUpdateHandler(object sender, string info, TimeSpan ts);
}
