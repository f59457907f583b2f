/*
 * Holds connection settings, a search time window, a layout choice and camera names as an
 * XML-serializable record, with each property mapped to a named XML element.
 */
using System;
using System.Collections.Generic;
using ObraNia.Sources;
using System.Xml.Serialization;

namespace Syraro
{
	[Serializable]
	public class BlackjackSystemReference
	{
		[XmlElement("NameOrIpAddress")]
		public string SystemNameOrIp { get; set; }

		[XmlElement("Port", DataType = "int")]
		public int PortNumber { get; set; }

		[XmlElement("UserName")]
		public string UserName { get; set; }

		[XmlElement("Password")]
		public string Password { get; set; }

		[XmlElement("BeginSearch", DataType = "dateTime")]
		public DateTime BeginSearch { get; set; }

		[XmlElement("EndSearch", DataType = "dateTime")]
		public DateTime EndSearch { get; set; }

		[XmlElement("Layout")]
		public LayoutFormat Layout { get; set; }

		/// <summary>
		/// A list marked with XmlElement is written as repeated Camera elements, with no wrapping
		/// element around them.
		/// </summary>
		[XmlElement("Camera")]
		public List<string> CameraList { get; set; }
	}
}
