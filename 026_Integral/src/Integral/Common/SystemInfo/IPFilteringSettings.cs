using System;
using System.Linq;
using System.Collections;
using System.Xml.Serialization;
using System.IO;

namespace Integral.Common.SystemInfo
{
    /// <summary>
    /// XML-serialized settings; the XmlSerializer writes the public fields, so renaming a field
    /// breaks files that were saved earlier.
    /// </summary>
    public class IPFilteringSettings
    {
        /// <summary>
        /// A flag that indicates whether IP filtering security is enabled or not
        /// </summary>
        public bool IPFilterSecurityEnabled=true;

        /// <summary>
        /// An ArrayList of port numbers for a TCP connecton
        /// </summary>
        public ArrayList TCPports=null;

        /// <summary>
        /// An ArrayList of port numbers for a UDP connection
        /// </summary>
        public ArrayList UDPports=null;

        /// <summary>
        /// Other protocols to be enable along with the norm.
        /// </summary>
        public ArrayList OtherProtocols=null ;

        /// <summary>
        /// Default constructor
        /// </summary>
        public IPFilteringSettings()
        {
        }

        /// <summary>
        /// Load the datas/Settings from XML Disk
        /// </summary>
        /// <param name="path">File path for XML Serialization</param>
        /// <returns>Deserialized file as an object </returns>
        public static IPFilteringSettings LoadFromFile(string path)
        {
            IPFilteringSettings settings;
            if(File.Exists(path))
            {
                Console.WriteLine("Loading: " + path); 
                // If Deserialize throws, the stream is never closed and the file stays locked for
                // this process.
                FileStream stream=new FileStream(path,FileMode.Open);
                XmlSerializer xs=new XmlSerializer(typeof(IPFilteringSettings));
                // Lists that are missing from the file may come back null, unlike the defaults
                // below, which are always non-null.
                settings=(IPFilteringSettings)xs.Deserialize(stream);
                stream.Close();
            }
            else
            {
                Console.WriteLine(path + " NOT FOUND!");
                // Defaults used when no file exists: TCP ports 18772 to 18778, seven in all, and a
                // single UDP entry "0". Nothing is written to disk.
                settings=new IPFilteringSettings();
                settings.TCPports =new ArrayList();
                settings.UDPports=new ArrayList();
                settings.OtherProtocols=new ArrayList();
                settings.TCPports.Add("18772");
                settings.TCPports.Add("18773");
                settings.TCPports.Add("18774");
                settings.TCPports.Add("18775");
                settings.TCPports.Add("18776");
                settings.TCPports.Add("18777");
                settings.TCPports.Add("18778");
                settings.UDPports.Add("0");
            }
            return settings;
        }

        /// <summary>
        /// save the file to XML
        /// </summary>
        /// <param name="settings">Settings to be saved</param>
        /// <param name="path">File path for serialization</param>
        public static void SaveToFile(IPFilteringSettings settings,string path)
        {
            // FileMode.Create truncates an existing file; if Serialize throws, the stream is left
            // open and the file may be partly written.
            FileStream stream=new FileStream(path,FileMode.Create);
            XmlSerializer xs=new XmlSerializer(typeof(IPFilteringSettings));
            xs.Serialize(stream,settings);
            stream.Close();
        }
    }
}
