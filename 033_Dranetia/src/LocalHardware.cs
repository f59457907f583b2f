/*
 * Wraps one OpenHardwareMonitor hardware item, refreshes its readings once at construction, files
 * it under a Sensors category, and averages the readings of a requested sensor type across the
 * item and its nested sub-hardware. Equality and hashing come from the wrapped IHardware, so a
 * wrapper compares with other wrappers or with raw IHardware.
 */
using OpenHardwareMonitor.Hardware;
using System;

namespace Dranetia {
    public class LocalHardware : IEquatable<LocalHardware> {
        private IHardware _hardware = null;
        public Sensors Sensor { get; private set; }
        private UpdateVisitor _updateVisitor = new UpdateVisitor();
        public LocalHardware(IHardware hardware) {
            if (hardware == null) {
                throw new ArgumentException("Hardware specified in LocalHardware is null");
            }
            _hardware = hardware;
            // Nothing else here calls Update, so later GetValue calls read the values taken at
            // this moment.
            hardware.Accept(_updateVisitor);
            DetermineSensor();
        }

        public float GetValue(SensorType sensorType) {
            return GetAverageValue(sensorType);
        }

        private void DetermineSensor() {
            // Each branch assigns a single flag, so Sensor never holds a combination such as All;
            // unlisted hardware types map to None.
            switch (_hardware.HardwareType) {
                case HardwareType.CPU:
                    Sensor = Sensors.CPU;
                    break;
                case HardwareType.GpuNvidia:
                case HardwareType.GpuAti:
                    Sensor = Sensors.GPU;
                    break;
                case HardwareType.HDD:
                    Sensor = Sensors.HDD;
                    break;
                case HardwareType.Mainboard:
                    Sensor = Sensors.MainBoard;
                    break;
                case HardwareType.RAM:
                    Sensor = Sensors.RAM;
                    break;
                case HardwareType.TBalancer:
                case HardwareType.Heatmaster:
                    Sensor = Sensors.FanController;
                    break;
                default:
                    Sensor = Sensors.None;
                    break;
            }
        }

        private float GetAverageValue(SensorType sensorType) {
            float result = 0;
            int sensorCount = 0;
            // A null sensor list on the top item returns 0 without searching its sub-hardware.
            if (_hardware.Sensors == null) {
                return result;
            }
            // Sum and count are gathered across the whole tree before one division, e.g. readings
            // 40, 60 and null give 100 over 2 sensors, so 50.
            GetAverageValue(sensorType, _hardware, ref sensorCount, ref result);
            // we've got sensors with this type; derive the average value
            if (sensorCount != 0) {
                result /= sensorCount;
            }
            return result;
        }

        private void GetAverageValue(SensorType sensorType, IHardware hardware, ref int sensorCount, ref float value) {
            // first, get values from our direct sensors.
            foreach (ISensor sensor in hardware.Sensors) {
                // The local SensorType matches the library's by underlying integer, so reordering
                // the local enum changes which library type each member selects.
                bool typeMatch = (int)sensor.SensorType == (int)sensorType;
                if (typeMatch) {
                    float sensorValue = sensor.Value ?? 0;
                    // Null readings become 0 and, like zero or negative ones, are left out of both
                    // sum and count.
                    if (sensorValue > 0) {
                        sensorCount++;
                        value += sensorValue;
                    }
                }
            }
            // sort out any sub hardware sensors i.e for the motherboard.
            IHardware[] subHardware = hardware.SubHardware;
            if (subHardware != null && subHardware.Length > 0) {
                foreach (IHardware sub in subHardware) {
                    // Sum and count pass by ref, so every level adds to the same totals.
                    GetAverageValue(sensorType, sub, ref sensorCount, ref value);
                }
            }
        }

        #region Object overrides

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            bool ret = false;
            if (obj is LocalHardware) {
                ret = Equals((LocalHardware)obj);
            }
            else if (obj is IHardware) {
                // A raw IHardware counts as equal when its hash code matches the wrapped item's.
                ret = obj.GetHashCode() == GetHashCode();
            }
            return ret;
        }

        public override int GetHashCode() {
            return _hardware.GetHashCode();
        }

        #endregion

        public bool Equals(LocalHardware other) {
            return GetHashCode() == other.GetHashCode();
        }
    }
}
