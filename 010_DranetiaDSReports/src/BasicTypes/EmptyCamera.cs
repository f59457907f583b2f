/*
 * Holds one camera's name, display text, id and last-update details, all set once by the
 * constructor, and writes them as a ZoneCamera XML element through WriteXml. ToString returns
 * DisplayText, so converting an instance to a string yields that text rather than the type name.
 */
using System;
using System.Xml;

namespace Dranetia.DSReports.BasicTypes
{
    /// <summary>
    /// Provides basic information for video cameras that have no data.
    /// </summary>
    class EmptyCamera
    {
        #region Public Methods
        /// <summary>
        /// Each parameter maps onto one property, and none is checked for null.
        /// </summary>
        public EmptyCamera(string name, string text, int id, DateTime lastUpdate, string updateBy)
        {
            CameraName = name;
            DisplayText = text;
            CameraId = id;
            LastUpdated = lastUpdate;
            UpdatedBy = updateBy;
        }

        public override string ToString()
        {
            return DisplayText;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ZoneCamera");

            writer.WriteElementString("CameraName", CameraName);
            writer.WriteElementString("DisplayText", DisplayText);
            // The date is formatted by DateTime.ToString, so its text follows the current culture.
            writer.WriteElementString("LastUpdated", LastUpdated.ToString());
            writer.WriteElementString("CameraId", CameraId.ToString());
            writer.WriteElementString("UpdatedBy", UpdatedBy);

            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader)
        {
        }

        #endregion

        #region Prop/Var

        public DateTime LastUpdated { get; set; }

        public int CameraId { get; set; }

        public string CameraName { get; set; }

        public string DisplayText { get; set; }

        public string UpdatedBy { get; set; }

        #endregion
    }
}
