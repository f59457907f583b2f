/*
 * Loads tape rows from the sp_TapeInfo stored procedure and reports each one through the
 * TapeRecords event, followed by one TapeRecordsDone event. Reading NumberOfRows runs the query
 * and caches the recordset and its count, and GetData only triggers that query when the cached
 * count is zero. For each row GetData reconciles the two media-label columns, builds a status text
 * from the mount, library and availability flags, derives a format text from the label change
 * date, and groups the total space figure before raising the event.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Compatibility.VB6;
using Microsoft.VisualBasic.CompilerServices;

namespace dalteVia
{
    [ProgId("dsTapeDetail_NET.dsTapeDetail")]
    public class dsTapeDetail
    {
        private ADODB.Recordset mrecTapeDetails;
        private int mlNumberOfRows;
        private clsMyConnection mobjMyConnection;

        public delegate void TapeRecordsDoneEventHandler();
        public delegate void TapeRecordsEventHandler(string MediaLabel, string Status, string Formated, string Files, string MostRecent, string OldestFile, string TotalSpaceMB);

        public event TapeRecordsEventHandler TapeRecords;
        public event TapeRecordsDoneEventHandler TapeRecordsDone;

        public dsTapeDetail()
        {
            Class_Initialize_Renamed();
        }

        public void GetData()
        {
            int rowCount;
            // Once a non-empty result is cached, later calls replay it without querying; reading
            // NumberOfRows refreshes it.
            if (mlNumberOfRows == 0)
            {
                rowCount = NumberOfRows;
            }
            else
            {
                rowCount = mlNumberOfRows;
            }

            if (rowCount > 0)
            {
                ADODB.Recordset records = mrecTapeDetails;
                // Rewinds first, so a second call replays the loaded rows.
                records.MoveFirst();
                while (!records.EOF)
                {
                    string mediaLabel = "";
                    string formated = "";
                    string status = "";
                    string files = "";
                    string value;

                    // The two label columns carry marker texts when a tape is known to only one
                    // side: "NOT_IN_VideoArchive" takes the label from AM_MediaLabel with a file
                    // count of "0", while "NOT_IN_ArchiveMedia" keeps the VA label and marks both
                    // status and format as "MISSING".
                    value = FieldText(records, "VA_MediaLabel", "");
                    if (value == "NOT_IN_VideoArchive")
                    {
                        mediaLabel = FieldText(records, "AM_MediaLabel", "");
                        files = "0";
                    }
                    else
                    {
                        value = FieldText(records, "AM_MediaLabel", "");
                        if (value == "NOT_IN_ArchiveMedia")
                        {
                            mediaLabel = FieldText(records, "VA_MediaLabel", "");
                            files = FieldText(records, "NumOfVideoFiles", "");
                            formated = "MISSING";
                            status = "MISSING";
                        }
                        else
                        {
                            // Known to both sides: the VA label and its video file count are used,
                            // and status and format are worked out below.
                            mediaLabel = FieldText(records, "VA_MediaLabel", "");
                            files = FieldText(records, "NumOfVideoFiles", "");
                        }
                    }

                    // Status joins a location part and an availability part; e.g. Mounted "0",
                    // InLibrary "True" and Available "1" give "InLibrary/Available". Mounted takes
                    // precedence over InLibrary when both are true.
                    if (status != "MISSING")
                    {
                        value = FieldText(records, "Mounted", "");
                        if (IsTrue(value))
                        {
                            status = "Mounted";
                        }
                        else
                        {
                            value = FieldText(records, "InLibrary", "");
                            if (IsTrue(value))
                            {
                                status = "InLibrary";
                            }
                            else
                            {
                                status = "Not InLibrary";
                            }
                        }

                        value = FieldText(records, "Available", "");
                        if (IsTrue(value))
                        {
                            status += "/Available";
                        }
                        else
                        {
                            status += "/Full";
                        }
                    }

                    // A date whose year is before 1980 is shown as "NO" and a later one is passed
                    // on as its text; a null column becomes "" and so "UNKNOWN", as does any
                    // non-date text.
                    if (formated != "MISSING")
                    {
                        value = FieldText(records, "LabelChangeDate", "");
                        if (Information.IsDate(value))
                        {
                            if (DateAndTime.Year(Conversions.ToDate(value)) < 1980)
                            {
                                formated = "NO";
                            }
                            else
                            {
                                formated = value;
                            }
                        }
                        else
                        {
                            formated = "UNKNOWN";
                        }
                    }

                    string mostRecent = FieldText(records, "MostRecentFile", "");
                    string oldestFile = FieldText(records, "OldestFile", "");
                    // Null defaults to "0", which formats as "0"; numeric text is grouped, e.g.
                    // 20480 gives "20,480".
                    string totalSpaceMB = FieldText(records, "TotalSpaceMB", "0");

                    if (Information.IsNumeric(totalSpaceMB))
                    {
                        totalSpaceMB = FormatNumber(totalSpaceMB);
                    }
                    else
                    {
                        totalSpaceMB = "0";
                    }

                    // Copying the delegate to a local first keeps a handler removed mid-call from
                    // causing a null invocation.
                    TapeRecordsEventHandler handler = TapeRecords;
                    if (handler != null)
                    {
                        handler(mediaLabel, status, formated, files, mostRecent, oldestFile, totalSpaceMB);
                    }
                    records.MoveNext();
                }
                records = null;
            }

            // Raised on every call, even when no rows were reported or the connection was not
            // valid.
            TapeRecordsDoneEventHandler doneHandler = TapeRecordsDone;
            if (doneHandler != null)
            {
                doneHandler();
            }
        }

        /// <summary>
        /// Re-runs the stored procedure on every read and replaces the cached recordset and count;
        /// with a missing or invalid connection nothing is queried and the previous count is
        /// returned.
        /// </summary>
        public int NumberOfRows
        {
            get
            {
                if (ConnectionInfoValid())
                {
                    if (mrecTapeDetails != null)
                    {
                        mrecTapeDetails = null;
                    }
                    string sql = "sp_TapeInfo";
                    mrecTapeDetails = mobjMyConnection.GetRecordsetFromSQL(ref sql);
                    ADODB.Recordset records = mrecTapeDetails;
                    if (records.EOF)
                    {
                        mlNumberOfRows = 0;
                    }
                    else
                    {
                        // Going to the last row lets ADO know the full row count before
                        // RecordCount is read; the cursor is then rewound.
                        records.MoveFirst();
                        records.MoveLast();
                        records.MoveFirst();
                        mlNumberOfRows = records.RecordCount;
                    }
                    records = null;
                }
                return mlNumberOfRows;
            }
        }

        /// <summary>
        /// Returns the same connection object that GetData and NumberOfRows query through, so
        /// changes made on it apply to the next query.
        /// </summary>
        public clsMyConnection ConnectionInfo
        {
            get
            {
                return mobjMyConnection;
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

        private void Class_Initialize_Renamed()
        {
            mobjMyConnection = new clsMyConnection();
            mlNumberOfRows = 0;
        }

        /// <summary>
        /// Only the exact texts "True" and "1" count as true; "true", "-1" or an empty value are
        /// false.
        /// </summary>
        private static bool IsTrue(string value)
        {
            return value == "True" | value == "1";
        }

        /// <summary>
        /// Reads a column by name and trims it; a database null yields the caller's default
        /// instead.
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

        /// <summary>
        /// Throws if the text does not fit an int, e.g. a value above 2,147,483,647.
        /// </summary>
        private static string FormatNumber(string text)
        {
            int value = Conversions.ToInteger(text);
            return Support.Format(Conversions.ToString(value), "###,###,##0", FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
        }
    }
}
