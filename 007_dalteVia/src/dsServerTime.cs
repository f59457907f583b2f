/*
 * Reads the database server's clock through a clsMyConnection and compares it with the local
 * clock. CurrentTime queries the server and returns the time as text, and as a side effect it
 * stores the offset in iMinutesDifference. MinutesDifference calls CurrentTime to refresh that
 * offset, then returns it.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

using ADODB;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace dalteVia
{
    [ProgId("dsServerTime_NET.dsServerTime")]
    public class dsServerTime
    {
        //*******************************************************
        //*   This component returns the current time on the    *
        //*     server.                                         *
        //*******************************************************

        //  Member variables
        short iMinutesDifference;

        //  object member variables
        private clsMyConnection mobjMyConnection;

        //  public functions
        public string CurrentTime()
        {
            string CurrentTime = null;
            DateTime dteServerTime, dteNow;
            dteServerTime = default(DateTime);

            string s = null;
            ADODB.Recordset recset = null;

            CurrentTime = null;
            recset = null;

            //  make sure there is connection information
            if (ConnectionInfoValid())
            {
                // SQL Server convert styles 101 and 108 give MM/dd/yyyy and HH:mm:ss, joined with
                // a space to match the exact parse format below.
                s = "select convert(varchar(10),getdate(),101) + ' ' + convert(varchar(10),getdate(),108) CurrentTime";

                recset = mobjMyConnection.GetRecordsetFromSQL(ref s);

                // Only one row is expected; if more came back, the last one would win.
                while (!recset.EOF)
                {
                    CurrentTime = System.Convert.ToString(recset.Fields["CurrentTime"].Value);
                    recset.MoveNext();
                }

                // A parse failure returns an empty string and a zero offset. A failed connection
                // check skips this block entirely, returning null and leaving the previous offset
                // unchanged.
                if (DateTime.TryParseExact(CurrentTime, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dteServerTime))
                {
                    dteNow = DateAndTime.Now;
                    // The offset is whole hours times 60, positive when the server is ahead.
                    // DateDiff counts hour boundaries crossed, so local 10:50 and server 11:05
                    // give 60, while local 10:05 and server 10:50 give 0.
                    iMinutesDifference = (short)(60 * Microsoft.VisualBasic.DateAndTime.DateDiff(Microsoft.VisualBasic.DateInterval.Hour, dteNow, dteServerTime, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1));
                }
                else
                {
                    CurrentTime = "";
                    iMinutesDifference = 0;
                }
            }

            if (recset != null)
                recset = null;

            return CurrentTime;
        }

        public short MinutesDifference()
        {
            short MinutesDifference = default(short);

            // Called only to refresh iMinutesDifference; the returned text is discarded.
            string timestring = CurrentTime();

            MinutesDifference = iMinutesDifference;

            return MinutesDifference;
        }

        //  properties
        public clsMyConnection ConnectionInfo
        {
            get
            {
                return mobjMyConnection;
            }
        }

        //  Class constructors
        private void Class_Initialize_Renamed()
        {
            mobjMyConnection = new clsMyConnection();
            iMinutesDifference = 0;
        }

        public dsServerTime()
        {
            Class_Initialize_Renamed();
        }

        //  private functions
        private bool ConnectionInfoValid()
        {
            bool result = default(bool);
            if (mobjMyConnection == null)
            {
                result = false;
                //  ERROR -- class-level constructor must exist or this shouldn't be called
            }
            else { result = mobjMyConnection.ConnectionInfoValid(); }

            return result;
        }
    }
}
