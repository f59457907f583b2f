/*
 * Gathers a zone's settings and members. GetInfo reads the zone row by Id, then runs separate
 * DBHelper queries for the weekly schedule, the recorded, motion and video-loss cameras, the
 * digital inputs and the serial inputs. Each result goes into a list created in the constructor.
 * WriteXml writes the scalar fields, then one wrapper element per list in a fixed order. Id must
 * be set before GetInfo. The lists are only ever appended to, so calling GetInfo twice duplicates
 * entries. Like VAUConfig, WriteXml opens no element of its own, so the caller must have one open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports.Data
{
    internal class ZoneConfig
    {
        #region Constructor
        public ZoneConfig()
        {
            this.RecordedCameras = new List<EmptyCamera>();
            this.MotionCameras = new List<EmptyCamera>();
            this.VideoLossCameras = new List<EmptyCamera>();
            this.DigitalInputs = new List<EmptyDigitalInput>();
            this.SerialInputs = new List<EmptySerialInput>();
            this.ZoneSchedule = new List<ScheduleInformation>();
        }
        #endregion
        #region Public Methods
        public void GetInfo(DSSystem sys)
        {
            // A missing row leaves the scalar fields at their defaults, but every list query below
            // still runs.
            DataTable dt = DBHelper.Instance.GetZoneInformation(sys, Id);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                this.Description = dr["Description"].ToString().Trim();
                this.Name = dr["ZoneName"].ToString().Trim();
                this.UpdatedByUser = dr["UpdatedBy"].ToString().Trim();
                this.PostAlarmTime = Convert.ToInt32(dr["PostAlarmTime"]);
                this.PreAlarmTime = Convert.ToInt32(dr["PreAlarmTime"]);
                this.Priority = Convert.ToInt32(dr["Priority"]);
                this.ReportAlarmState = Convert.ToInt32(dr["ReportAlarm"]);
                this.Active = Convert.ToBoolean(dr["Active"]);
                // Parsed with the current culture, as are all the LastUpdated columns further
                // down.
                this.LastUpdated = DateTime.Parse(dr["LastUpdated"].ToString().Trim());
            }

            dt = null;
            dt = DBHelper.Instance.GetZoneSchedule(sys, Id);
            ScheduleInformation si;
            foreach (DataRow dr in dt.Rows)
            {
                si = new ScheduleInformation();
                // Each row is one interval counted in minutes from the start of the week, which
                // has 10080 minutes. For example, 1920 to 2460 is 08:00 to 17:00 on the second
                // day. The values are stored as they come, with no check that the start is below
                // the end.
                si.StartMinute = Convert.ToInt32(dr["StartMinuteOfWeek"]);
                si.EndMinute = Convert.ToInt32(dr["EndMinuteOfWeek"]);
                this.ZoneSchedule.Add(si);
            }

            dt = null;
            dt = DBHelper.Instance.GetZoneRecordedCameras(sys, Id);
            foreach (DataRow dr in dt.Rows)
            {
                // All three camera lists build EmptyCamera from the same five columns in the same
                // order: name, display text, id, last-updated time and updated-by user.
                this.RecordedCameras.Add(new EmptyCamera(dr["CameraName"].ToString().Trim(), dr["DisplayText"].ToString().Trim(), Convert.ToInt32(dr["CameraId"]),
                                              DateTime.Parse(dr["LastUpdated"].ToString().Trim()), dr["UpdatedBy"].ToString().Trim()));
            }

            dt = null;
            dt = DBHelper.Instance.GetZoneMotionCameras(sys, Id);
            foreach (DataRow dr in dt.Rows)
            {
                this.MotionCameras.Add(new EmptyCamera(dr["CameraName"].ToString().Trim(), dr["DisplayText"].ToString().Trim(), Convert.ToInt32(dr["CameraId"]),
                                              DateTime.Parse(dr["LastUpdated"].ToString().Trim()), dr["UpdatedBy"].ToString().Trim()));
            }

            dt = null;
            dt = DBHelper.Instance.GetZoneVideoLossCameras(sys, Id);
            foreach (DataRow dr in dt.Rows)
            {
                this.VideoLossCameras.Add(new EmptyCamera(dr["CameraName"].ToString().Trim(), dr["DisplayText"].ToString().Trim(), Convert.ToInt32(dr["CameraId"]),
                                              DateTime.Parse(dr["LastUpdated"].ToString().Trim()), dr["UpdatedBy"].ToString().Trim()));
            }

            dt = null;
            dt = DBHelper.Instance.GetZoneDigitalInputs(sys, Id);
            foreach (DataRow dr in dt.Rows)
            {
                // The arguments are the point id, device number, point number, name, last-updated
                // time and updated-by user.
                this.DigitalInputs.Add(new EmptyDigitalInput(Convert.ToInt32(dr["DigitalInputPointId"]), Convert.ToInt32(dr["DigitalInputDeviceNumber"]), Convert.ToInt32(dr["DigitalInputPointNumber"]),
                                                       dr["DigitalInputName"].ToString().Trim(), DateTime.Parse(dr["LastUpdated"].ToString().Trim()), dr["UpdatedBy"].ToString().Trim()));
            }

            dt = null;
            dt = DBHelper.Instance.GetZoneSerialInputs(sys, Id);
            foreach (DataRow dr in dt.Rows)
            {
                // The arguments are the serial id, COM port name, serial string, last-updated time
                // and updated-by user.
                this.SerialInputs.Add(new EmptySerialInput(Convert.ToInt32(dr["SerialId"]), dr["ComPortName"].ToString().Trim(), dr["SerialString"].ToString().Trim(),
                                                     DateTime.Parse(dr["LastUpdated"].ToString().Trim()), dr["UpdatedBy"].ToString().Trim()));
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Name", this.Name);
            writer.WriteElementString("Description", this.Description);
            writer.WriteElementString("UpdatedByUser", this.UpdatedByUser);
            writer.WriteElementString("Id", this.Id.ToString());
            writer.WriteElementString("PostAlarmTime", this.PostAlarmTime.ToString());
            writer.WriteElementString("PreAlarmTime", this.PreAlarmTime.ToString());
            writer.WriteElementString("Priority", this.Priority.ToString());
            writer.WriteElementString("ReportAlarmState", this.ReportAlarmState.ToString());
            writer.WriteElementString("Active", this.Active.ToString());
            writer.WriteElementString("LastUpdated", this.LastUpdated.ToString());

            // The wrappers are written as recorded cameras, motion cameras, video-loss cameras,
            // digital inputs, serial inputs and schedule. An empty list still produces its empty
            // wrapper.
            writer.WriteStartElement("ZoneRecordedCameras");
            foreach (var cam in this.RecordedCameras)
            {
                cam.WriteXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("ZoneMotionCameras");
            foreach (var cam in this.MotionCameras)
            {
                cam.WriteXml(writer);
            }
            writer.WriteEndElement();

             writer.WriteStartElement("ZoneVideoLossCameras");
            foreach (var cam in this.VideoLossCameras)
            {
                cam.WriteXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("ZoneDigitalInputs");
            foreach (var din in this.DigitalInputs)
            {
                din.WriteXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("ZoneSerialInputs");
            foreach (var sin in this.SerialInputs)
            {
                sin.WriteXml(writer);
            }
            writer.WriteEndElement();

            // Schedule entries are written inline here, each as a ScheduleInformation element with
            // its start and end minutes.
            writer.WriteStartElement("ZoneSchedule");
            foreach (var si in this.ZoneSchedule)
            {
                writer.WriteStartElement("ScheduleInformation");
                writer.WriteElementString("StartMinute", si.StartMinute.ToString());
                writer.WriteElementString("EndMinute", si.EndMinute.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader)
        {
        }

        #endregion

        #region Properties

        public string Description { get; set; }

        public string Name { get; set; }

        public string UpdatedByUser { get; set; }

        /// <summary>
        /// The key passed to every query in GetInfo, and also written to the XML.
        /// </summary>
        public int Id { get; set; }

        public int PostAlarmTime { get; set; }

        public int PreAlarmTime { get; set; }

        public int Priority { get; set; }

        public int ReportAlarmState { get; set; }

        public bool Active { get; set; }

        public DateTime LastUpdated { get; set; }

        public List<EmptyCamera> RecordedCameras { get; set; }

        public List<EmptyCamera> MotionCameras { get; set; }

        public List<EmptyCamera> VideoLossCameras { get; set; }

        public List<EmptyDigitalInput> DigitalInputs { get; set; }

        public List<EmptySerialInput> SerialInputs { get; set; }

        public List<ScheduleInformation> ZoneSchedule { get; set; }

        #endregion
    }
}
