using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DSSmartDrive;
using Integral.Common.HealthMonitor;
using Integral.Common.SystemInfo;
using Zenvito.License.LOXLicense;
using Xunit;

namespace Client.Tests.SystemInfo
{
    public class HealthMonitorTests
    {
        // One SMART data entry (ID, flags, value) and its threshold entry, in the 2 + 30 x 12 byte
        // layout both WMI blocks use.
        private static List<SmartAttributeEx> ParseOne(int id, int flags, int value, int threshold)
        {
            // Both blocks are 512 bytes; the 30 entries of 12 bytes after the 2-byte header fill
            // 362 of them.
            var data = new byte[512];
            var limits = new byte[512];
            data[2] = (byte)id; data[3] = (byte)flags; data[5] = (byte)value;
            // The threshold entry sits in the same place and carries the same ID as the data
            // entry.
            limits[2] = (byte)id; limits[3] = (byte)threshold;
            return SmartDrives.Parse(data, limits);
        }

        [Theory]
        [InlineData(1, 36, 36, true)]     // pre-failure attribute at its threshold
        [InlineData(1, 10, 36, true)]     // and below it
        [InlineData(1, 37, 36, false)]    // above it
        [InlineData(0, 10, 36, false)]    // an advisory attribute never makes failure imminent
        [InlineData(1, 10, 0, false)]     // a zero threshold never fails
        public void Smart_FailureIsImminentOnlyWhenAPreFailureAttributeReachesItsThreshold(int flags, int value, int threshold, bool imminent)
        {
            // ID 5 is read as the reallocated sectors count.
            SmartAttributeEx attr = ParseOne(5, flags, value, threshold).Single();

            Assert.Equal(SmartAttributeType.ReallocatedSectorsCount, attr.smartAttr.AttributeType);
            Assert.Equal(value, attr.smartAttr.Value);
            Assert.Equal(threshold, attr.threshold);
            Assert.Equal(imminent, attr.smartAttr.FailureImminent);
        }

        [Fact]
        public void Smart_SkipsEmptyEntries_AndAnAttributeWithoutThresholdGetsZero()
        {
            var data = new byte[512];
            // Offset 14 is the second entry's ID byte and 17 its value byte; the first entry keeps
            // ID 0 and is skipped.
            data[2 + 12] = 194; data[2 + 12 + 3] = 35;   // second entry: temperature, first left empty
            List<SmartAttributeEx> attrs = SmartDrives.Parse(data, new byte[512]);

            SmartAttributeEx attr = Assert.Single(attrs);
            Assert.Equal(SmartAttributeType.Temperature, attr.smartAttr.AttributeType);
            Assert.Equal(35, attr.smartAttr.Value);
            // The limits block is all zeros, so no threshold entry matches and the threshold is 0.
            Assert.Equal(0, attr.threshold);
        }

        [Fact]
        public void IPFilteringSettings_SavedSettingsLoadBack_AndAMissingFileGivesTheDefaults()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                // A missing file gives the defaults and, as checked below, is not created by
                // loading.
                IPFilteringSettings defaults = IPFilteringSettings.LoadFromFile(path);
                Assert.True(defaults.IPFilterSecurityEnabled);
                // The defaults are the seven TCP ports 18772 to 18778, held as strings.
                Assert.Equal(Enumerable.Range(18772, 7).Select(p => p.ToString()), defaults.TCPports.Cast<string>());
                Assert.Equal(new[] { "0" }, defaults.UDPports.Cast<string>());
                Assert.False(File.Exists(path));

                defaults.IPFilterSecurityEnabled = false;
                // Changing every list away from its default shows that the values come from the
                // file, not from the defaults.
                defaults.TCPports.RemoveAt(0);
                defaults.OtherProtocols.Add("47");
                IPFilteringSettings.SaveToFile(defaults, path);
                IPFilteringSettings loaded = IPFilteringSettings.LoadFromFile(path);

                Assert.False(loaded.IPFilterSecurityEnabled);
                Assert.Equal(defaults.TCPports.Cast<string>(), loaded.TCPports.Cast<string>());
                Assert.Equal(new[] { "0" }, loaded.UDPports.Cast<string>());
                Assert.Equal(new[] { "47" }, loaded.OtherProtocols.Cast<string>());
            }
            finally
            {
                // File.Delete does not throw when the file does not exist.
                File.Delete(path);
            }
        }

        [Fact]
        public void LoxDatabase_ReportsProductsSerialNumbersAndKeys()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(path,
                "<LoxDatabase>" +
                "<SerialNumber Type=\"MotherboardSerialNumber\">MB-42</SerialNumber>" +
                "<Product Name=\"Recorder\" SerialNumberType=\"MotherboardSerialNumber\" />" +
                "<Product Name=\"Token\" SerialNumberType=\"ProductID\" />" +
                "<LicenseKey Product=\"Recorder\">KEY-FROM-FILE</LicenseKey>" +
                "</LoxDatabase>");
            try
            {
                LoxDatabase db = LoxDatabase.LoadDatabase(path);

                // FindProduct gives the index in file order: Token is second, so 1; a name not in
                // the file gives -1.
                Assert.Equal(1, db.FindProduct("Token"));
                Assert.Equal(-1, db.FindProduct("Missing"));
                Assert.Equal("MB-42", db.GetSerialNumber(db.Products["Recorder"].SerialNumberType));
                // The file has no serial number of the ProductID type, so "N/A" is reported.
                Assert.Equal("N/A", db.GetSerialNumber(db.Products["Token"].SerialNumberType));
                Assert.Equal("KEY-FROM-FILE", db.LicenseKeys["Recorder"].LicenseKey);
                // A token licence has no key in the file; the health monitor then reads the registry.
                Assert.Null(db.LicenseKeys["Token"]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// A missing file, a different root element, a product with serial number type Dongle, and
        /// an unclosed root must all give null rather than throw.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("<NotALicence />")]
        [InlineData("<LoxDatabase><Product Name=\"X\" SerialNumberType=\"Dongle\" /></LoxDatabase>")]
        [InlineData("<LoxDatabase>")]
        public void LoxDatabase_GivesNullForAMissingOrForeignFile(string content)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            if (content != null) File.WriteAllText(path, content);
            try
            {
                Assert.Null(LoxDatabase.LoadDatabase(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ServiceMonitor_ReportsEachStopOnce_AndChecksOnlyMonitoredServices()
        {
            // Checks run here only when the test calls Check.
            using (var monitor = new TestServiceMonitor("VideoServer", "SNMP"))
            {
                var messages = new List<string>();
                monitor.MonitoredServiceStopped += messages.Add;

                Assert.Equal(new[] { "VideoServer", "SNMP" }, monitor.MonitoredServices);
                Assert.Equal(2, monitor.GetMonitoredServicesCount());

                monitor.Running.Add("VideoServer");
                // Only VideoServer counts as running, so SNMP is reported stopped.
                monitor.Check();                      // SNMP is found stopped
                monitor.Check();                      // and not reported again
                Assert.Equal(new[] { "Monitored service stopped: SNMP" }, messages);
                // The running set ignores case, so the lower-case name is still found.
                Assert.True(monitor.CheckMonitoredService("videoserver"));
                Assert.False(monitor.CheckMonitoredService("SNMP"));

                monitor.Running.Add("SNMP");
                monitor.Check();
                monitor.Running.Remove("SNMP");
                monitor.Check();                      // a new stop after running again is reported
                Assert.Equal(2, messages.Count);

                monitor.Running.Add("Other");
                // A running service that is not monitored still gives false.
                Assert.False(monitor.CheckMonitoredService("Other"));
            }
        }

        private class TestServiceMonitor : ServiceMonitor
        {
            /// <summary>
            /// Lookups ignore case, like service names.
            /// </summary>
            public readonly HashSet<string> Running = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public TestServiceMonitor(params string[] services) : base(services, Timeout.Infinite) { }
            protected override bool IsServiceRunning(string serviceName) { return Running.Contains(serviceName); }
            /// <summary>
            /// Exposes the protected check so each test step runs exactly one pass.
            /// </summary>
            public void Check() { CheckServices(); }
        }
    }
}
