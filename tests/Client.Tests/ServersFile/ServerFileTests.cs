using System;
using System.Collections.Generic;
using System.IO;
using dsServersFile;
using Xunit;

namespace Client.Tests.ServersFile
{
    /// <summary>
    /// 006 dsServersFile: the server list. Reading DSServers.ini goes through kernel32's profile
    /// calls, which do not exist on Linux/Mono, so the list is read here from a legacy .dss file
    /// (a saved recordset), which ReadFile converts.
    /// </summary>
    public class ServerFileTests : IDisposable
    {
        private readonly string mDir;

        public ServerFileTests()
        {
            mDir = Path.Combine(Path.GetTempPath(), "ServersFile_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// Writing the new .ini file starts in CreateNewFile, which formats the date with
        /// VB6.Support.Format from Microsoft.VisualBasic.Compatibility. Mono has no such assembly,
        /// so there the job stops at that call, after the system list is rebuilt; on .NET it runs
        /// on.
        /// </summary>
        private static void RunUpToTheIniFile(Action job)
        {
            try
            {
                job();
            }
            catch (FileNotFoundException ex) when (ex.FileName != null && ex.FileName.StartsWith("Microsoft.VisualBasic.Compatibility"))
            {
            }
        }

        private dsServerFile ReadLegacyFile()
        {
            // Zed comes before Alpha on purpose, so the name sort is exercised.
            return ReadLegacyFile(new[] { new object[] { "Zed", "10.0.0.9", true, "zed" }, new object[] { "Alpha", "10.0.0.1", false, "alpha" } });
        }

        private dsServerFile ReadLegacyFile(object[][] systems)
        {
            var saved = new ADODB.Recordset();
            saved.Fields.Append("SystemName", ADODB.DataTypeEnum.adVarChar, 128);
            saved.Fields.Append("IPAddress", ADODB.DataTypeEnum.adVarChar, 15);
            saved.Fields.Append("AutoConnect", ADODB.DataTypeEnum.adBoolean);
            saved.Fields.Append("NetworkName", ADODB.DataTypeEnum.adVarChar, 128);
            saved.Open(Type.Missing, Type.Missing);
            foreach (var system in systems)
            {
                saved.AddNew(Type.Missing, Type.Missing);
                saved.Fields["SystemName"].Value = system[0];
                saved.Fields["IPAddress"].Value = system[1];
                saved.Fields["AutoConnect"].Value = system[2];
                saved.Fields["NetworkName"].Value = system[3];
                saved.Update(Type.Missing, Type.Missing);
            }
            string file = Path.Combine(mDir, "Servers.dss");
            // ADTG is the saved-recordset format that ReadFile converts.
            saved.Save(file, ADODB.PersistFormatEnum.adPersistADTG);

            var servers = new dsServerFile();
            RunUpToTheIniFile(() => servers.ReadFile(file, false, "admin", "pw", ""));
            return servers;
        }

        private static List<string> Names(dsServerFile servers)
        {
            var names = new List<string>();
            foreach (dsiSystem system in servers)
            {
                names.Add(system.SystemName);
            }
            return names;
        }

        [Fact]
        public void ReadFile_LegacyDss_FillsTheSystemListInNameOrder()
        {
            dsServerFile servers = ReadLegacyFile();

            Assert.Equal(new[] { "Alpha", "Zed" }, Names(servers));
            dsiSystem zed = servers["Zed"];
            // Zed is first in the file yet gets ID 2, so IDs follow name order. Systems from a
            // .dss file get refresh interval 20 and the user and password passed to ReadFile.
            Assert.Equal(2, zed.SystemID);
            Assert.Equal("10.0.0.9", zed.TCPIPAddress);
            Assert.True(zed.AutoConnect);
            Assert.Equal("zed", zed.NetworkName);
            Assert.Equal(20, zed.RefreshInterval);
            Assert.Equal("admin", zed.UserId);
            Assert.Equal("pw", zed.Password);
        }

        [Fact]
        public void ReadFile_LegacyDssWithNoSystems_GivesAnEmptyList()
        {
            dsServerFile servers = ReadLegacyFile(new object[0][]);

            Assert.Equal(0, servers.Count);
        }

        [Fact]
        public void AddSystem_AddsTheSystemInNameOrder()
        {
            dsServerFile servers = ReadLegacyFile();

            servers.AddSystem("Mid", true, "mid", 30, "10.0.0.5", "u", "p");

            string name = "Mid";
            Assert.True(servers.SystemExists(ref name));
            Assert.Equal(new[] { "Alpha", "Mid", "Zed" }, Names(servers));
            Assert.Equal((short)30, servers["Mid"].RefreshInterval);
            Assert.Equal("10.0.0.5", servers["Mid"].TCPIPAddress);
        }

        /// <summary>
        /// An octet of 256, an empty address and a name already listed must all leave the list and
        /// Zed's settings as they were.
        /// </summary>
        [Theory]
        [InlineData("Mid", "10.0.0.256")]
        [InlineData("Mid", "")]
        [InlineData("Zed", "10.0.0.5")]
        public void AddSystem_BadAddressOrExistingName_ChangesNothing(string name, string address)
        {
            dsServerFile servers = ReadLegacyFile();

            servers.AddSystem(name, false, "other", 30, address, "u", "p");

            Assert.Equal(new[] { "Alpha", "Zed" }, Names(servers));
            Assert.Equal("10.0.0.9", servers["Zed"].TCPIPAddress);
            Assert.True(servers["Zed"].AutoConnect);
        }

        [Theory]
        [InlineData("Alpha")]
        [InlineData("O'Brien")]
        public void DeleteSystem_RemovesTheSystem(string name)
        {
            dsServerFile servers = ReadLegacyFile();
            // A name holding a single quote must be found and deleted like any other.
            servers.AddSystem("O'Brien", false, "", 20, "10.0.0.7", "u", "p");

            RunUpToTheIniFile(() => servers.DeleteSystem(ref name));

            Assert.False(servers.SystemExists(ref name));
            // Three systems before the delete, two after.
            Assert.Equal(2, servers.Count);
            Assert.DoesNotContain(name, Names(servers));
        }

        /// <summary>
        /// Valid means exactly four dot-separated decimal parts, each 0 to 255. The setter ignores
        /// an invalid address and keeps the previous one.
        /// </summary>
        [Theory]
        [InlineData("192.168.0.10", true)]
        [InlineData("0.0.0.0", true)]
        [InlineData("255.255.255.255", true)]
        [InlineData("256.1.1.1", false)]
        [InlineData("1.2.3", false)]
        [InlineData("1.2.3.4.5", false)]
        [InlineData("1.2..4", false)]
        [InlineData("a.b.c.d", false)]
        [InlineData("1.2.3.-4", false)]
        [InlineData("server01", false)]
        public void IPAddressIsValid_DecidesWhichAddressASystemKeeps(string address, bool valid)
        {
            var system = new dsiSystem();
            system.TCPIPAddress = "10.0.0.1";

            system.TCPIPAddress = address;

            Assert.Equal(valid ? address : "10.0.0.1", system.TCPIPAddress);
        }
    }
}
