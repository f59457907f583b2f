/*
 * Runs a stored-procedure query for video requests within a date range and status, then replays
 * the rows to subscribers as events. NumberOfRows must run first: it builds the SQL, stores the
 * recordset in recRequest and the row count in mlNumberOfRows, and both fields are what GetData
 * reads. GetData walks the stored rows, turns null fields into empty strings, maps numeric status
 * codes to text, and raises VideoRequest once per row and then VideoRequestDone once. The query
 * only runs when both dates parse and the connection object reports itself valid.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ADODB;
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace dalteVia
{
    [ProgId("dsVideoRequest_NET.dsVideoRequest")]
    public class dsVideoRequest
    {

        public delegate void VideoRequestDoneEventHandler();
        /// <summary>
        /// Backing delegate for VideoRequestDone; it is null while nobody is subscribed, which is
        /// why every raise checks it first.
        /// </summary>
        private VideoRequestDoneEventHandler VideoRequestDoneEvent;

        public delegate void VideoRequestEventHandler(object VideoFileName, string MediaLabel, string Status, string RequestTime, string ResponseTime, string Requestor, string RequestComputer, string ComputerIP);
        private VideoRequestEventHandler VideoRequestEvent;
        /// <summary>
        /// Set by NumberOfRows and read by GetData; a call to NumberOfRows with bad input leaves
        /// the previous recordset here.
        /// </summary>
        ADODB.Recordset recRequest;
        /// <summary>
        /// Reset to 0 at the start of every NumberOfRows call; GetData skips the row loop whenever
        /// it is 0.
        /// </summary>
        int mlNumberOfRows;
        clsMyConnection mobjMyConnection;


        public event VideoRequestDoneEventHandler VideoRequestDone
        {
            // Raises the event (synchronized access)
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // The Synchronized attribute makes this accessor lock on the instance, so
                // concurrent subscribes and unsubscribes from different threads cannot drop a
                // handler.
                VideoRequestDoneEvent += value;
            }
            // Raises the event (synchronized access)
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                VideoRequestDoneEvent -= value;
            }
        }

        public event VideoRequestEventHandler VideoRequest
        {
            // Raises the event (synchronized access)
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Same locking as the VideoRequestDone accessors, applied to the per-row event.
                VideoRequestEvent += value;
            }
            // Raises the event (synchronized access)
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                VideoRequestEvent -= value;
            }
        }

        /// <summary>
        /// Reads from the current recordset position to EOF, so it depends on NumberOfRows or the
        /// MoveFirst at the end of a previous call having left the cursor on the first row.
        /// </summary>
        public void GetData()
        {
            string ComputerIP;
            string RequestComputer;
            string Requestor;
            string MediaLabel;
            string ResponseTime;
            string RequestTime;
            string Status;
            string VideoFileName;
            string tStatus;

            // A count of 0 covers both an empty result and NumberOfRows never having succeeded; in
            // either case no row events fire, but VideoRequestDone still does.
            if (mlNumberOfRows > 0)
            {
                //32816 Don't use MoveFirst since this is MSDataShape and not an actual recordset

                var tempForEach = recRequest;

                while (!tempForEach.EOF)
                {
                    VideoFileName = "";
                    MediaLabel = "";
                    Status = "";
                    ResponseTime = "";
                    RequestTime = "";
                    Requestor = "";
                    RequestComputer = "";
                    ComputerIP = "";
                    tStatus = "";

                    // Each column follows the same rule: DBNull becomes "", and any other value is
                    // converted to a string and trimmed, so handlers never receive null.
                    if (Information.IsDBNull(RuntimeHelpers.GetObjectValue(tempForEach.Fields["VideoFileName"].Value)))
                    {
                        VideoFileName = (Strings.Trim(""));
                    }
                    else
                    {
                        VideoFileName = (Strings.Trim(Conversions.ToString(tempForEach.Fields["VideoFileName"].Value)));
                    }

                    if (Information.IsDBNull(RuntimeHelpers.GetObjectValue(tempForEach.Fields["TapeVolLabel"].Value)))
                    {
                        MediaLabel = (Strings.Trim(""));
                    }
                    else
                    {
                        MediaLabel = (Strings.Trim(Conversions.ToString(tempForEach.Fields["TapeVolLabel"].Value)));
                    }

                    if (Information.IsDBNull(RuntimeHelpers.GetObjectValue(tempForEach.Fields["RequestTime"].Value)))
                    {
                        RequestTime = (Strings.Trim(""));
                    }
                    else
                    {
                        RequestTime = (Strings.Trim(Conversions.ToString(tempForEach.Fields["RequestTime"].Value)));
                    }

                    if (Information.IsDBNull(RuntimeHelpers.GetObjectValue(tempForEach.Fields["ResponseTime"].Value)))
                    {
                        ResponseTime = (Strings.Trim(""));
                    }
                    else
                    {
                        ResponseTime = (Strings.Trim(Conversions.ToString(tempForEach.Fields["ResponseTime"].Value)));
                    }

                    if (Information.IsDBNull(RuntimeHelpers.GetObjectValue(tempForEach.Fields["RequestorName"].Value)))
                    {
                        Requestor = (Strings.Trim(""));
                    }
                    else
                    {
                        Requestor = (Strings.Trim(Conversions.ToString(tempForEach.Fields["RequestorName"].Value)));
                    }

                    if (Information.IsDBNull(RuntimeHelpers.GetObjectValue(tempForEach.Fields["RequestorComputer"].Value)))
                    {
                        RequestComputer = (Strings.Trim(""));
                    }
                    else
                    {
                        RequestComputer = (Strings.Trim(Conversions.ToString(tempForEach.Fields["RequestorComputer"].Value)));
                    }

                    if (Information.IsDBNull(RuntimeHelpers.GetObjectValue(tempForEach.Fields["RequestorComputerIP"].Value)))
                    {
                        ComputerIP = (Strings.Trim(""));
                    }
                    else
                    {
                        ComputerIP = (Strings.Trim(Conversions.ToString(tempForEach.Fields["RequestorComputerIP"].Value)));
                    }

                    if (Information.IsDBNull(RuntimeHelpers.GetObjectValue(tempForEach.Fields["RequestStatus"].Value)))
                    {
                        tStatus = (Strings.Trim(""));
                    }
                    else
                    {
                        tStatus = (Strings.Trim(Conversions.ToString(tempForEach.Fields["RequestStatus"].Value)));
                    }

                    // 12303 & 12304 Added Media Unavailable correction.  12304 is Printer.  Could not test since no errors to check with.
                    string _tempselect_1 = tStatus;
                    // The comparison is binary and uses the trimmed value, so " 2 " maps to
                    // "Complete". An empty status becomes "UNKNOWN", and an unlisted code such as
                    // "7" is passed through unchanged as "7".
                    if (Operators.CompareString(_tempselect_1, "", false) == 0)
                    {
                        Status = "UNKNOWN";
                    }
                    else if (Operators.CompareString(_tempselect_1, "0", false) == 0)
                    {
                        Status = "New";
                    }
                    else if (Operators.CompareString(_tempselect_1, "2", false) == 0)
                    {
                        Status = "Complete";
                    }
                    else if (Operators.CompareString(_tempselect_1, "12", false) == 0)
                    {
                        Status = "File Not Found";
                    }
                    else if (Operators.CompareString(_tempselect_1, "13", false) == 0)
                    {
                        Status = "Media Unavailable";
                    }
                    else if (Operators.CompareString(_tempselect_1, "1", false) == 0)
                    {
                        Status = "Pending";
                    }
                    else if (Operators.CompareString(_tempselect_1, "10", false) == 0)
                    {
                        Status = "Copy Failed";
                        // 32408 - Additional statuses identified
                    }
                    else if (Operators.CompareString(_tempselect_1, "11", false) == 0)
                    {
                        Status = "Not Enough Space";
                    }
                    else
                    {
                        Status = tStatus;
                    }

                    // Handlers run synchronously inside the loop, so a slow handler delays the
                    // move to the next row.
                    if (VideoRequestEvent != null)
                    {
                        VideoRequestEvent(VideoFileName, MediaLabel, Status, RequestTime, ResponseTime, Requestor, RequestComputer, ComputerIP);
                    }


                    tempForEach.MoveNext();
                }

                // Rewinding lets a second GetData call replay the same rows. Only the local alias
                // is cleared here; recRequest still holds the recordset.
                tempForEach.MoveFirst();
                tempForEach = null;

            }

            // Raised after the loop, or straight away when there are no rows, so subscribers can
            // always rely on getting one completion signal.
            if (VideoRequestDoneEvent != null)
            {
                VideoRequestDoneEvent();
            }
        }

        /// <summary>
        /// Returns the row count boxed as an object. The ref arguments are only read; FixQuotes
        /// returns a new string, so the caller's StartDate and EndDate stay unchanged.
        /// </summary>
        public object NumberOfRows(ref string StartDate, ref string EndDate, ref short Status)
        {
            object returnValue;
            string SQLString;

            mlNumberOfRows = 0;

            // The non-short-circuit & means ConnectionInfoValid is evaluated even when a date
            // fails IsDate. On any failure the method returns 0 without querying.
            if (Information.IsDate(StartDate) & Information.IsDate(EndDate) & ConnectionInfoValid())
            {
                if (recRequest != null)
                {
                    recRequest = null;
                }

                // FixQuotes doubles each single quote, so an input such as O'Neil becomes O''Neil
                // and stays inside the quoted literal. Status is appended unquoted, so a value of
                // 3 ends the string with ", 3".
                SQLString = "sp_VideoRequest '" + modMain.FixQuotes(StartDate) + "', '" + modMain.FixQuotes(EndDate) + "', " + Conversions.ToString(Status);
                //32816 Setting the Cursor location to Client Side so that the recorset is disconnected. - Continue to used MSDataShape Driver.
                recRequest = mobjMyConnection.GetRecordsetFromSQL(ref SQLString);

                // EOF right after opening means the result has no rows, so MoveFirst and MoveLast,
                // which would fail on an empty set, are skipped.
                if (recRequest.EOF)
                {
                    mlNumberOfRows = 0;
                }
                else
                {
                    // Moving to the last row makes the provider reach every row, so RecordCount
                    // reports the full total. The final MoveFirst then leaves the cursor where
                    // GetData expects it.
                    recRequest.MoveFirst();
                    recRequest.MoveLast();
                    recRequest.MoveFirst();
                    mlNumberOfRows = recRequest.RecordCount;
                }

            }

            returnValue = mlNumberOfRows;
            return returnValue;
        }

        /// <summary>
        /// Returns the connection created in the constructor; whether NumberOfRows can query
        /// depends on this object's ConnectionInfoValid.
        /// </summary>
        public clsMyConnection ConnectionInfo
        {
            get
            {
                return mobjMyConnection;
            }
        }

        /// <summary>
        /// Treats a missing connection object as invalid instead of letting a null call throw, and
        /// otherwise defers to the connection's own check.
        /// </summary>
        private bool ConnectionInfoValid()
        {
            bool returnValue;

            if (mobjMyConnection == null)
            {
                returnValue = false;
            }
            else
            {
                returnValue = mobjMyConnection.ConnectionInfoValid();
            }

            return returnValue;
        }

        /// <summary>
        /// Called only from the constructor, so every instance starts with its own connection
        /// object and a zero row count.
        /// </summary>
        private void Class_Initialize_Renamed()
        {
            mobjMyConnection = new clsMyConnection();
            mlNumberOfRows = 0;
        }

        public dsVideoRequest() : base()
        {
            Class_Initialize_Renamed();
        }
    }
}
