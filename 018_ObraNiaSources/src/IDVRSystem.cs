/*
 * Contract for a connectable recording system. It combines a network endpoint, a remote system and
 * disposal, and it exposes recorders, the local recorder, a data source, render groups, user
 * rights and configuration parameters. It also offers a recorded-history query over a time range
 * and a set of cameras, a Refresh method, and a video status change event.
 */
using System;
using System.Collections.Generic;

namespace ObraNia.Sources
{
    public interface IDVRSystem : INetworkEndpoint, IRemoteSystem, IDisposable
    {
        string LastError { get; set; }
        string Name { get; set; }
        SystemType SystemType { get; }
        RecorderCollection Recorders { get; }
        IRecorder LocalRecorder { get; }
        IDataSource DataSource { get; }
        IList<RenderGroup> Groups { get; }
        UserRightCollection UserRights { get; }
        ConfigParamCollection ConfigParams { get; }
        bool UseWindowsAuth { get; set; }

        RecordedVideoBlock[] GetRecordedHistory(DateTime timeStart, DateTime timeEnd, CameraCollection cameras, int blkGranularitySecs = 0);
        void Refresh();

        event EventHandler VideoStatusChanged;
    }
}
