using System;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports.Data
{
    /// <summary>
    /// The system to query and the time window of a query.
    /// </summary>
    internal class QueryInfo
    {
        public DSSystem DsSystem { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }
    }
}
