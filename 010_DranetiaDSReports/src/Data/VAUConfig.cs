/*
 * Builds a VAU computer's configuration from the database and writes it as XML. GetInfo reads the
 * main row by ComputerId, then turns each storage location id, COM port id and input device id
 * into a child object: it sets the id, calls the child's GetInfo and adds the child to a list.
 * WriteXml writes the scalar fields, then one wrapper per list containing each child's own XML.
 * ComputerId must be set before GetInfo, and because the lists are never cleared, a second call
 * appends duplicate children.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Xml;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports.Data
{
    internal class VAUConfig
    {
        #region Constructor
        public VAUConfig()
        {
            this.COMPorts = new List<EmptyCOMPort>();
            this.StorageLocations = new List<StorageLocation>();
            this.InputDevices = new List<VideoInputDevice>();
        }
        #endregion

        #region Public Methods
        public void GetInfo(DSSystem sys, Guid dmsid)
        {
            // If no row comes back, the scalar properties keep their defaults, but the child
            // lookups below still run.
            DataTable dt = DBHelper.Instance.GetVAUConfiguration(sys, this.ComputerId);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                this.VAUName = dr["ComputerName"].ToString().Trim();
                this.UpdatedBy = dr["UpdatedBy"].ToString().Trim();
                // IPAddress.Parse throws a FormatException if the column text is not a valid
                // address.
                this.VAUIp = IPAddress.Parse(dr["IpAddress"].ToString().Trim());
                this.PreAlarmMB = Convert.ToInt32(dr["PrealarmMB"]);
                this.VideoServerPort = Convert.ToInt32(dr["VideoServerPort"]);
                this.AnalogLicenseCount = Convert.ToInt32(dr["AnalogLicense"]);
                this.LastUpdated = DateTime.Parse(dr["LastUpdated"].ToString().Trim());
                // The MacAddress column is optional in the result; when it is absent the property
                // becomes an empty string instead of staying null.
                if(dr.Table.Columns.Contains("MacAddress"))
                    this.MacAddress = dr["MacAddress"].ToString().Trim().ToUpper();
                else
                    this.MacAddress = string.Empty;
          
            }

            List<int> locationIds = DBHelper.Instance.GetStorageLocationIdsByComputerId(sys, this.ComputerId);
            foreach (int id in locationIds)
            {
                StorageLocation loc = new StorageLocation();
                loc.StorageLocationId = id;
                loc.GetInfo(sys);
                this.StorageLocations.Add(loc);
            }

            // COM ports are looked up by the dmsid argument, not by ComputerId like the other two
            // child lists.
            List<int> comIds = DBHelper.Instance.GetCOMIds(sys, dmsid);
            foreach (int id in comIds)
            {
                EmptyCOMPort com = new EmptyCOMPort();
                com.SerialId = id;
                com.GetInfo(sys);
                this.COMPorts.Add(com);
            }

            List<int> inputIds = DBHelper.Instance.GetInputDeviceIds(sys, this.ComputerId);
            foreach (int id in inputIds)
            {
                VideoInputDevice dev = new VideoInputDevice();
                dev.VideoInputDeviceId = id;
                dev.GetInfo(sys);
                this.InputDevices.Add(dev);
            }
        }

        /// <summary>
        /// Writes child elements straight into the caller's currently open element and opens no
        /// element of its own, so the caller must have started one.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("VAUName", this.VAUName);
            writer.WriteElementString("UpdatedBy", this.UpdatedBy);
            // VAUIp is null when GetInfo found no row; an empty string is written in its place.
            writer.WriteElementString("VAUIp", this.VAUIp != null ? this.VAUIp.ToString() : string.Empty);
            writer.WriteElementString("MacAddress", this.MacAddress);
            writer.WriteElementString("ComputerId", this.ComputerId.ToString());
            writer.WriteElementString("PreAlarmMB", this.PreAlarmMB.ToString());
            writer.WriteElementString("VideoServerPort", this.VideoServerPort.ToString());
            writer.WriteElementString("AnalogLicenseCount", this.AnalogLicenseCount.ToString());
            writer.WriteElementString("LastUpdated", this.LastUpdated.ToString());
            writer.WriteStartElement("VAUComPorts");
            foreach (var com in this.COMPorts)
            {
                com.WriteXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("VAUStorageLocations");
            foreach (var location in this.StorageLocations)
            {
                location.WriteXml(writer);
            }
            writer.WriteEndElement();


            writer.WriteStartElement("VAUInputDevices");
            foreach (var device in this.InputDevices)
            {
                device.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader)
        {
        }
        #endregion

        #region Properties
        public string VAUName { get; set; }

        public string UpdatedBy { get; set; }

        public IPAddress VAUIp { get; set; }

        public int ComputerId { get; set; }

        public int PreAlarmMB { get; set; }

        public int VideoServerPort { get; set; }

        public int AnalogLicenseCount { get; set; }

        public DateTime LastUpdated { get; set; }

        public String MacAddress { get; set; }

        /// <summary>
        /// These lists are private, so GetInfo is the only way to fill them; they are created in
        /// the constructor so WriteXml can loop over them even when empty.
        /// </summary>
        private List<EmptyCOMPort> COMPorts { get; set; }

        private List<StorageLocation> StorageLocations { get; set; }

        private List<VideoInputDevice> InputDevices { get; set; }
        #endregion

        
    }
}
