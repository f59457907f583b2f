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
    /// Raised when a setting change needs a restart; mainInstruction holds the text to show the
    /// user.
    /// </summary>
    public delegate void InformRestartHandler(object sender, string mainInstruction);
}
