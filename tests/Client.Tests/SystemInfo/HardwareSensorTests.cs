using System;
using System.Diagnostics;
using System.IO;
using Dranetia;
using Integral.Common.SystemMonitor;
using OpenHardwareMonitor.Hardware;
using Xunit;
using HwSensorType = OpenHardwareMonitor.Hardware.SensorType;

namespace Client.Tests.SystemInfo
{
    public class HardwareSensorTests
    {
        /// <summary>
        /// The monitor in a child process that sees its own /sys/class/hwmon (a private mount
        /// namespace, so the test runs as root): a CPU chip and a board chip with known readings,
        /// and a battery that reads only a voltage, made last so that it is listed first.
        /// </summary>
        [Fact]
        public void MotherboardMonitor_ReadsTheCpuAndBoardTemperatures()
        {
            // A fresh directory per run keeps parallel runs apart; the finally block deletes it
            // with everything in it.
            string dir = Path.Combine(Path.GetTempPath(), "sysmon-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // CodeBase is a URI; LocalPath turns it into the folder whose assemblies the child
                // program is compiled against and loaded from.
                string bin = Path.GetDirectoryName(new Uri(typeof(SystemMonitorManager).Assembly.CodeBase).LocalPath);
                File.WriteAllText(Path.Combine(dir, "monitor.cs"),
                    "class M { static void Main() { var m = Integral.Common.SystemMonitor.SystemMonitorManager.MotherboardMonitor;"
                    + " System.Console.Write(m.CPUTemp + \" \" + m.MotherboardTemp); } }");
                // Run fails the test on a non-zero exit code, so a compile error stops here.
                Run(dir, "mcs", "-out:monitor.exe -lib:\"" + bin + "\" -r:Integral.Common.SystemMonitor.dll -r:Integral.Common.SystemInfo.dll monitor.cs");
                // The tmpfs over /sys/class exists only inside the mount namespace made by
                // 'unshare -m', so the host's sysfs is left alone. Readings are in thousandths:
                // 45000 is 45 degrees, 50800 is 50.8. MONO_PATH lets mono find the referenced
                // assemblies, and 'exec' makes mono's output and exit code those of the shell.
                string hwmon = "mount -t tmpfs none /sys/class && cd /sys/class && mkdir -p hwmon/hwmon0 hwmon/hwmon1 hwmon/hwmon2"
                    + " && echo coretemp > hwmon/hwmon0/name && echo 45000 > hwmon/hwmon0/temp1_input && echo 50800 > hwmon/hwmon0/temp2_input"
                    + " && echo nct6775 > hwmon/hwmon1/name && echo 35000 > hwmon/hwmon1/temp1_input"
                    + " && echo BAT0 > hwmon/hwmon2/name && echo 12600 > hwmon/hwmon2/in0_input"
                    + " && MONO_PATH='" + bin + "' exec mono '" + Path.Combine(dir, "monitor.exe") + "'";

                // The CPU's two readings average 47.9, cut to 47; the board chip reads 35 (the
                // battery is no board sensor).
                Assert.Equal("47 35", Run(dir, "unshare", "-m sh -c \"" + hwmon + "\""));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private static string Run(string dir, string file, string arguments)
        {
            // Redirecting standard output needs UseShellExecute set to false.
            var info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, WorkingDirectory = dir, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                // Reading all output before WaitForExit keeps the child from blocking on a full
                // pipe.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, file + " failed");
                return output;
            }
        }

        [Fact]
        public void LocalHardware_AveragesPositiveReadingsOfTheTypeOverAllSubHardware()
        {
            var chip = new FakeHardware(HardwareType.SuperIO,
                new FakeSensor(HwSensorType.Temperature, 50),
                new FakeSensor(HwSensorType.Fan, 1200));
            // Averaged over the board and its sub-hardware, the positive temperatures are 40, 60
            // and 50, giving 50; the 0 and null readings are left out.
            var board = new FakeHardware(HardwareType.Mainboard,
                new FakeSensor(HwSensorType.Temperature, 40),
                new FakeSensor(HwSensorType.Temperature, 0),
                new FakeSensor(HwSensorType.Temperature, null),
                new FakeSensor(HwSensorType.Temperature, 60)) { Sub = new IHardware[] { chip } };

            var local = new LocalHardware(board);

            Assert.Equal(Sensors.MainBoard, local.Sensor);
            Assert.Equal(50f, local.GetValue(global::Dranetia.SensorType.Temperature));
            Assert.Equal(1200f, local.GetValue(global::Dranetia.SensorType.Fan));
            // A type with no readings gives 0.
            Assert.Equal(0f, local.GetValue(global::Dranetia.SensorType.Voltage));
            // The constructor refreshes the whole tree once.
            Assert.Equal(1, board.Updates);
            Assert.Equal(1, chip.Updates);
        }

        private class FakeSensor : ISensor
        {
            public FakeSensor(HwSensorType type, float? value) { SensorType = type; Value = value; }
            public HwSensorType SensorType { get; }
            public float? Value { get; }
        }

        private class FakeHardware : IHardware
        {
            private readonly ISensor[] sensors;
            public FakeHardware(HardwareType type, params ISensor[] sensors) { HardwareType = type; this.sensors = sensors; }
            public IHardware[] Sub = new IHardware[0];
            public int Updates;
            public HardwareType HardwareType { get; }
            public ISensor[] Sensors => sensors;
            public IHardware[] SubHardware => Sub;
            public void Update() { Updates++; }
            public void Accept(IVisitor visitor) { visitor.VisitHardware(this); }
        }
    }
}
