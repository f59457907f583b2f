/*
 * Holds the per-system state for a DS database connection: the connection wrapper, its integral
 * system, a string-to-int Guids map and per-key zone data. ZoneInfo records the cameras associated
 * with a zone.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Integral.Common.Persistence;
using ObraNia.Sources;
using dalteVia;

namespace Syraro.Alarms
{
    public class DSConnection
    {
        public DSConnection()
        {
            Guids = new Dictionary<string, int>();
            IntegralSystem = null;
            ZoneInfo = new Dictionary<string, ZoneInfo>();
        }

        public clsMyConnection Connection { get; set; }
        public IIntegralSystem IntegralSystem { get; set; }
        /// <summary>
        /// False when no connection wrapper is set; otherwise true only while the underlying
        /// SqlConnection is Open.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                if (Connection == null) return false;

                return SqlConnection.State == System.Data.ConnectionState.Open;
            }
        }
        public Dictionary<string, int> Guids { get; set; }
        public Dictionary<string, ZoneInfo> ZoneInfo { get; set; }
        /// <summary>
        /// Reaches the connection through a temporary command from the wrapper. Only the command is
        /// disposed by the using block.
        /// </summary>
        public SqlConnection SqlConnection
        {
            get
            {
                using (SqlCommand c = Connection.CreateSqlCommand())
                {
                    return c.Connection;
                }
            }
        }
    }
    
    public struct ZoneInfo
    {
        public List<ICamera> AssociatedCams;
        public ZoneInfo(List<ICamera> associatedCams)
        {
            AssociatedCams = associatedCams;
        }
        
        /// <summary>
        /// True only for a non-null, non-empty camera list.
        /// </summary>
        public bool HasAssocCameras()
        {
            return AssociatedCams != null && AssociatedCams.Count > 0;
        }
    }
}
