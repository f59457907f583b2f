/*
 * Reads the ErrorLog table through a clsMyConnection and hands results back one row at a time
 * through events rather than through return values. GetErrorLogRecords builds a SELECT from the
 * date range, the optional computer and user filters and the SortBy column. It raises QueryDone,
 * then ErrorLogRecords for each row, then ErrorLogRecordsDone. ErrorLogSummaryCount runs three
 * grouped count queries over the date range and caches their recordsets, and GetErrorLogSummary
 * replays those cached rows as ErrorLogSummary events. Changing FromDate or ToDate drops that
 * cache, and the Continue_Renamed flag lets a listener stop a row loop early.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using ADODB;
using System.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;


namespace dalteVia
{
    /// <summary>
    /// The ProgId attribute gives COM clients a name under which they can create this class.
    /// </summary>
    [ProgId("dsErrorLog_NET.dsErrorLog")]
    public class dsErrorLog
    {
        //*****************************************************************
        //*   This class returns ErrorLog information either in        *
        //*      a summary form, listing the Computer or                *
        //*      the User that have the most number of errors,         *
        //*      or, in a detail form.  It returns the records          *
        //*      without filtering or manipulation but as close         *
        //*      as possible to how it appears in the                   *
        //*      database as possible.                                  *
        //*******************************************************************

        //  enumerations
        public enum dsErrorLogSort
        {
            /// <summary>
            /// Values run from 1 to 8, matching MAX_SORT_BY. The SortBy setter accepts only that
            /// range, and GetOrderBySQL maps each value to one ORDER BY column.
            /// </summary>
            dsSortByErrorTime = 1
    ,
            dsSortByType = 2
    ,
            dsSortByOriginatingComputer = 3
    ,
            dsSortByOriginatingUser = 4
    ,
            dsSortByAcknowledgeTime = 5
    ,
            dsSortByErrorCode = 6
    ,
            dsSortByErrorCount = 7
    ,
            dsSortByLastErrorTime = 8
        }

        //  Const

        const short MAX_SORT_BY = 8;

        /// <summary>
        /// Current sort choice; it starts as dsSortByErrorTime and changes only through the SortBy
        /// setter.
        /// </summary>
        dsErrorLogSort mSortBy;

        /// <summary>
        /// Filters used by BuildFullSQLWhere for the detail query and TotalRecords, where an empty
        /// string means no filter. The setters pass the value through Strings.Trim, which turns
        /// null into an empty string, so these never hold null after a set.
        /// </summary>
        string msOriginatingComputer;
        string msOriginatingUser;

        /// <summary>
        /// Cached results of the three grouped summary queries, filled by ErrorLogSummaryCount and
        /// cleared by ResetSummary. GetErrorLogSummary treats a null mrecErrorLogSummaryBoth as
        /// meaning no summary has been loaded yet.
        /// </summary>
        private ADODB.Recordset mrecErrorLogSummaryUser;
        private ADODB.Recordset mrecErrorLogSummaryComputer;
        private ADODB.Recordset mrecErrorLogSummaryBoth;
        /// <summary>
        /// Each flag is true only when its matching cached recordset has at least one row.
        /// GetErrorLogSummary reads a recordset only when its flag is set, so an empty recordset is
        /// skipped.
        /// </summary>
        private bool mbErrorLogSummaryRecBoth;
        private bool mbErrorLogSummaryRecUser;
        private bool mbErrorLogSummaryRecComputer;

        /// <summary>
        /// Shared stop flag for the row loops in GetErrorLogRecords and GetErrorLogSummary. Setting
        /// it false through Continue_Renamed, for example from inside an event handler, ends the
        /// current loop after the row being raised.
        /// </summary>
        private bool mbContinue;

        /// <summary>
        /// Date range applied to every query. When ToDate is earlier than FromDate, DateString
        /// leaves the date filter out entirely.
        /// </summary>
        private DateTime mdteFromDate;
        private DateTime mdteToDate;

        /// <summary>
        /// Created in the constructor and not replaced anywhere in this class; every query goes
        /// through its GetRecordsetFromSQL.
        /// </summary>
        private clsMyConnection mobjMyConnection;

        /// <summary>
        /// Raised once the detail query has returned, before the first ErrorLogRecords row event.
        /// </summary>
        public delegate void QueryDoneEventHandler();
        public event QueryDoneEventHandler QueryDone
        {
            add { QueryDoneEvent += value; }
            remove { QueryDoneEvent -= value; }
        }
        private QueryDoneEventHandler QueryDoneEvent;

        /// <summary>
        /// Raised at the end of GetErrorLogRecords, including when the connection check failed and
        /// no query ran.
        /// </summary>
        public delegate void ErrorLogRecordsDoneEventHandler();
        public event ErrorLogRecordsDoneEventHandler ErrorLogRecordsDone
        {
            add { ErrorLogRecordsDoneEvent += value; }
            remove { ErrorLogRecordsDoneEvent -= value; }
        }
        private ErrorLogRecordsDoneEventHandler ErrorLogRecordsDoneEvent;

        /// <summary>
        /// Raised at the end of GetErrorLogSummary, after the three groups have been replayed.
        /// </summary>
        public delegate void ErrorLogSummaryDoneEventHandler();
        public event ErrorLogSummaryDoneEventHandler ErrorLogSummaryDone
        {
            add { ErrorLogSummaryDoneEvent += value; }
            remove { ErrorLogSummaryDoneEvent -= value; }
        }
        private ErrorLogSummaryDoneEventHandler ErrorLogSummaryDoneEvent;

        /// <summary>
        /// One event per summary row. An empty OriginatingComputer or OriginatingUser marks a row
        /// grouped by the other column alone.
        /// </summary>
        public delegate void ErrorLogSummaryEventHandler(string OriginatingComputer, string OriginatingUser, Int32 TotalRecords);
        public event ErrorLogSummaryEventHandler ErrorLogSummary
        {
            add { ErrorLogSummaryEvent += value; }
            remove { ErrorLogSummaryEvent -= value; }
        }
        private ErrorLogSummaryEventHandler ErrorLogSummaryEvent;

        /// <summary>
        /// One event per ErrorLog row, with every value passed as trimmed text. NULL columns arrive
        /// as empty strings, except ErrorCode, which becomes "0", and ErrorCount, which becomes
        /// "1".
        /// </summary>
        public delegate void ErrorLogRecordsEventHandler(string OriginatingComputer, string OriginatingUser, string ErrorTime, string ErrorText, string AcknowledgeTime, string ErrorType, string ErrorCode, string ErrorCount, string LastErrorTime);
        public event ErrorLogRecordsEventHandler ErrorLogRecords
        {
            add { ErrorLogRecordsEvent += value; }
            remove { ErrorLogRecordsEvent -= value; }
        }
        private ErrorLogRecordsEventHandler ErrorLogRecordsEvent;

        //  subroutines

        public void GetErrorLogRecords()
        {
            ADODB.Recordset recordset = null;
            string AcknowledgeTime = null;
            string ErrorCode = null;
            string ErrorCount = null;
            string ErrorText = null;
            string ErrorTime = null;
            string ErrorType = null;
            string LastErrorTime = null;
            string OriginatingComputer = null;
            string OriginatingUser = null;
            string s = null;

            // Without valid connection info no query runs and QueryDone is not raised, but
            // ErrorLogRecordsDone is still raised below.
            if (ConnectionInfoValid())
            {
                // Re-arms the stop flag so that a stop requested during an earlier run does not
                // end this run at once.
                mbContinue = true;

                s = "Select ErrorLog.OriginatingComputer, ErrorLog.OriginatingUser, ErrorLog.ErrorTime, ErrorLog.Text, ErrorLog.AcknowledgeTime, ErrorLog.Type, ";
                s = s + " ErrorLog.ErrorCode, ErrorLog.ErrorCount, ErrorLog.LastErrorTime ";
                s = s + "from ErrorLog ";
                // The where clause and the ORDER BY are appended in this order. Both start with a
                // space, so the pieces join without extra separators.
                s = s + BuildFullSQLWhere();
                s = s + GetOrderBySQL();

                recordset = mobjMyConnection.GetRecordsetFromSQL(ref s);

                if (QueryDoneEvent != null)
                    QueryDoneEvent();

                // The non-short-circuit OR keeps the loop running while rows remain and mbContinue
                // is still true. mbContinue is re-read on each pass, so a handler can stop the
                // loop between rows.
                while (!(recordset.EOF | !mbContinue))
                {
                    if (Information.IsDBNull(recordset.Fields["OriginatingComputer"].Value))
                    {
                        OriginatingComputer = Strings.Trim("");
                    }
                    else
                    {
                        OriginatingComputer = Strings.Trim(System.Convert.ToString(recordset.Fields["OriginatingComputer"].Value));
                    }

                    if (Information.IsDBNull(recordset.Fields["OriginatingUser"].Value))
                    {
                        OriginatingUser = Strings.Trim("");
                    }
                    else
                    {
                        OriginatingUser = Strings.Trim(System.Convert.ToString(recordset.Fields["OriginatingUser"].Value));
                    }

                    if (Information.IsDBNull(recordset.Fields["ErrorTime"].Value))
                    {
                        ErrorTime = Strings.Trim("");
                    }
                    else
                    {
                        ErrorTime = Strings.Trim(Conversions.ToString(recordset.Fields["ErrorTime"].Value));
                    }

                    if (Information.IsDBNull(recordset.Fields["Text"].Value))
                    {
                        ErrorText = Strings.Trim("");
                    }
                    else
                    {
                        ErrorText = Strings.Trim(System.Convert.ToString(recordset.Fields["Text"].Value));
                    }

                    if (Information.IsDBNull(recordset.Fields["AcknowledgeTime"].Value))
                    {
                        AcknowledgeTime = Strings.Trim("");
                    }
                    else
                    {
                        AcknowledgeTime = Strings.Trim(Conversions.ToString(recordset.Fields["AcknowledgeTime"].Value));
                    }

                    if (Information.IsDBNull(recordset.Fields["Type"].Value))
                    {
                        ErrorType = Strings.Trim("");
                    }
                    else
                    {
                        ErrorType = Strings.Trim(System.Convert.ToString(recordset.Fields["Type"].Value));
                    }

                    // A NULL ErrorCode is reported as "0" rather than as an empty string.
                    if (Information.IsDBNull(recordset.Fields["ErrorCode"].Value))
                    {
                        ErrorCode = Strings.Trim("0");
                    }
                    else
                    {
                        ErrorCode = Strings.Trim(System.Convert.ToString(recordset.Fields["ErrorCode"].Value));
                    }

                    // A NULL ErrorCount is reported as "1" rather than as an empty string.
                    if (Information.IsDBNull(recordset.Fields["ErrorCount"].Value))
                    {
                        ErrorCount = Strings.Trim("1");
                    }
                    else
                    {
                        ErrorCount = Strings.Trim(System.Convert.ToString(recordset.Fields["ErrorCount"].Value));
                    }

                    if (Information.IsDBNull(recordset.Fields["LastErrorTime"].Value))
                    {
                        LastErrorTime = Strings.Trim("");
                    }
                    else
                    {
                        LastErrorTime = Strings.Trim(Conversions.ToString(recordset.Fields["LastErrorTime"].Value));
                    }

                    if (ErrorLogRecordsEvent != null)
                        ErrorLogRecordsEvent(OriginatingComputer, OriginatingUser, ErrorTime, ErrorText, AcknowledgeTime, ErrorType, ErrorCode, ErrorCount, LastErrorTime);

                    // Advances the cursor before the next EOF test; without this step the same row
                    // would be raised indefinitely.
                    recordset.MoveNext();
                };
            }
            //  
            if (recordset != null)
                recordset = null;

            if (ErrorLogRecordsDoneEvent != null)
                ErrorLogRecordsDoneEvent();

        }

        /// <summary>
        /// Replays the summary in a fixed order: user totals, then computer totals, then
        /// computer-and-user pairs, then ErrorLogSummaryDone. It does not set mbContinue itself, so
        /// the loops run only while that flag is currently true.
        /// </summary>
        public void GetErrorLogSummary()
        {
            int Count;

            string OriginatingComputer = null;
            string OriginatingUser = null;
            string TotalRecords;

            // A null pair recordset means no summary has been loaded since construction or the
            // last ResetSummary, so all three queries run now. Otherwise each non-empty cached
            // recordset is rewound to its first row, so the summary is replayed without querying
            // again.
            if (mrecErrorLogSummaryBoth == null)
            {
                Count = ErrorLogSummaryCount();
            }
            else
            {
                if (mbErrorLogSummaryRecBoth)
                    mrecErrorLogSummaryBoth.MoveFirst();
                if (mbErrorLogSummaryRecUser)
                    mrecErrorLogSummaryUser.MoveFirst();
                if (mbErrorLogSummaryRecComputer)
                    mrecErrorLogSummaryComputer.MoveFirst();
            }

            //  row for each computer and user
            if (mbErrorLogSummaryRecUser)
            {
                var _with3 = mrecErrorLogSummaryUser;
                while (!(_with3.EOF | !mbContinue))
                {

                    // User-only rows carry an empty computer name.
                    OriginatingComputer = "";

                    if (Information.IsDBNull(_with3.Fields["OriginatingUser"].Value))
                    {
                        OriginatingUser = Strings.Trim("");
                    }
                    else
                    {
                        OriginatingUser = Strings.Trim(System.Convert.ToString(_with3.Fields["OriginatingUser"].Value));
                    }

                    if (Information.IsDBNull(_with3.Fields["Total"].Value))
                    {
                        TotalRecords = Strings.Trim("");
                    }
                    else
                    {
                        TotalRecords = Strings.Trim(System.Convert.ToString(_with3.Fields["Total"].Value));
                    }

                    // Total comes from count(*) and is converted from text back to an int for the
                    // event.
                    if (ErrorLogSummaryEvent != null)
                        ErrorLogSummaryEvent(OriginatingComputer, OriginatingUser, Conversions.ToInteger(TotalRecords));

                    _with3.MoveNext();

                }
            }

            //  Computer only
            if (mbErrorLogSummaryRecComputer)
            {
                var _with4 = mrecErrorLogSummaryComputer;
                while (!(_with4.EOF | !mbContinue))
                {

                    if (Information.IsDBNull(_with4.Fields["OriginatingComputer"].Value))
                    {
                        OriginatingComputer = Strings.Trim("");
                    }
                    else
                    {
                        OriginatingComputer = Strings.Trim(System.Convert.ToString(_with4.Fields["OriginatingComputer"].Value));
                    }

                    // Computer-only rows carry an empty user name.
                    OriginatingUser = "";

                    if (Information.IsDBNull(_with4.Fields["Total"].Value))
                    {
                        TotalRecords = Strings.Trim("");
                    }
                    else
                    {
                        TotalRecords = Strings.Trim(System.Convert.ToString(_with4.Fields["Total"].Value));
                    }

                    if (ErrorLogSummaryEvent != null)
                        ErrorLogSummaryEvent(OriginatingComputer, OriginatingUser, Conversions.ToInteger(TotalRecords));

                    _with4.MoveNext();

                }

            }

            //  row for each computer
            if (mbErrorLogSummaryRecBoth)
            {
                var _with5 = mrecErrorLogSummaryBoth;
                while (!(_with5.EOF | !mbContinue))
                {

                    if (Information.IsDBNull(_with5.Fields["OriginatingComputer"].Value))
                    {
                        OriginatingComputer = Strings.Trim("");
                    }
                    else
                    {
                        OriginatingComputer = Strings.Trim(System.Convert.ToString(_with5.Fields["OriginatingComputer"].Value));
                    }

                    if (Information.IsDBNull(_with5.Fields["OriginatingUser"].Value))
                    {
                        OriginatingUser = Strings.Trim("");
                    }
                    else
                    {
                        OriginatingUser = Strings.Trim(System.Convert.ToString(_with5.Fields["OriginatingUser"].Value));
                    }

                    if (Information.IsDBNull(_with5.Fields["Total"].Value))
                    {
                        TotalRecords = Strings.Trim("");
                    }
                    else
                    {
                        TotalRecords = Strings.Trim(System.Convert.ToString(_with5.Fields["Total"].Value));
                    }

                    if (ErrorLogSummaryEvent != null)
                        ErrorLogSummaryEvent(OriginatingComputer, OriginatingUser, Conversions.ToInteger(TotalRecords));

                    _with5.MoveNext();

                }

            }

            // Raised even when no summary rows were found.
            if (ErrorLogSummaryDoneEvent != null)
                ErrorLogSummaryDoneEvent();


        }

        //  small functions
        public int ErrorLogSummaryCount()
        {
            // Accumulates the number of rows across the three summary recordsets.
            int ErrorLogSummaryCount = default(int);

            string s = null;

            // The pair flag is cleared before the connection check. The user and computer flags
            // are cleared only just before their own queries run, so after a failed check those
            // two keep their earlier values.
            mbErrorLogSummaryRecBoth = false;

            ErrorLogSummaryCount = 0;
            if (ConnectionInfoValid())
            {
                // Groups by both columns and filters only by the date range; the computer and user
                // filters are not applied to any summary query.
                s = "Select Distinct OriginatingComputer, OriginatingUser, count(*) Total ";
                s = s + "From ErrorLog ";
                s = s + DateString();
                s = s + "group by OriginatingComputer, OriginatingUser ";

                if (mrecErrorLogSummaryBoth != null)
                    mrecErrorLogSummaryBoth = null;

                // Replaces the cached pair recordset with the new result.
                mrecErrorLogSummaryBoth = mobjMyConnection.GetRecordsetFromSQL(ref s);

                // The body runs at most once: it sets the flag only when the recordset has a first
                // row.
                while (!mrecErrorLogSummaryBoth.EOF)
                {
                    mbErrorLogSummaryRecBoth = true;
                    break;
                }

                // Walks to the last row and back before reading RecordCount, which leaves the
                // cursor on the first row for GetErrorLogSummary.
                if (mbErrorLogSummaryRecBoth)
                {
                    mrecErrorLogSummaryBoth.MoveFirst();
                    mrecErrorLogSummaryBoth.MoveLast();
                    mrecErrorLogSummaryBoth.MoveFirst();
                    ErrorLogSummaryCount = mrecErrorLogSummaryBoth.RecordCount;
                }

                s = "Select Distinct OriginatingUser, count(*) Total ";
                s = s + "From ErrorLog ";
                s = s + DateString();
                s = s + "group by  OriginatingUser";

                mbErrorLogSummaryRecUser = false;

                if (mrecErrorLogSummaryUser != null)
                    mrecErrorLogSummaryUser = null;

                mrecErrorLogSummaryUser = mobjMyConnection.GetRecordsetFromSQL(ref s);

                while (!mrecErrorLogSummaryUser.EOF)
                {
                    mbErrorLogSummaryRecUser = true;
                    break;
                }

                if (mbErrorLogSummaryRecUser)
                {
                    mrecErrorLogSummaryUser.MoveFirst();
                    mrecErrorLogSummaryUser.MoveLast();
                    mrecErrorLogSummaryUser.MoveFirst();
                    // The running total covers all three sets. For example, 3 computer/user pairs,
                    // 2 users and 2 computers give 3 + 2 + 2 = 7, the number of ErrorLogSummary
                    // events an uninterrupted replay raises.
                    ErrorLogSummaryCount = ErrorLogSummaryCount + mrecErrorLogSummaryUser.RecordCount;
                }

                s = "Select Distinct OriginatingComputer, count(*) Total ";
                s = s + "From ErrorLog ";
                s = s + DateString();
                s = s + "group by OriginatingComputer";

                mbErrorLogSummaryRecComputer = false;
                if (mrecErrorLogSummaryComputer != null)
                    mrecErrorLogSummaryComputer = null;
                mrecErrorLogSummaryComputer = mobjMyConnection.GetRecordsetFromSQL(ref s);

                while (!mrecErrorLogSummaryComputer.EOF)
                {
                    mbErrorLogSummaryRecComputer = true;
                    break;
                }

                if (mbErrorLogSummaryRecComputer)
                {
                    mrecErrorLogSummaryComputer.MoveFirst();
                    mrecErrorLogSummaryComputer.MoveLast();
                    mrecErrorLogSummaryComputer.MoveFirst();
                    ErrorLogSummaryCount = ErrorLogSummaryCount + mrecErrorLogSummaryComputer.RecordCount;
                }

            }

            // Returns 0 when the connection check fails.
            return ErrorLogSummaryCount;

        }

        public int TotalRecords()
        {
            // Counts the rows matching the same where clause as GetErrorLogRecords, with no sort
            // applied. It returns 0 if the connection check fails or no row comes back.
            int TotalRecords = default(int);

            int itemp = 0;
            string s = null;
            Recordset mrecTemp = null;

            // The count is aliased as a, and that column name is read back below.
            s = "select count(*) a from errorlog ";
            s = s + BuildFullSQLWhere();

            itemp = 0;

            if (ConnectionInfoValid())
            {
                mrecTemp = mobjMyConnection.GetRecordsetFromSQL(ref s);

                // count(*) yields one row; if more came back, the last value read would win.
                while (!mrecTemp.EOF)
                {
                    itemp = Conversions.ToInteger(mrecTemp.Fields["a"].Value);
                    mrecTemp.MoveNext();
                }

                if (mrecTemp != null)
                    mrecTemp = null;

            }

            TotalRecords = itemp;

            return TotalRecords;
        }

        //  properties
        public dsErrorLogSort SortBy
        {
            get
            {
                return mSortBy;
            }
            set
            {
                // Values outside 1 to MAX_SORT_BY are ignored without any error, keeping the
                // previous sort. For example, a cast value of 9 right after construction leaves
                // dsSortByErrorTime.
                if ((int)value >= 1 & (int)value <= MAX_SORT_BY)
                    mSortBy = value;
            }
        }

        public DateTime FromDate
        {
            get
            {
                return mdteFromDate;
            }
            set
            {
                mdteFromDate = value;
                // Every summary query depends on the dates, so the cached summaries are dropped
                // and the next GetErrorLogSummary queries again.
                ResetSummary();
            }
        }

        public DateTime ToDate
        {
            get
            {
                return mdteToDate;
            }
            set
            {
                mdteToDate = value;
                ResetSummary();
            }
        }

        /// <summary>
        /// Read and write access to the shared stop flag used by the row loops.
        /// </summary>
        public bool Continue_Renamed
        {
            get
            {
                return mbContinue;
            }
            set
            {
                mbContinue = value;
            }
        }

        /// <summary>
        /// Read-only: callers can reach the connection object created in the constructor but cannot
        /// replace it.
        /// </summary>
        public clsMyConnection ConnectionInfo
        {
            get
            {
                return mobjMyConnection;
            }
        }

        public string OriginatingComputer
        {
            get
            {
                return msOriginatingComputer;
            }
            set
            {
                // Trimmed on set; an empty result switches this filter off in BuildFullSQLWhere.
                msOriginatingComputer = Strings.Trim(value);
            }
        }

        public string OriginatingUser
        {
            get
            {
                return msOriginatingUser;
            }
            set
            {
                msOriginatingUser = Strings.Trim(value);
            }
        }

        //  subroutines
        public void ResetSummary()
        {
            // Clears the three cached summaries and their flags. GetErrorLogSummary then sees the
            // null pair recordset and loads everything again.
            mbErrorLogSummaryRecBoth = false;
            if (mrecErrorLogSummaryBoth != null)
                mrecErrorLogSummaryBoth = null;

            mbErrorLogSummaryRecUser = false;
            if (mrecErrorLogSummaryUser != null)
                mrecErrorLogSummaryUser = null;

            mbErrorLogSummaryRecComputer = false;
            if (mrecErrorLogSummaryComputer != null)
                mrecErrorLogSummaryComputer = null;
        }

        //  private functions
        private bool ConnectionInfoValid()
        {
            bool result = default(bool);
            // Reports false instead of failing when there is no connection object; otherwise the
            // connection object decides.
            if (mobjMyConnection == null)
            {
                result = false;
                //  ERROR -- class-level constructor must exist or this shouldn't be called
            }
            else
            {
                result = mobjMyConnection.ConnectionInfoValid();
            }

            return result;
        }

        //  class constructorss
        private void Class_Initialize_Renamed()
        {
            // Defaults are no computer or user filter, sorting by ErrorTime, and a range from
            // seven days before now up to now, both read from the local clock.
            mobjMyConnection = new clsMyConnection();

            msOriginatingComputer = "";
            msOriginatingUser = "";
            mbContinue = true;

            mdteToDate = DateAndTime.Now;
            mdteFromDate = DateAndTime.DateAdd(Microsoft.VisualBasic.DateInterval.Day, -7, DateAndTime.Now);

            mSortBy = dsErrorLogSort.dsSortByErrorTime;
        }

        public dsErrorLog()
        {
            Class_Initialize_Renamed();
        }

        //  small functions
        private string DateString()
        {
            string DateString = null;

            // The date filter applies only when ToDate is on or after FromDate. Equal dates still
            // produce a BETWEEN, which is inclusive at both ends. Otherwise a single space is
            // returned, and BuildFullSQLWhere treats it as no date filter.
            if (DateTime.Compare(mdteToDate, mdteFromDate) >= 0)
            {
                DateString = " where ErrorTime between '" + GetLongDate(ref mdteFromDate) + "' and '" + GetLongDate(ref mdteToDate) + "' ";
            }
            else
            {
                DateString = " ";
            }

            return DateString;
        }

        private string BuildFullSQLWhere()
        {
            string BuildFullSQLWhere = null;
            string sDate = null;
            string sWhere = null;

            // Conditions are joined by a connector that starts as " where " and becomes " and "
            // after the first condition. With valid dates, computer PC1 and no user, the result is
            // the date clause followed by " and  OriginatingComputer = 'PC1' ". With reversed
            // dates, the result starts with " where  OriginatingComputer".
            sDate = DateString();

            if (Strings.Trim(sDate) != "")
            {
                sWhere = sWhere + sDate;
                sDate = " and ";
            }
            else
            {
                sDate = " where ";
            }

            if (msOriginatingComputer != "")
            {
                // Single quotes are doubled so that a value containing an apostrophe stays inside
                // the SQL string literal.
                sWhere = sWhere + sDate + " OriginatingComputer = '" + msOriginatingComputer.Replace("'", "''") + "' ";
                sDate = " and ";
            }

            if (msOriginatingUser != "")
            {
                sWhere = sWhere + sDate + " OriginatingUser ='" + msOriginatingUser.Replace("'", "''") + "' ";
            }

            // sWhere stays null when no condition applies, and string concatenation treats that
            // null as empty.
            BuildFullSQLWhere = sWhere;

            return BuildFullSQLWhere;

        }

        private string GetOrderBySQL()
        {
            string GetOrderBySQL = null;
            string orderby = null;

            // Every enum value has a case here, and the SortBy setter and the constructor keep
            // mSortBy within that range.
            switch (mSortBy)
            {
                case dsErrorLogSort.dsSortByLastErrorTime:
                    orderby = " order by LastErrorTime ";
                    break;
                case dsErrorLogSort.dsSortByErrorCount:
                    orderby = " order by ErrorCount ";
                    break;
                case dsErrorLogSort.dsSortByErrorCode:
                    orderby = " order by ErrorCode ";
                    break;
                case dsErrorLogSort.dsSortByAcknowledgeTime:
                    orderby = " order by AcknowledgeTime ";
                    break;
                case dsErrorLogSort.dsSortByErrorTime:
                    orderby = " order by ErrorTime ";
                    break;
                case dsErrorLogSort.dsSortByOriginatingComputer:
                    orderby = " order by OriginatingComputer ";
                    break;
                case dsErrorLogSort.dsSortByOriginatingUser:
                    orderby = " order by OriginatingUser ";
                    break;
                case dsErrorLogSort.dsSortByType:
                    orderby = " order by Type ";
                    break;
            }

            GetOrderBySQL = orderby;

            return GetOrderBySQL;

        }

        private string GetLongDate(ref DateTime a_Date)
        {
            string GetLongDate = null;
            // Uses the VB6-style format, where mm after yyyy is the month and nn is the minutes,
            // to produce the text placed inside the SQL date literal.
            GetLongDate = Microsoft.VisualBasic.Compatibility.VB6.Support.Format(a_Date, "yyyy-mm-dd hh:nn:ss");
            return GetLongDate;
        }

    }

}
