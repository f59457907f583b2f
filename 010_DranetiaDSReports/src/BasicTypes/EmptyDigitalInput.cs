/*
 * Holds one digital input point's id, device and point numbers, name and last-update details, and
 * writes them as a ZoneDigitalInput XML element through WriteXml. The constructor fills every
 * value. No database call is made, so the values come entirely from whoever constructs the
 * instance.
 */
using System;
using Dranetia.DSReports.Data;
using System.Xml;

namespace Dranetia.DSReports.BasicTypes
{
    class EmptyDigitalInput
    {
        #region Public Methods

        /// <summary>
        /// pointId is stored as DigitalInputId. The device and point numbers are kept as given,
        /// with no range check.
        /// </summary>
        public EmptyDigitalInput(int pointId, int deviceNumber, int pointNumber, string inputName, DateTime lastUpdated, string updatedBy)
        {
            DigitalInputId = pointId;
            DigitalInputDeviceNumber = deviceNumber;
            DigitalInputPointNumber = pointNumber;
            DigitalInputName = inputName;
            LastUpdated = lastUpdated;
            UpdatedBy = updatedBy;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ZoneDigitalInput");

            writer.WriteElementString("DigitalInputId", DigitalInputId.ToString());
            // ToString is called on the name, so a null DigitalInputName throws
            // NullReferenceException here. A null UpdatedBy, by contrast, is passed to the writer
            // as it is.
            writer.WriteElementString("DigitalInputName", DigitalInputName.ToString());
            writer.WriteElementString("DigitalInputDeviceNumber", DigitalInputDeviceNumber.ToString());
            writer.WriteElementString("DigitalInputPointNumber", DigitalInputPointNumber.ToString());
            writer.WriteElementString("LastUpdated", LastUpdated.ToString());
            writer.WriteElementString("UpdatedBy", UpdatedBy);

            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader)
        {
        }
        #endregion

        #region Prop/Var

        public int DigitalInputId { get; set; }

        public int DigitalInputDeviceNumber { get; set; }

        public int DigitalInputPointNumber { get; set; }

        public string DigitalInputName { get; set; }

        public DateTime LastUpdated { get; set; }

        public string UpdatedBy { get; set; }
        #endregion
    }
}
