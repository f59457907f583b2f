// Stand-in for the OpenHardwareMonitor library's hardware and sensor classes: one hwmon device of
// Linux (/sys/class/hwmon/hwmonN) or the memory figures of /proc/meminfo, each read on Update().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace OpenHardwareMonitor.Hardware
{
    internal class Sensor : ISensor
    {
        public Sensor(SensorType sensorType)
        {
            SensorType = sensorType;
        }

        public SensorType SensorType { get; private set; }
        public float? Value { get; set; }
    }

    internal class HwmonHardware : IHardware
    {
        // The readings: tempN_input (millidegrees C), fanN_input (RPM), inN_input (millivolts),
        // powerN_input (microwatts); Update turns them into the library's °C, RPM, V and W.
        private static readonly Regex InputFile = new Regex(@"^(temp|fan|in|power)\d+_input$");

        private readonly List<KeyValuePair<string, Sensor>> _inputs = new List<KeyValuePair<string, Sensor>>();
        private readonly ISensor[] _sensors;

        public HwmonHardware(string directory, HardwareType hardwareType)
        {
            HardwareType = hardwareType;
            foreach (string file in Directory.GetFiles(directory))
            {
                Match m = InputFile.Match(Path.GetFileName(file));
                if (m.Success)
                    _inputs.Add(new KeyValuePair<string, Sensor>(file, new Sensor(TypeOf(m.Groups[1].Value))));
            }
            _sensors = _inputs.ConvertAll(i => (ISensor)i.Value).ToArray();
        }

        /// <summary>
        /// Sorts an hwmon device by the driver name in its "name" file; a name not known as a CPU,
        /// GPU or drive is taken for a board sensor chip (super I/O, ACPI thermal zone) when it
        /// has a temperature input (Computer.Open leaves out the others).
        /// </summary>
        public static HardwareType Classify(string name)
        {
            switch (name)
            {
                case "coretemp":
                case "k10temp":
                case "k8temp":
                case "zenpower":
                case "cpu_thermal":
                    return HardwareType.CPU;
                case "amdgpu":
                case "radeon":
                    return HardwareType.GpuAti;
                case "nouveau":
                    return HardwareType.GpuNvidia;
                case "drivetemp":
                case "nvme":
                    return HardwareType.HDD;
                default:
                    return HardwareType.Mainboard;
            }
        }

        public HardwareType HardwareType { get; private set; }
        public ISensor[] Sensors { get { return _sensors; } }
        public IHardware[] SubHardware { get { return new IHardware[0]; } }

        public void Update()
        {
            foreach (KeyValuePair<string, Sensor> input in _inputs)
            {
                float raw;
                try
                {
                    if (!float.TryParse(File.ReadAllText(input.Key).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out raw))
                    {
                        input.Value.Value = null;
                        continue;
                    }
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    // The device went away or the reading failed: no value, as the library reports.
                    input.Value.Value = null;
                    continue;
                }
                input.Value.Value = raw / Divisor(input.Value.SensorType);
            }
        }

        public void Accept(IVisitor visitor)
        {
            if (visitor == null) throw new ArgumentNullException("visitor");
            visitor.VisitHardware(this);
        }

        private static SensorType TypeOf(string prefix)
        {
            switch (prefix)
            {
                case "temp": return SensorType.Temperature;
                case "fan": return SensorType.Fan;
                case "in": return SensorType.Voltage;
                default: return SensorType.Power;
            }
        }

        private static float Divisor(SensorType type)
        {
            switch (type)
            {
                case SensorType.Temperature:
                case SensorType.Voltage: return 1000f;
                case SensorType.Power: return 1000000f;
                default: return 1f;
            }
        }
    }

    /// <summary>
    /// Memory as the library shows it: Load is the used share in %, the two Data sensors are used
    /// and available memory in GB.
    /// </summary>
    internal class MemoryHardware : IHardware
    {
        private readonly string _memInfo;
        private readonly Sensor _load = new Sensor(SensorType.Load);
        private readonly Sensor _used = new Sensor(SensorType.Data);
        private readonly Sensor _available = new Sensor(SensorType.Data);

        public MemoryHardware(string memInfo)
        {
            _memInfo = memInfo;
        }

        public HardwareType HardwareType { get { return HardwareType.RAM; } }
        public ISensor[] Sensors { get { return new ISensor[] { _load, _used, _available }; } }
        public IHardware[] SubHardware { get { return new IHardware[0]; } }

        public void Update()
        {
            float total = 0, available = 0;
            foreach (string line in File.ReadAllLines(_memInfo))
            {
                // e.g. "MemTotal:       24682296 kB"
                string[] parts = line.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2) continue;
                if (parts[0] == "MemTotal") total = float.Parse(parts[1], CultureInfo.InvariantCulture);
                else if (parts[0] == "MemAvailable") available = float.Parse(parts[1], CultureInfo.InvariantCulture);
            }
            if (total <= 0) return;
            _load.Value = 100f * (total - available) / total;
            _used.Value = (total - available) / (1024f * 1024f);
            _available.Value = available / (1024f * 1024f);
        }

        public void Accept(IVisitor visitor)
        {
            if (visitor == null) throw new ArgumentNullException("visitor");
            visitor.VisitHardware(this);
        }
    }
}
