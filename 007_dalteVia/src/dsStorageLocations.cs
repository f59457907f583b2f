/*
 * Loads storage-location rows from the sp_StorageLocationAnalysis stored procedure and hands them
 * to listeners one row at a time through events. Reading NumberOfRows runs the query and caches
 * both the recordset and its row count in fields. GetData runs that query only when the cached
 * count is zero, then walks the cached recordset and raises StorageLocalDetail once per row with
 * trimmed text values. StorageLocalDetailDone is raised at the end of every GetData call,
 * including when there are no rows or the connection is not valid.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Compatibility.VB6;
using Microsoft.VisualBasic.CompilerServices;

namespace dalteVia
{
    [ProgId("dsStorageLocations_NET.dsStorageLocations")]
    public class dsStorageLocations
    {
        /// <summary>
        /// Cached row count from the last query; zero makes GetData query again, while a nonzero
        /// count makes it reuse the recordset already held.
        /// </summary>
        private int mlNumberOfRows;
        private ADODB.Recordset mrecStorageLocal;
        private clsMyConnection mobjMyConnection;

        public delegate void StorageLocalDetailDoneEventHandler();
        public delegate void StorageLocalDetailEventHandler(string VAUName, string FilePath, string FileSize, string OldestFile, string RecentFile, string NumFiles);

        public event StorageLocalDetailEventHandler StorageLocalDetail;
        public event StorageLocalDetailDoneEventHandler StorageLocalDetailDone;

        public dsStorageLocations()
        {
            Class_Initialize_Renamed();
        }

        public void GetData()
        {
            int rowCount;
            // Once a non-empty result has been loaded, later calls skip the database and replay
            // the same rows; reading NumberOfRows is what refreshes them.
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
                ADODB.Recordset records = mrecStorageLocal;
                // The cursor is returned to the first row, so a second call on the same loaded
                // recordset walks every row again.
                records.MoveFirst();
                while (!records.EOF)
                {
                    string vauName = FieldText(records, "ComputerName", "");
                    string filePath = FieldText(records, "FilePath", "");
                    string oldestFile = FieldText(records, "OldestFile", "");
                    string recentFile = FieldText(records, "MostRecentFile", "");
                    string numFiles = FieldText(records, "NumOfFiles", "0");
                    // A null value defaults to "-1", which the check below reports as "Recording".
                    string fileSize = FieldText(records, "NumOfFiles", "-1");

                    // Numeric text other than -1 is grouped by FormatNumber, e.g. 1234567 gives
                    // "1,234,567"; anything non-numeric, including an empty string, becomes "0".
                    if (Information.IsNumeric(fileSize))
                    {
                        if (Strings.Trim(fileSize) == "-1")
                        {
                            fileSize = "Recording";
                        }
                        else
                        {
                            fileSize = FormatNumber(fileSize);
                        }
                    }
                    else
                    {
                        fileSize = "0";
                    }

                    // Copying the delegate to a local before the null check means a handler
                    // removed between the check and the call cannot cause a null invocation.
                    StorageLocalDetailEventHandler handler = StorageLocalDetail;
                    if (handler != null)
                    {
                        handler(vauName, filePath, fileSize, oldestFile, recentFile, numFiles);
                    }
                    records.MoveNext();
                }
                records = null;
            }

            // Raised after the loop whether or not any rows were reported, so listeners always get
            // an end signal.
            StorageLocalDetailDoneEventHandler doneHandler = StorageLocalDetailDone;
            if (doneHandler != null)
            {
                doneHandler();
            }
        }

        /// <summary>
        /// Each read re-runs the stored procedure and replaces the cached recordset and count, so
        /// it has side effects; with a missing or invalid connection nothing is queried and the
        /// previous count is returned.
        /// </summary>
        public int NumberOfRows
        {
            get
            {
                if (ConnectionInfoValid())
                {
                    if (mrecStorageLocal != null)
                    {
                        mrecStorageLocal = null;
                    }
                    string sql = "sp_StorageLocationAnalysis";
                    mrecStorageLocal = mobjMyConnection.GetRecordsetFromSQL(ref sql);
                    ADODB.Recordset records = mrecStorageLocal;
                    if (records.EOF)
                    {
                        mlNumberOfRows = 0;
                    }
                    else
                    {
                        // Moving to the last row lets ADO know how many rows exist before
                        // RecordCount is read, and the cursor is then put back at the start.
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
        /// False when no connection object exists; otherwise the connection's own check decides.
        /// </summary>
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
        /// Reads a column by name and trims it; a database null yields the given default instead,
        /// so each caller decides what a missing value means.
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
