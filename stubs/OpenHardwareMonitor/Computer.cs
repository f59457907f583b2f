// Stand-in for the OpenHardwareMonitor library's Computer: instead of a kernel driver it reads what
// Linux exposes, the hwmon devices under /sys/class/hwmon and the memory figures in /proc/meminfo.
// Where neither exists (e.g. on Windows) it finds no hardware.
using System;
using System.Collections.Generic;
using System.IO;

namespace OpenHardwareMonitor.Hardware
{
    public class Computer : IComputer
    {
        private const string HwmonRoot = "/sys/class/hwmon";
        private const string MemInfo = "/proc/meminfo";

        private readonly List<IHardware> _hardware = new List<IHardware>();
        private bool _open;

        public event HardwareEventHandler HardwareAdded;
        public event HardwareEventHandler HardwareRemoved;

        public bool MainboardEnabled { get; set; }
        public bool CPUEnabled { get; set; }
        public bool RAMEnabled { get; set; }
        public bool GPUEnabled { get; set; }
        public bool FanControllerEnabled { get; set; }
        public bool HDDEnabled { get; set; }

        public void Open()
        {
            if (_open) return;
            _open = true;
            if (RAMEnabled && File.Exists(MemInfo))
                Add(new MemoryHardware(MemInfo));
            if (!Directory.Exists(HwmonRoot)) return;
            // The entries are symbolic links to the devices' directories.
            foreach (string dir in Directory.GetFileSystemEntries(HwmonRoot))
            {
                string nameFile = Path.Combine(dir, "name");
                if (!File.Exists(nameFile)) continue;
                HardwareType type = HwmonHardware.Classify(File.ReadAllText(nameFile).Trim());
                // A chip of no known kind is a board sensor only if it reads a temperature (a
                // battery, say, reads only its voltage).
                if (type == HardwareType.Mainboard && Directory.GetFiles(dir, "temp*_input").Length == 0)
                    continue;
                if (IsEnabled(type))
                    Add(new HwmonHardware(dir, type));
            }
        }

        public void Close()
        {
            if (!_open) return;
            _open = false;
            IHardware[] removed;
            lock (_hardware)
            {
                removed = _hardware.ToArray();
                _hardware.Clear();
            }
            foreach (IHardware hardware in removed)
                HardwareRemoved?.Invoke(hardware);
        }

        public void Accept(IVisitor visitor)
        {
            if (visitor == null) throw new ArgumentNullException("visitor");
            visitor.VisitComputer(this);
        }

        public void Traverse(IVisitor visitor)
        {
            IHardware[] hardware;
            lock (_hardware) hardware = _hardware.ToArray();
            foreach (IHardware h in hardware)
                h.Accept(visitor);
        }

        private bool IsEnabled(HardwareType type)
        {
            switch (type)
            {
                case HardwareType.CPU: return CPUEnabled;
                case HardwareType.GpuNvidia:
                case HardwareType.GpuAti: return GPUEnabled;
                case HardwareType.HDD: return HDDEnabled;
                case HardwareType.RAM: return RAMEnabled;
                case HardwareType.TBalancer:
                case HardwareType.Heatmaster: return FanControllerEnabled;
                default: return MainboardEnabled;
            }
        }

        private void Add(IHardware hardware)
        {
            lock (_hardware) _hardware.Add(hardware);
            HardwareAdded?.Invoke(hardware);
        }
    }
}
