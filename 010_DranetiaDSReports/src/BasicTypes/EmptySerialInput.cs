/*
 * Holds one serial input's id, COM port name, serial string and last-update details, all set by
 * the constructor. WriteXml writes them as a ZoneSerialInput XML element, with SerialId first.
 */
using System;
using System.Xml;

namespace Dranetia.DSReports.BasicTypes
{
    class EmptySerialInput
    {
        #region Public Methods
        /// <summary>
        /// Each argument is stored unchanged in the property of the matching name.
        /// </summary>
        public EmptySerialInput(int serialId, string comPortName, string serialString, DateTime lastUpdated, string updatedBy)
        {
            SerialId = serialId;
            ComPortName = comPortName;
            SerialString = serialString;
            LastUpdated = lastUpdated;
            UpdatedBy = updatedBy;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ZoneSerialInput");

            writer.WriteElementString("SerialId", SerialId.ToString());
            writer.WriteElementString("ComPortName", ComPortName);
            writer.WriteElementString("SerialString", SerialString);
            // The date text comes from DateTime.ToString, so it follows the current culture. The
            // string properties are written exactly as given.
            writer.WriteElementString("LastUpdated", LastUpdated.ToString());
            writer.WriteElementString("UpdatedBy", UpdatedBy);

            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader)
        {

        }
        #endregion

        #region Prop/Var

        public int SerialId { get; set; }

        public string SerialString { get; set; }

        public string ComPortName { get; set; }

        public DateTime LastUpdated { get; set; }

        public string UpdatedBy { get; set; }
        #endregion
    }
}
