/*
 * Holds the settings of one serial input device and writes them out as a VAUComPort XML element.
 * The caller sets SerialId first. GetInfo then fills the other properties from the first row that
 * DBHelper.Instance.GetCOMPortInformation returns for that id, and WriteXml emits them. When the
 * query returns no rows, every property except SerialId keeps its default (0, null, false,
 * DateTime.MinValue), and WriteXml writes those defaults.
 */
using System;
using Dranetia.DSReports.Data;
using System.Data;
using System.Xml;

namespace Dranetia.DSReports.BasicTypes
{
    /// <summary>
    /// Provides basic information for VAU COM ports that have no data.
    /// </summary>
    class EmptyCOMPort
    {
        public void GetInfo(DSSystem sys)
        {
            DataTable info = DBHelper.Instance.GetCOMPortInformation(sys, SerialId);

            // Only the first row is read. With no rows nothing is assigned, and any rows after the
            // first are ignored.
            if (info.Rows.Count > 0)
            {
                DataRow row = info.Rows[0];

                SerialComTypeId = Convert.ToInt32(row["SerialComTypeId"]);
                ComPortId = Convert.ToInt32(row["ComPortId"]);
                Baudrate = Convert.ToInt32(row["Baudrate"]);
                Parity = Convert.ToInt32(row["Parity"]);
                StopBits = Convert.ToInt32(row["StopBits"]);
                MaxLineSize = Convert.ToInt32(row["MaxLineSize"]);
                EndOfLine1 = Convert.ToInt32(row["EndOfLine1"]);
                EndOfLine2 = Convert.ToInt32(row["EndOfLine2"]);
                EndOfLine3 = Convert.ToInt32(row["EndOfLine3"]);
                // A database null in PTZTypeId becomes -1, so -1 in the output means no value was
                // stored. The other integer columns are converted directly, so a null in any of
                // them makes Convert.ToInt32 throw InvalidCastException.
                PTZTypeId = Convert.ToInt32(row["PTZTypeId"] is DBNull ? -1 : row["PTZTypeId"]);
                Description = row["Description"].ToString().Trim();
                UpdatedBy = row["UpdatedBy"].ToString().Trim();
                // The value is converted through its text form, so the text must read True or
                // False in any case. The empty string that a null column gives is rejected with a
                // FormatException.
                IsActive = Convert.ToBoolean(row["Active"].ToString().Trim());
                ChangedFlag = Convert.ToBoolean(row["ChangedFlag"].ToString().Trim());
                // Parse uses the current culture, which is the same culture ToString used to
                // produce the text.
                LastUpdated = DateTime.Parse(row["LastUpdated"].ToString().Trim());
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("VAUComPort");
            // SerialId itself is not written out. Only the values loaded by GetInfo appear, in
            // this fixed order.
            writer.WriteElementString("ComPortId", ComPortId.ToString());
            writer.WriteElementString("SerialComTypeId", SerialComTypeId.ToString());
            writer.WriteElementString("Baudrate", Baudrate.ToString());
            writer.WriteElementString("Parity", Parity.ToString());
            writer.WriteElementString("StopBits", StopBits.ToString());
            writer.WriteElementString("MaxLineSize", MaxLineSize.ToString());
            writer.WriteElementString("EndOfLine1", EndOfLine1.ToString());
            writer.WriteElementString("EndOfLine2", EndOfLine2.ToString());
            writer.WriteElementString("EndOfLine3", EndOfLine3.ToString());
            writer.WriteElementString("PTZTypeId", PTZTypeId.ToString());
            writer.WriteElementString("Description", Description);
            writer.WriteElementString("UpdatedBy", UpdatedBy);
            writer.WriteElementString("IsActive", IsActive.ToString());
            writer.WriteElementString("ChangedFlag", ChangedFlag.ToString());
            // LastUpdated uses the default DateTime.ToString, so the date text follows the current
            // culture.
            writer.WriteElementString("LastUpdated", LastUpdated.ToString());
            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader)
        {
        }

        #region Prop/Var

        public int SerialId { get; set; }

        public int SerialComTypeId { get; set; }

        public int ComPortId { get; set; }

        public int Baudrate { get; set; }

        public int Parity { get; set; }

        public int StopBits { get; set; }

        public int MaxLineSize { get; set; }

        public int EndOfLine1 { get; set; }

        public int EndOfLine2 { get; set; }

        public int EndOfLine3 { get; set; }

        public int PTZTypeId { get; set; }

        public string Description { get; set; }

        public string UpdatedBy { get; set; }

        public bool IsActive { get; set; }

        public bool ChangedFlag { get; set; }

        public DateTime LastUpdated { get; set; }
        #endregion
    }
}
