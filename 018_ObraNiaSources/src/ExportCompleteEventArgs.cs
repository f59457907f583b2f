/*
 * Wraps an ExportCompleteStatus in an EventArgs subclass, set once by the constructor and read
 * through ExportStatus.
 */
using System;
namespace ObraNia.Sources
{
    public class ExportCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// Assigned only in the constructor; ExportStatus has no setter.
        /// </summary>
        private ExportCompleteStatus _exportStatus;

        public ExportCompleteEventArgs(ExportCompleteStatus exportStatus)
        {
            _exportStatus = exportStatus;
        }

        /// <summary>
        /// The status of the export
        /// </summary>
        public ExportCompleteStatus ExportStatus
        {
            get { return _exportStatus; }
        }
    }
}
