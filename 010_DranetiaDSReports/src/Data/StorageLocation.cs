/*
 * Loads one storage location's settings and writes them as a StorageLocation XML element.
 * StorageLocationId must be set before GetInfo, because it is the lookup key. When the query
 * returns no rows, every other property keeps its default value.
 */
using System;
using System.Data;
using System.Xml;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports.Data
{
    internal class StorageLocation
    {
        #region Constructor
        
        public StorageLocation()
        {
        }

        #endregion

        #region Public Methods

        public void GetInfo(DSSystem sys)
        {
            DataTable dt = DBHelper.Instance.GetStorageLocationInfo(sys, this.StorageLocationId);
            // Only the first row is used; any extra rows are ignored.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                this.MinFreeMB = Convert.ToInt32(dr["MinFreeMB"]);
                this.TotalMB = Convert.ToInt32(dr["TotalMB"]);
                this.UnusedMB = Convert.ToInt32(dr["UnusedMB"]);
                // ReservedForStorage and Available are parsed from trimmed text, so they must read
                // "True" or "False" or a FormatException is thrown. StorageType is numeric: 0
                // gives false and any other value, such as 1, gives true.
                this.IsActive = Convert.ToBoolean(dr["ReservedForStorage"].ToString().Trim());
                this.IsNetworkStorage = Convert.ToBoolean(Convert.ToInt32(dr["StorageType"]));
                this.IsAvailable = Convert.ToBoolean(dr["Available"].ToString().Trim());
                this.Drive = dr["Drive"].ToString().Trim();
                // DateTime.Parse reads the text with the current culture, so the stored format
                // must match that culture.
                this.LastUpdated = DateTime.Parse(dr["LastUpdated"].ToString().Trim());
                this.UpdatedBy = dr["UpdatedBy"].ToString().Trim();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // The element is opened here, so a caller can write several locations one after
            // another inside its own wrapper.
            writer.WriteStartElement("StorageLocation");
            writer.WriteElementString("MinFreeMB", this.MinFreeMB.ToString());
            writer.WriteElementString("TotalMB", this.TotalMB.ToString());
            writer.WriteElementString("UnusedMB", this.UnusedMB.ToString());
            writer.WriteElementString("IsNetworkStorage", this.IsNetworkStorage.ToString());
            writer.WriteElementString("IsActive", this.IsActive.ToString());
            writer.WriteElementString("IsAvailable", this.IsAvailable.ToString());
            writer.WriteElementString("Drive", this.Drive);
            writer.WriteElementString("UpdatedBy", this.UpdatedBy);
            // The date is written with the current culture's default format, not a fixed XML date
            // format.
            writer.WriteElementString("LastUpdated", this.LastUpdated.ToString());
            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader)
        {
        }
        #endregion

        #region Properties

        public int MinFreeMB { get; set; }

        public int TotalMB { get; set; }

        public int UnusedMB { get; set; }

        public int StorageLocationId { get; set; }

        public bool IsNetworkStorage { get; set; }

        public bool IsActive { get; set; }

        public bool IsAvailable { get; set; }

        public string Drive { get; set; }

        public DateTime LastUpdated { get; set; }

        public string UpdatedBy { get; set; }
        #endregion
    }
}
