/*
 * Loads one camera's motion-detection settings and its motion and continuous recording schedules
 * from database tables, turns the mask and both schedules into Base64 JPEG images, and writes all
 * of it as XML elements. GetInfoInternal fills the numeric properties and the raw mask string from
 * the first settings row. CreateImageMask then replaces that mask string with an image. Each
 * schedule list is filled and then drawn by CreateScheduleImage, which asks FillValue for the
 * recording type of every 15-minute cell of the week. WriteXml emits whatever those steps stored.
 */
using Dranetia.DSReports.BasicTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

namespace Dranetia.DSReports.Data
{
    /// <summary> 
    /// settings relevant to camera motion section only
    /// i.e. Continues_setup and setup_motion_2
    /// </summary>
    internal class CameraMotionSettings : SettingsBase
    {
        /// <summary>
        /// Picks which list CreateScheduleImage reads and which image property it stores its result
        /// in.
        /// </summary>
        private enum ScheduleType
        {
            TimeLapse,
            Motion
        }

        public int Sensitivity { get; set; }

        public int UnMaskedArea { get; set; }

        public int ReferenceCount { get; set; }

        public int VideoDecimationLevel { get; set; }

        public int CMFAlarm { get; set; }

        public int CNMFToEndAlarm { get; set; }

        public int CMFPreMotionRecording { get; set; }

        public int CMFPostMotionRecording { get; set; }

        public int PreRecordingSeconds { get; set; }

        public int PostRecordingSeconds { get; set; }

        /// <summary>
        /// Holds the trimmed mask character string read from the database until CreateImageMask
        /// runs, then holds the Base64 JPEG drawn from it.
        /// </summary>
        public string ImageMask { get; set; }

        /// <summary>
        /// Entries are ranges in minutes of the week with a RecordingType that selects the cell
        /// color in the schedule image.
        /// </summary>
        public List<ScheduleInformation> MotionSchedule { get; set; }

        public List<ScheduleInformation> TimeLapseSchedule { get; set; }

        /// <summary>
        /// Base64 JPEG, 480x140, drawn by CreateScheduleImage from TimeLapseSchedule.
        /// </summary>
        public string ContinuousScheduleImage { get; set; }

        public string MotionScheduleImage { get; set; }

        /// <summary>
        /// Both lists start empty and non-null, so GetInfoInternal can add to them and WriteXml can
        /// iterate them even when no rows were loaded.
        /// </summary>
        public CameraMotionSettings()
        {
            this.MotionSchedule = new List<ScheduleInformation>();
            this.TimeLapseSchedule = new List<ScheduleInformation>();
        }

        protected override void GetInfoInternal(DSSystem sys, int cameraNumber)
        {
            DataTable dt = DBHelper.Instance.GetCameraMotionInformation(sys, cameraNumber);
            // Only the first row is read; with no rows the numeric properties keep their current
            // values and ImageMask stays as it was, so a fresh object gets an unpainted mask
            // image.
            if (dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];
                this.Sensitivity = Convert.ToInt32(row["MotionSensitivityChange"]);
                this.UnMaskedArea = Convert.ToInt32(row["MotionAreaChange"]);
                this.ReferenceCount = Convert.ToInt32(row["RefCount"]);
                this.VideoDecimationLevel = Convert.ToInt32(row["ContinuousScale"]);
                this.CMFAlarm = Convert.ToInt32(row["RepeatMotionFramesToAlarm"]);
                this.CNMFToEndAlarm = Convert.ToInt32(row["RepeatNonMotionFramesToReset"]);
                this.CMFPreMotionRecording = Convert.ToInt32(row["RepeatMotionFramesForMotion"]);
                this.CMFPostMotionRecording = Convert.ToInt32(row["RepeatNonMotionFramesForNonMotion"]);
                this.PreRecordingSeconds = Convert.ToInt32(row["PreMotion"]);
                this.PostRecordingSeconds = Convert.ToInt32(row["PostMotion"]);
                // Trimming strips surrounding whitespace so that every remaining character maps to
                // exactly one mask cell.
                this.ImageMask = row["ImageMask"].ToString().Trim();
            }

            // Must run after ImageMask is read, because it consumes the character string and
            // overwrites the property with the encoded image.
            this.CreateImageMask();

            DataTable dtMotionSchedule = DBHelper.Instance.GetCameraMotionSchedule(sys, cameraNumber);
            foreach (DataRow row in dtMotionSchedule.Rows)
            {
                ScheduleInformation schedule = new ScheduleInformation();
                // Start and end are minutes counted from the start of the week, the same scale
                // FillValue uses for its cells.
                schedule.StartMinute = Convert.ToInt32(row["StartMinuteOfWeek"]);
                schedule.EndMinute = Convert.ToInt32(row["EndMinuteOfWeek"]);
                schedule.RecordingType = Convert.ToInt32(row["MotionRules"]);

                this.MotionSchedule.Add(schedule);
            }
            // Drawn only after the motion list is complete, since the image is built from the
            // list's contents.
            this.CreateScheduleImage(CameraMotionSettings.ScheduleType.Motion);

            DataTable dtContinuousSchedule = DBHelper.Instance.GetCameraContinuousSchedule(sys, cameraNumber);
            foreach (DataRow row in dtContinuousSchedule.Rows)
            {
                ScheduleInformation schedule = new ScheduleInformation();
                schedule.StartMinute = Convert.ToInt32(row["StartMinuteOfWeek"]);
                schedule.EndMinute = Convert.ToInt32(row["EndMinuteOfWeek"]);
                schedule.RecordingType = Convert.ToInt32(row["ContinuousRules"]);

                this.TimeLapseSchedule.Add(schedule);
            }
            // The continuous rows feed TimeLapseSchedule, and the resulting image goes to
            // ContinuousScheduleImage.
            this.CreateScheduleImage(CameraMotionSettings.ScheduleType.TimeLapse);
        }

        /// <summary>
        /// Paints each mask character as a 10x10 cell, left to right, 22 cells per row to fill the
        /// 220-pixel width; for example, character index 23 lands at x = 1, y = 1, i.e. pixel
        /// (10,10). A '0' is gray and any other character is blue. The 150-pixel height holds 15
        /// rows, so characters past index 329 are drawn outside the bitmap.
        /// </summary>
        private void CreateImageMask()
        {
            MemoryStream stream = new MemoryStream();
            Bitmap bitMap = new Bitmap(220, 150);
            SolidBrush brush = null;
            using (Graphics graphics = Graphics.FromImage(bitMap))
            {
                int yrectpos = 0;
                int xrectpos = 0;
                foreach (char ch in ImageMask ?? string.Empty)
                {
                    if (ch.ToString() == "0")
                    {
                        brush = new SolidBrush(Color.Gray);
                    }
                    else
                    {
                        brush = new SolidBrush(Color.Blue);
                    }
                    graphics.FillRectangle(
                        brush,
                        new Rectangle(xrectpos * 10, yrectpos * 10, 10, 10));
                    xrectpos++;
                    if (xrectpos >= 22)
                    {
                        xrectpos = 0;
                        yrectpos++;
                    }
                }
                // The JPEG bytes are Base64-encoded so the image can be carried as text in the XML
                // output.
                bitMap.Save(stream, ImageFormat.Jpeg);
                ImageMask = Convert.ToBase64String(stream.ToArray());
                bitMap.Dispose();
                stream.Dispose();
            }
        }

        /// <summary>
        /// Draws a 7-row by 96-column grid, one row per day and one column per 15-minute section,
        /// each cell 5x20 pixels, giving the 480x140 image.
        /// </summary>
        private void CreateScheduleImage(ScheduleType scheduleType)
        {
            List<ScheduleInformation> schedule = null;
            string imageString = string.Empty;

            //Get the schedule information
            switch (scheduleType)
            {
                case ScheduleType.Motion:
                    // Works on a copy of the list, so the property is only read here.
                    schedule = new List<ScheduleInformation>(this.MotionSchedule);
                    break;
                case ScheduleType.TimeLapse:
                    schedule = new List<ScheduleInformation>(this.TimeLapseSchedule);
                    break;
                default:
                    break;
            }

            SolidBrush brush = null;

            // If schedule count is 0 set background color as gray and no need to parse all event record
            if (schedule.Count == 0)
            {
                brush = new SolidBrush(Color.Gray);
            }
            // If the only entry covers the whole week with recording type 1, set background color as blue
            else if (schedule.Count == 1 && schedule[0].RecordingType == 1 && schedule[0].StartMinute <= 0 && schedule[0].EndMinute >= 7 * 96 * 15)
            {
                brush = new SolidBrush(Color.Blue);
            }

            // A non-null brush means the whole image is one color, so a single rectangle covers
            // it; 7 * 96 * 15 = 10080, the number of minutes in a week.
            if (brush != null)
            {
                using (MemoryStream stream = new MemoryStream())
                using (Bitmap bitMap = new Bitmap(480, 140))
                using (Graphics graphics = Graphics.FromImage(bitMap))
                {
                    graphics.FillRectangle(
                        brush,
                        new Rectangle(0, 0, 480, 140));
                    bitMap.Save(stream, ImageFormat.Jpeg);
                    imageString = Convert.ToBase64String(stream.ToArray());
                    bitMap.Dispose();
                    stream.Dispose();
                }
            }
            else
            {
                using (MemoryStream stream = new MemoryStream())
                using (Bitmap bitMap = new Bitmap(480, 140))
                using (Graphics graphics = Graphics.FromImage(bitMap))
                {
                    for (int day = 0; day < 7; day++)
                    {
                        for (int section = 0; section < 96; section++)
                        {
                            // FillValue gives the recording type for this cell: 1 is blue, 2 is
                            // black, 3 is red, and 0 or any other value stays gray.
                            int typeFilled = this.FillValue(day, section, schedule);
                            brush = new SolidBrush(Color.Gray);
                            switch (typeFilled)
                            {
                                case 1:
                                    brush = new SolidBrush(Color.Blue);
                                    break;
                                case 2:
                                    brush = new SolidBrush(Color.Black);
                                    break;
                                case 3:
                                    brush = new SolidBrush(Color.Red);
                                    break;
                            }
                            // For example, day 2, section 10 is drawn at x = 50, y = 40.
                            graphics.FillRectangle(
                                brush,
                                new Rectangle(section * 5, day * 20, 5, 20));
                        }
                    }
                    bitMap.Save(stream, ImageFormat.Jpeg);
                    imageString = Convert.ToBase64String(stream.ToArray());
                    bitMap.Dispose();
                    stream.Dispose();
                }
            }

            // Stores the encoded image in the property matching the schedule that was drawn.
            switch (scheduleType)
            {
                case ScheduleType.Motion:
                    this.MotionScheduleImage = imageString;
                    break;
                case ScheduleType.TimeLapse:
                    this.ContinuousScheduleImage = imageString;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps day (row) and section (col) to a 15-minute window; for example, row 1, col 4 gives
        /// start (96 + 4) * 15 = 1500 and end 1515. It returns the RecordingType of the first
        /// schedule, in list order, whose inclusive range contains either window end, so earlier
        /// entries win on overlap. It returns 0 when none match.
        /// </summary>
        private int FillValue(int row, int col, List<ScheduleInformation> scheduleInfo)
        {
            int startMinute = (row * 96 + col) * 15;
            int endMinute = startMinute + 15;

            foreach (ScheduleInformation schedule in scheduleInfo)
            {
                // Both bounds are inclusive, so a range ending at 1500 also matches the cell
                // starting at 1500. A range lying wholly inside a window, such as 1503 to 1510,
                // matches neither end and leaves the cell at 0.
                if ((startMinute >= schedule.StartMinute && startMinute <= schedule.EndMinute) || (endMinute >= schedule.StartMinute && endMinute <= schedule.EndMinute))
                {
                    return schedule.RecordingType;
                }
            }

            return 0;
        }

        /// <summary>
        /// Writes the elements in a fixed order: both schedule images, the numeric settings, the
        /// mask image, then the two schedule lists. The images are written as the Base64 strings
        /// stored by GetInfoInternal.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("ContinuousScheduleImage", this.ContinuousScheduleImage);
            writer.WriteElementString("MotionScheduleImage", this.MotionScheduleImage);
            writer.WriteElementString("Sensitivity", Sensitivity.ToString());
            writer.WriteElementString("UnMaskedArea", UnMaskedArea.ToString());
            writer.WriteElementString("ReferenceCount", ReferenceCount.ToString());
            writer.WriteElementString("VideoDecimationLevel", VideoDecimationLevel.ToString());
            writer.WriteElementString("CMFAlarm", CMFAlarm.ToString());
            writer.WriteElementString("CNMFToEndAlarm", CNMFToEndAlarm.ToString());
            writer.WriteElementString("CMFPreMotionRecording", CMFPreMotionRecording.ToString());
            writer.WriteElementString("CMFPostMotionRecording", CMFPostMotionRecording.ToString());
            writer.WriteElementString("PreRecordingSeconds", PreRecordingSeconds.ToString());
            writer.WriteElementString("PostRecordingSeconds", PostRecordingSeconds.ToString());
            writer.WriteElementString("ImageMask", ImageMask);

            //Time Lapse Schedule
            writer.WriteStartElement("TimeLapseSchedule");
            // Each entry carries only StartMinute and EndMinute; RecordingType is not written.
            foreach (ScheduleInformation info in this.TimeLapseSchedule)
            {
                writer.WriteStartElement("ScheduleInformation");
                writer.WriteElementString("StartMinute", info.StartMinute.ToString());
                writer.WriteElementString("EndMinute", info.EndMinute.ToString());
                writer.WriteEndElement();
            }
            // The container element is written even when the list is empty, producing an empty
            // TimeLapseSchedule element.
            writer.WriteEndElement();

            //Motion Schedule
            writer.WriteStartElement("MotionSchedule");
            // Same layout as the time-lapse list, written second.
            foreach (ScheduleInformation info in this.MotionSchedule)
            {
                writer.WriteStartElement("ScheduleInformation");
                writer.WriteElementString("StartMinute", info.StartMinute.ToString());
                writer.WriteElementString("EndMinute", info.EndMinute.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
