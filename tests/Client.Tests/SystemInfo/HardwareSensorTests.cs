using System;
using System.Collections.Generic;
using System.Linq;
using Dranetia;
using OpenHardwareMonitor.Hardware;
using Xunit;
using HwSensorType = OpenHardwareMonitor.Hardware.SensorType;

namespace Client.Tests.SystemInfo
{
    public class HardwareSensorTests
    {
        [Fact]
        public void OpenHw_FindsTheMemoryThroughTheStandIn_AndFiltersBySensor()
        {
            using (var hw = new OpenHw())
            {
                hw.EnabledSensors = Sensors.RAM;
                hw.Open();

                IList<LocalHardware> ram = hw.GetHardwareSync(Sensors.RAM, TimeSpan.FromSeconds(3));

                Assert.Single(ram);
                float load = ram[0].GetValue(global::Dranetia.SensorType.Load);
                Assert.InRange(load, 0.001f, 100f);
                // Only hardware whose category lies inside the mask is returned.
                Assert.Empty(hw.GetHardware(Sensors.CPU | Sensors.MainBoard));
                Assert.Single(hw.GetHardware(Sensors.All));
            }
        }

        [Fact]
        public void LocalHardware_AveragesPositiveReadingsOfTheTypeOverAllSubHardware()
        {
            var chip = new FakeHardware(HardwareType.SuperIO,
                new FakeSensor(HwSensorType.Temperature, 50),
                new FakeSensor(HwSensorType.Fan, 1200));
            var board = new FakeHardware(HardwareType.Mainboard,
                new FakeSensor(HwSensorType.Temperature, 40),
                new FakeSensor(HwSensorType.Temperature, 0),
                new FakeSensor(HwSensorType.Temperature, null),
                new FakeSensor(HwSensorType.Temperature, 60)) { Sub = new IHardware[] { chip } };

            var local = new LocalHardware(board);

            Assert.Equal(Sensors.MainBoard, local.Sensor);
            Assert.Equal(50f, local.GetValue(global::Dranetia.SensorType.Temperature));
            Assert.Equal(1200f, local.GetValue(global::Dranetia.SensorType.Fan));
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
