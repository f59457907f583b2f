using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace ServiceCommon.ControlPointCache
{
    /// <summary>
    /// Read-only view of the client's system cache (ControlPointCache.xml, written by LocalCache):
    /// the user's copy under ApplicationData\Dranetia, else the machine-wide one under
    /// CommonApplicationData\Dranetia. Each element under Systems is one system.
    /// </summary>
    public class CacheFile
    {
        private const string FileName = "ControlPointCache.xml";
        private readonly XElement[] _systems;

        public CacheFile()
        {
            var path = new[] { Environment.SpecialFolder.ApplicationData, Environment.SpecialFolder.CommonApplicationData }
                .Select(folder => Path.Combine(Path.Combine(Environment.GetFolderPath(folder), "Dranetia"), FileName))
                .FirstOrDefault(File.Exists);
            _systems = path == null
                ? new XElement[0]
                : XDocument.Load(path).Descendants().Where(e => e.Name.LocalName == "Systems").Elements().ToArray();
        }

        /// <summary>The cached system whose address equals ip (case ignored), or null.</summary>
        public IntegralSystemInfo GetSystemByIp(string ip)
        {
            return _systems.Where(s => string.Equals(Value(s, "IpAddress"), ip, StringComparison.OrdinalIgnoreCase))
                .Select(s => new IntegralSystemInfo { Name = Value(s, "Name"), IpAddress = Value(s, "IpAddress"), SQLPort = Value(s, "SQLPort") })
                .FirstOrDefault();
        }

        /// <summary>The host name DNS gives for an address (or the canonical name for a host name).</summary>
        public string GetHostNameFromIp(string ip)
        {
            return Dns.GetHostEntry(ip).HostName;
        }

        private static string Value(XElement system, string name)
        {
            var element = system.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            return element == null ? null : element.Value;
        }
    }

    /// <summary>One system as the cache file holds it.</summary>
    public class IntegralSystemInfo
    {
        public string Name { get; set; }
        public string IpAddress { get; set; }
        /// <summary>SQL Server port as text; "0000" means none.</summary>
        public string SQLPort { get; set; }
    }
}
