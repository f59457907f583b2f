/*
 * Collects per-weekday alarm, motion and total frame counts, plus disk usage, for one camera over
 * a time window. GetInfo packs the query's start and end into integer date and time values and
 * asks DBHelper for per-day sums, then writes each row into four dictionaries keyed by day. The
 * constructor seeds every DaysOfTheWeek value with zero, so lookups by day cannot miss and days
 * without a row stay at zero. WriteXml emits the four per-day groups followed by the totals. The
 * totals are summed afresh on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports.Data
{
    internal class FrameInformation
    {
        #region Constructor
        public FrameInformation()
        {
            this.AlarmFrameCount = new Dictionary<DaysOfTheWeek, int>();
            this.MotionFrameCount = new Dictionary<DaysOfTheWeek, int>();
            this.AllFrameCount = new Dictionary<DaysOfTheWeek, int>();
            this.DiskSpaceUsage = new Dictionary<DaysOfTheWeek, int>();

            // Seeding all days here is what lets GetInfo assign by index and lets WriteXml and the
            // totals read every day without a missing-key exception.
            foreach (DaysOfTheWeek day in System.Enum.GetValues(typeof(DaysOfTheWeek)))
            {
                this.AlarmFrameCount.Add(day, 0);
                this.MotionFrameCount.Add(day, 0);
                this.AllFrameCount.Add(day, 0);
                this.DiskSpaceUsage.Add(day, 0);
            }
        }
        #endregion

        #region Public Methods
        public void GetInfo(int camNumber, QueryInfo queryInfo)
        {
            //Calculate dsDate from helper date time
            DateTime endTime = queryInfo.EndTime;
            DateTime startTime = queryInfo.StartTime;

            // Packs the date as (year-1980)*512 + month*32 + day. For example, 15 March 2021 gives
            // 41*512 + 3*32 + 15 = 21103. Month times 32 plus day is at most 415, so it stays
            // below 512 and the year part never overlaps.
            int startDate = (startTime.Year - 1980) * 512 + startTime.Month * 32 + startTime.Day;
            int endDate = (endTime.Year - 1980) * 512 + endTime.Month * 32 + endTime.Day;

            //Calculate dsTime from helper time
            int startTimeMSOfDay = startTime.Hour * 3600000 + startTime.Minute * 60000 + startTime.Second * 1000;
            int endTimeMSOfDay = endTime.Hour * 3600000 + endTime.Minute * 60000 + endTime.Second * 1000;

            // Dates and times go to the query as separate ranges, together with the camera number.
            var values = DBHelper.Instance.GetCamFrameInformation(queryInfo.DsSystem, startDate, endDate, startTimeMSOfDay, endTimeMSOfDay, camNumber);

            DaysOfTheWeek day;
            foreach (System.Data.DataRow dr in values.Rows)
            {
                // The DayOfWeek column value is cast straight to the enum. Each row overwrites
                // that day's entry instead of adding to it, so if two rows share a day, the last
                // one wins.
                day = (DaysOfTheWeek)Convert.ToInt32(dr["DayOfWeek"]);
                this.AlarmFrameCount[day] = Convert.ToInt32(dr["SumAlarmImages"]);
                this.MotionFrameCount[day] = Convert.ToInt32(dr["SumMotionImages"]);
                this.AllFrameCount[day] = Convert.ToInt32(dr["SumFileImages"]);
                this.DiskSpaceUsage[day] = Convert.ToInt32(dr["FileSizeMB"]);
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Each group element holds one child per day, named after the enum member, in enum
            // order.
            writer.WriteStartElement("AlarmFrameData");

            foreach (DaysOfTheWeek day in System.Enum.GetValues(typeof(DaysOfTheWeek)))
            {
                writer.WriteStartElement(day.ToString());
                writer.WriteString(this.AlarmFrameCount[day].ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement("MotionFrameData");

            foreach (DaysOfTheWeek day in System.Enum.GetValues(typeof(DaysOfTheWeek)))
            {
                writer.WriteStartElement(day.ToString());
                writer.WriteString(this.MotionFrameCount[day].ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement("CamAllFrameCount");

            foreach (DaysOfTheWeek day in System.Enum.GetValues(typeof(DaysOfTheWeek)))
            {
                writer.WriteStartElement(day.ToString());
                writer.WriteString(this.AllFrameCount[day].ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement("DiskSpaceUsage");

            foreach (DaysOfTheWeek day in System.Enum.GetValues(typeof(DaysOfTheWeek)))
            {
                writer.WriteStartElement(day.ToString());
                writer.WriteString(this.DiskSpaceUsage[day].ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // These totals come from the summing getters below; the percentage is whatever value
            // was last assigned.
            writer.WriteElementString("CamTotalAlarmFrames", this.TotalAlarmFrames.ToString());
            writer.WriteElementString("CamTotalMotionFrames", this.TotalMotionFrames.ToString());
            writer.WriteElementString("CamTotalAllFrames", this.TotalAllFrames.ToString());
            writer.WriteElementString("CamTotalDiskSpaceUsage", this.TotalDiskSpaceUsage.ToString());
            writer.WriteElementString("CamTotalDiskSpacePercent", this.TotalDiskSpacePercentage.ToString());
        }

        public void ReadXml(XmlReader reader)
        {
        }
        #endregion

        #region Properties
        public Dictionary<DaysOfTheWeek, int> AlarmFrameCount { get; set; }

        public Dictionary<DaysOfTheWeek, int> MotionFrameCount { get; set; }

        public Dictionary<DaysOfTheWeek, int> AllFrameCount { get; set; }

        public Dictionary<DaysOfTheWeek, int> DiskSpaceUsage { get; set; }

        /// <summary>
        /// No code here computes this value; it must be set from outside before WriteXml, or zero
        /// is written.
        /// </summary>
        public double TotalDiskSpacePercentage { get; set; }

        /// <summary>
        /// Sums the seven daily megabyte values on each read; nothing is cached.
        /// </summary>
        public Int32 TotalDiskSpaceUsage
        {
            get
            {
                Int32 total = 0;
                foreach (DaysOfTheWeek day in System.Enum.GetValues(typeof(DaysOfTheWeek)))
                {
                    total += Convert.ToInt32(this.DiskSpaceUsage[day]);
                }
                return total;
            }
        }

        /// <summary>
        /// Like the other totals, sums the per-day values across every enum member on each read.
        /// </summary>
        public Int32 TotalAlarmFrames
        {
            get
            {
                Int32 total = 0;
                foreach (DaysOfTheWeek day in System.Enum.GetValues(typeof(DaysOfTheWeek)))
                {
                    total += this.AlarmFrameCount[day];
                }
                return total;
            }
        }

        public Int32 TotalMotionFrames
        {
            get
            {
                Int32 total = 0;
                foreach (DaysOfTheWeek day in System.Enum.GetValues(typeof(DaysOfTheWeek)))
                {
                    total += this.MotionFrameCount[day];
                }
                return total;
            }
        }

        public Int32 TotalAllFrames
        {
            get
            {
                Int32 total = 0;
                foreach (DaysOfTheWeek day in System.Enum.GetValues(typeof(DaysOfTheWeek)))
                {
                    total += this.AllFrameCount[day];
                }
                return total;
            }
        }
        #endregion

    }
}
