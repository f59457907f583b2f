/*
 * Reads CPU and motherboard temperatures on demand through the OpenHw sensor wrapper. Each
 * temperature property read opens a new session, waits up to three seconds for hardware of the
 * requested kind and returns its temperature as an int, or -1 when nothing can be read.
 * SystemMonitorManager holds one shared MotherboardMonitor and pushes its own test-mode value into
 * it each time the monitor is fetched.
 */
namespace Integral.Common.SystemMonitor
{
    using Integral.Common.SystemInfo;
    using Dranetia;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    internal enum HWSensorFunction
    {
        MBTemp,
        CPUTemp
    }

    public class MotherboardMonitor : Motherboard
    {
        /// <summary>
        /// Static, so every MotherboardMonitor instance shares this one value.
        /// </summary>
        private static int m_HWTestMode;

        internal MotherboardMonitor()
        {
        }

        /// <summary>
        /// Opens and disposes a session per call, so each reading pays the setup cost and may wait
        /// up to three seconds. Returns -1 when the function matches no case, no hardware comes
        /// back, or any exception is thrown.
        /// </summary>
        private static int DetectHWSensor(HWSensorFunction function)
        {
            try
            {
                using (OpenHw hw = new OpenHw())
                {
                    // Both sensor groups are enabled whichever one is then queried.
                    hw.EnabledSensors = Sensors.CPU | Sensors.MainBoard;
                    hw.Open();
                    IList<LocalHardware> hardwareSync = null;
                    switch (function)
                    {
                        case HWSensorFunction.MBTemp:
                            hardwareSync = hw.GetHardwareSync(Sensors.MainBoard, TimeSpan.FromSeconds(3.0));
                            break;

                        case HWSensorFunction.CPUTemp:
                            hardwareSync = hw.GetHardwareSync(Sensors.CPU, TimeSpan.FromSeconds(3.0));
                            break;
                    }
                    if ((hardwareSync != null) && (hardwareSync.Count > 0))
                    {
                        // Only the first device returned is read, and its value is cast to int.
                        return (int)hardwareSync[0].GetValue(SensorType.Temperature);
                    }
                    return -1;
                }
            }
            catch (Exception)
            {
            }
            return -1;
        }

        [Browsable(false)]
        public int HWTestMode
        {
            get
            {
                return m_HWTestMode;
            }
            set
            {
                try
                {
                    m_HWTestMode = value;
                }
                catch (Exception)
                {
                }
            }
        }

        [Description("CPU temperature"), Category("Values")]
        public int CPUTemp
        {
            get
            {
                return DetectHWSensor(HWSensorFunction.CPUTemp);
            }
        }

        [Category("Values"), Description("Motherboard temperature")]
        public int MotherboardTemp
        {
            get
            {
                return DetectHWSensor(HWSensorFunction.MBTemp);
            }
        }
    }

    public static class SystemMonitorManager
    {
        private static MotherboardMonitor m_MotherboardMonitor = new MotherboardMonitor();
        private static int m_HWTestMode = 0;

        public static int HWTestMode
        {
            get
            {
                return m_HWTestMode;
            }
            set
            {
                m_HWTestMode = value;
            }
        }

        public static MotherboardMonitor MotherboardMonitor
        {
            get
            {
                // Copying on every read means a change to the manager's HWTestMode reaches the
                // shared monitor at its next access.
                m_MotherboardMonitor.HWTestMode = HWTestMode;
                return m_MotherboardMonitor;
            }
        }
    }
}
