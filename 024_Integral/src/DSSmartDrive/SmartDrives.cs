using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;

namespace DSSmartDrive
{
    /// <summary>
    /// Standard ATA SMART attribute IDs (the names are what GetAttributeName reports).
    /// </summary>
    public enum SmartAttributeType
    {
        ReadErrorRate = 1,
        ThroughputPerformance = 2,
        SpinUpTime = 3,
        StartStopCount = 4,
        ReallocatedSectorsCount = 5,
        SeekErrorRate = 7,
        PowerOnHours = 9,
        SpinRetryCount = 10,
        PowerCycleCount = 12,
        Temperature = 194,
        ReallocationEventCount = 196,
        CurrentPendingSectorCount = 197,
        UncorrectableSectorCount = 198,
        UltraDMACRCErrorCount = 199
    }

    /// <summary>
    /// One attribute of a drive's SMART data: its normalized value (1..253) and whether it is
    /// a pre-failure attribute that has reached its threshold.
    /// </summary>
    public class SmartAttribute
    {
        public SmartAttributeType AttributeType { get; set; }
        public int Value { get; set; }
        public bool FailureImminent { get; set; }
    }

    public class SmartAttributeEx
    {
        public SmartAttribute smartAttr;
        public int threshold;
    }

    /// <summary>
    /// Reads the SMART data and thresholds of every drive that reports them through WMI
    /// (root\WMI MSStorageDriver_FailurePredictData / _FailurePredictThresholds).
    /// </summary>
    public class SmartDrives
    {
        // Both VendorSpecific blocks hold a 2-byte revision, then 30 entries of 12 bytes.
        private const int EntryOffset = 2;
        private const int EntrySize = 12;
        private const int EntryCount = 30;

        private readonly Dictionary<string, List<SmartAttributeEx>> drives = new Dictionary<string, List<SmartAttributeEx>>(StringComparer.OrdinalIgnoreCase);

        public void Init()
        {
            drives.Clear();
            try
            {
                Dictionary<string, byte[]> thresholds = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM MSStorageDriver_FailurePredictThresholds"))
                {
                    foreach (ManagementObject mo in searcher.Get())
                        thresholds[(string)mo["InstanceName"]] = (byte[])mo["VendorSpecific"];
                }
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM MSStorageDriver_FailurePredictData"))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        string instance = (string)mo["InstanceName"];
                        byte[] limits;
                        thresholds.TryGetValue(instance, out limits);
                        drives[instance] = Parse((byte[])mo["VendorSpecific"], limits);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("Error reading SMART data: {0}", e.ToString()));
            }
        }

        /// <summary>
        /// The attributes of the drive with this PNP device ID, or null when it reports no SMART
        /// data. The WMI instance name is the device ID with an instance suffix ("_0").
        /// </summary>
        public IEnumerable<SmartAttributeEx> GetAttributes(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId))
                return null;
            foreach (KeyValuePair<string, List<SmartAttributeEx>> drive in drives)
            {
                if (drive.Key.StartsWith(deviceId, StringComparison.OrdinalIgnoreCase))
                    return drive.Value;
            }
            return null;
        }

        /// <summary>
        /// Decodes a SMART data block and its thresholds block. Data entry: ID, 2 flag bytes,
        /// value, worst, 6 raw bytes, 1 reserved; threshold entry: ID, threshold, 10 reserved.
        /// An attribute fails when its value falls to its threshold or below; failure is imminent
        /// when a pre-failure attribute (flag bit 0) fails. A zero threshold never fails.
        /// </summary>
        public static List<SmartAttributeEx> Parse(byte[] data, byte[] thresholds)
        {
            List<SmartAttributeEx> attributes = new List<SmartAttributeEx>();
            for (int i = 0; i < EntryCount; i++)
            {
                int at = EntryOffset + i * EntrySize;
                if (data == null || at + EntrySize > data.Length)
                    break;
                int id = data[at];
                if (id == 0)
                    continue;
                bool preFailure = (data[at + 1] & 0x01) != 0;
                int value = data[at + 3];
                int threshold = FindThreshold(thresholds, id);
                attributes.Add(new SmartAttributeEx
                {
                    smartAttr = new SmartAttribute
                    {
                        AttributeType = (SmartAttributeType)id,
                        Value = value,
                        FailureImminent = preFailure && threshold != 0 && value <= threshold
                    },
                    threshold = threshold
                });
            }
            return attributes;
        }

        private static int FindThreshold(byte[] thresholds, int id)
        {
            for (int i = 0; i < EntryCount; i++)
            {
                int at = EntryOffset + i * EntrySize;
                if (thresholds == null || at + EntrySize > thresholds.Length)
                    break;
                if (thresholds[at] == id)
                    return thresholds[at + 1];
            }
            return 0;
        }
    }
}
