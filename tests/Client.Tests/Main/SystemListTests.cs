using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Integral.Common.Persistence;
using Syraro.Tasks;
using Syraro.Tasks.Setup.Settings;
using Xunit;

namespace Client.Tests.Main
{
    // The system list as it is kept outside the client's own cache: the service user's list of
    // systems seen (ControlPointCache, which ConnectionManager and the password change update)
    // and the administrator's backup file that the settings import systems from (IniFileParser).
    [Collection("LocalCache")]
    public class SystemListTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "SystemList-" + Guid.NewGuid().ToString("N"));

        public SystemListTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        // The cache read from a file of the test's own instead of the user's profile.
        private sealed class Cache : ControlPointCache
        {
            public Cache(string path) : base(true)
            {
                LoadXml(path);
            }
        }

        /// <summary>
        /// Reads the saved file as raw XML (the persistence namespace plus the serializer's array
        /// namespace), so the checks see what is on disk.
        /// </summary>
        private static string[][] Systems(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("d", "http://schemas.vendor.example/2007/07/Persistence");
            ns.AddNamespace("a", "http://schemas.microsoft.com/2003/10/Serialization/Arrays");
            return doc.SelectNodes("/d:ControlPointSettings/d:Systems/a:anyType", ns).Cast<XmlNode>()
                .Select(n => new[] { n["Name"].InnerText, n["IpAddress"].InnerText, n["Username"].InnerText })
                .ToArray();
        }

        [Fact]
        public void SystemsAreAddedOnceByNameOrAddressAndRemovedByEither()
        {
            string path = Path.Combine(_dir, "ControlPointCache.xml");
            Cache cache = new Cache(path);
            cache.AddSystem("Lobby", "10.0.0.5");
            cache.AddSystem("LOBBY", "10.0.0.6");
            cache.AddSystem("Dock", "10.0.0.5");
            cache.AddSystem("Dock", "DVR-7.Example", "operator", "x");
            // Markup characters in a name must come back unchanged after the save.
            cache.AddSystem("A&B <'\">", "10.0.0.8", "admin", "y");
            cache.Save(path);

            Assert.Equal(new[]
            {
                new[] { "Lobby", "10.0.0.5", "admin" },
                new[] { "Dock", "DVR-7.Example", "operator" },
                new[] { "A&B <'\">", "10.0.0.8", "admin" },
            }, Systems(path));

            cache = new Cache(path);
            // "dvr-7.example" matches DVR-7.Example, so Yard is not added. Removal by name or
            // address ignores case too, and an unknown name removes nothing.
            cache.AddSystem("Yard", "dvr-7.example");
            cache.RemoveSystemByName("lobby");
            cache.RemoveSystemByAddress("DVR-7.EXAMPLE");
            cache.RemoveSystemByName("A&B <'\">");
            cache.RemoveSystemByName("Nowhere");
            cache.Save(path);

            Assert.Empty(Systems(path));
        }

        [Fact]
        public void TheFirstSaveCreatesTheCacheFolder()
        {
            // The Dranetia folder does not exist yet, so Save has to create it.
            string path = Path.Combine(_dir, "Dranetia", "ControlPointCache.xml");
            Cache cache = new Cache(path);
            cache.AddSystem("Lobby", "10.0.0.5");
            cache.Save(path);

            Assert.Equal("Lobby", Systems(path).Single()[0]);
        }

        [Fact]
        public void TheListRemovesASystemThatTheClientsCacheSaved()
        {
            string path = Path.Combine(_dir, "ControlPointCache.xml");
            LocalCache.CustomApplicationData = Path.Combine(_dir, "AppData");
            LocalCache.Load();
            LocalCache.Instance.Systems.Add(new IntegralSystem("Lobby", "10.0.0.5") { Username = "admin" });
            // A file written by LocalCache is read and changed by ControlPointCache, so both keep
            // the same root and Systems layout.
            LocalCache.Instance.Save(path);
            Assert.Equal("Lobby", Systems(path).Single()[0]);

            Cache cache = new Cache(path);
            cache.RemoveSystemByName("lobby");
            cache.Save(path);

            Assert.Empty(Systems(path));
        }

        [Fact]
        public void TheBackupFileGivesItsSectionsWithTheLastValueOfEachKey()
        {
            // This file checks five rules. A key before any section is dropped. A repeated key
            // keeps its last value. Only the first '=' splits, so "a=b" survives. A line without
            // '=' adds nothing. An empty last section still exists.
            const string file =
                "; DSAdmin backup\r\n" +
                "Orphan=1\r\n" +
                "[INIGlobal]\r\n" +
                "Version=2\r\n" +
                "[Lobby]\r\n" +
                "TCPIPAddress=10.0.0.5\r\n" +
                "AutoConnect=True\r\n" +
                "TCPIPAddress=10.0.0.9\r\n" +
                "Note=a=b\r\n" +
                "no equals sign\r\n" +
                "[Dock]\r\n";
            IniFileParser parser = new IniFileParser();
            using (StreamReader reader = new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(file))))
                parser.ReadStream(reader);

            Assert.Equal(new[] { "INIGlobal", "Lobby", "Dock" }, parser.Sections.Select(s => s.Name));
            Assert.Null(parser.GetSection("INIGlobal").GetValue("Orphan"));
            IniSection lobby = parser.GetSection("Lobby");
            Assert.Equal("10.0.0.9", lobby.GetValue("TCPIPAddress"));
            Assert.Equal("True", lobby.GetValue("AutoConnect"));
            Assert.Equal("a=b", lobby.GetValue("Note"));
            Assert.Equal(3, lobby.Dictionary.Count);
            Assert.Null(lobby.GetValue("Password"));
            Assert.Empty(parser.GetSection("Dock").Dictionary);
            Assert.Null(parser.GetSection("Yard"));
        }
    }
}
