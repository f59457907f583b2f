/*
 * Runs the sp_TapeSummary stored procedure and reports its totals through a single SummaryData
 * event. GetData copies each row's columns into fields, formatting the counts and sizes with
 * thousands grouping, so with several rows the last one wins. Nothing is cached between calls, and
 * the event is raised on every call, even when the connection is invalid or no row comes back, in
 * which case it carries whatever the fields held before.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Compatibility.VB6;
using Microsoft.VisualBasic.CompilerServices;

namespace dalteVia
{
    [ProgId("dsTapeSummary_NET.dsTapeSummary")]
    public class dsTapeSummary
    {
        private bool mbHaveData;
        private string msAsOf;
        private string msArchivedFiles;
        private string msLeftToArchive;
        private string msTotalFiles;
        private string msTotalSize;
        private string msArchiveSize;
        private clsMyConnection mobjMyConnection;

        public delegate void SummaryDataEventHandler(string AsOf, string ArchivedFiles, string LeftToArchive, string TotalFiles, string TotalSize, string ArchiveSize);

        public event SummaryDataEventHandler SummaryData;

        public dsTapeSummary()
        {
            Class_Initialize_Renamed();
        }

        public void GetData()
        {
            string sql = "sp_TapeSummary";
            if (ConnectionInfoValid())
            {
                ADODB.Recordset records = mobjMyConnection.GetRecordsetFromSQL(ref sql);
                // Each row overwrites all six fields, so only the last row's values reach the
                // event.
                while (!records.EOF)
                {
                    msAsOf = FieldText(records, "AsOf", "");
                    msArchivedFiles = FormatCount(FieldText(records, "ArchivedFiles", "0"));
                    msLeftToArchive = FormatCount(FieldText(records, "LeftToArchive", "0"));
                    msTotalFiles = FormatCount(FieldText(records, "TotalFiles", "0"));
                    msTotalSize = FormatCount(FieldText(records, "TotalSize", "0"));
                    msArchiveSize = FormatCount(FieldText(records, "ArchiveSize", "0"));
                    records.MoveNext();
                }
                records = null;
            }

            // Sends the values from the last row read by this or an earlier call, or the initial
            // field values if no row has ever been read.
            SummaryDataEventHandler handler = SummaryData;
            if (handler != null)
            {
                handler(msAsOf, msArchivedFiles, msLeftToArchive, msTotalFiles, msTotalSize, msArchiveSize);
            }
        }

        /// <summary>
        /// Returns the shared connection object that GetData queries through, so changes made on it
        /// apply to the next query.
        /// </summary>
        public clsMyConnection ConnectionInfo
        {
            get
            {
                clsMyConnection connection = mobjMyConnection;
                mbHaveData = false;
                return connection;
            }
        }

        private bool ConnectionInfoValid()
        {
            if (mobjMyConnection == null)
            {
                return false;
            }
            return mobjMyConnection.ConnectionInfoValid();
        }

        /// <summary>
        /// Only four of the text fields start as empty strings; msTotalSize and msArchiveSize stay
        /// null until a row is read.
        /// </summary>
        private void Class_Initialize_Renamed()
        {
            mobjMyConnection = new clsMyConnection();
            mbHaveData = false;
            msAsOf = "";
            msArchivedFiles = "";
            msLeftToArchive = "";
            msTotalFiles = "";
        }

        /// <summary>
        /// Reads a column by name and trims it; a database null yields the given default, which
        /// FormatCount then turns into a number text.
        /// </summary>
        private static string FieldText(ADODB.Recordset records, string fieldName, string nullText)
        {
            object value = records.Fields[fieldName].Value;
            if (Information.IsDBNull(value))
            {
                return Strings.Trim(nullText);
            }
            return Strings.Trim(Conversions.ToString(value));
        }

        private static string FormatCount(string text)
        {
            // Non-numeric or null-defaulted text gives "0"; numeric text is converted to long with
            // thousands grouping, so 98765 gives "98,765".
            if (Information.IsNumeric(text))
            {
                // Throws if the numeric text does not fit a long or has a fraction.
                long value = Conversions.ToLong(text);
                return Support.Format(Conversions.ToString(value), "###,###,##0", FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            }
            return Conversions.ToString(0);
        }
    }
}
