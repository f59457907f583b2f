/*
 * Holds one video export: its source, format, time range, progress, size and storage locations.
 * Clone keeps the memberwise copy as it is, since every member is a string, int or DateTime.
 */
using System;

namespace DSEntities.Models
{
    public class DsExport : DsEntity<DsExport>
    {
        public string Location { get; set; }

        public string ExportLocation { get; set; }

        public string ExportLocationTemp { get; set; }

        public string Comment { get; set; }

        public string SourceId { get; set; }

        public string SourceName { get; set; }

        public string Format { get; set; }

        public string ExportId { get; set; }

        // Percent Complete when ready for download.
        public int PercentComplete { get; set; }

        public int SizeInKb { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        protected override DsExport Clone(DsExport shallow)
        {
            return shallow;
        }
    }
}
