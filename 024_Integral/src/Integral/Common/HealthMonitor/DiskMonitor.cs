/*
 * Polls the physical drives' SMART data on a background thread and raises DiskEvent with a text
 * warning for each attribute below its threshold. The constructor starts the thread at once. Each
 * pass refreshes the shared DSHardDrives object and scans it under lock (this), then waits one
 * minute or until Dispose signals stopEvent. The public getters take the same lock, copy the drive
 * list and index into it, so they never see a refresh half done. Out-of-range indexes and any
 * exceptions yield fixed defaults instead of errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;

using DSHardDrive;

namespace Integral.Common.HealthMonitor
{
    /// <summary>
    /// Monitors the health of the physical disk drives and generates an event when one exceeds a threshold.
    /// </summary>
    public class DiskMonitor : IDisposable
    {
        #region Public Data

        /// <summary>
        /// Raised on the polling thread while the lock is held. A handler that blocks delays both
        /// the next poll and any getter called from another thread.
        /// </summary>
        public event DiskEventHandler DiskEvent;

        #endregion

        #region Private Data

        const int PollInterval = 60000; // 1 minute update.

        /// <summary>
        /// Shared by the polling thread and the getters, and only touched inside lock (this).
        /// </summary>
        private DSHardDrives hardDrives = new DSHardDrives(false);
        private Thread thread = null;
        /// <summary>
        /// Starts unsignalled. Dispose sets it to end the poll loop and cut short the current wait.
        /// </summary>
        private ManualResetEvent stopEvent = new ManualResetEvent(false);

        #endregion
        #region Constructor and Destructor

        /// <summary>
        /// Polling starts immediately, so a warning can be raised before any handler is attached
        /// and is then dropped. As a background thread it does not keep the process alive.
        /// </summary>
        public DiskMonitor()
        {
            thread = new Thread(new ThreadStart(this.CheckDisks));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Signals the loop and gives it three seconds to finish the current pass. If it is still
        /// busy, for example inside Refresh, the thread is aborted.
        /// </summary>
        public void Dispose()
        {
            if (thread != null)
            {
                stopEvent.Set();
                if (!thread.Join(3000))
                    thread.Abort();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Counts the drives from the latest refresh; returns 0 on error.
        /// </summary>
        public int GetNumPhysicalDrives()
        {
            int num = 0;

            try
            {
                lock (this)
                {
                    List<DSHardDrive.DSHardDriveInfo> lstDrives = hardDrives.hardDriveInfo.ToList<DSHardDrive.DSHardDriveInfo>();
                    num = lstDrives.Count();
                }
            }
            catch (Exception)
            {
            }

            return num;
        }

        /// <summary>
        /// Returns the stored serial for an in-range index, which may itself be null. "Unknown"
        /// comes back only when the index is at or past the end, or when an exception occurs; a
        /// negative index throws and is caught.
        /// </summary>
        public String GetSerialNumber(int PhysicalDriveNumber)
        {
            String serialNumber = "Unknown";

            try
            {
                lock (this)
                {
                    List<DSHardDrive.DSHardDriveInfo> lstDrives = hardDrives.hardDriveInfo.ToList<DSHardDrive.DSHardDriveInfo>();
                    if (PhysicalDriveNumber < lstDrives.Count())
                    {
                        serialNumber = lstDrives[PhysicalDriveNumber].DriveSerialNumber;
                    }
                }
            }
            catch (Exception)
            {
            }

            return serialNumber;
        }

        /// <summary>
        /// Scans every attribute and keeps the value of the last one typed Temperature. Returns -1
        /// if the drive has no such attribute, if the index is out of range, or if SmartAttributes
        /// is null, because iterating null throws and the catch leaves the default.
        /// </summary>
        public int GetTemperature(int PhysicalDriveNumber)
        {
            int value = -1;

            try
            {
                lock (this)
                {
                    List<DSHardDrive.DSHardDriveInfo> lstDrives = hardDrives.hardDriveInfo.ToList<DSHardDrive.DSHardDriveInfo>();
                    if (PhysicalDriveNumber < lstDrives.Count())
                    {
                        var lstAttr = lstDrives[PhysicalDriveNumber].SmartAttributes;
                        foreach (var attr in lstAttr)
                        {
                            if (attr.smartAttr.AttributeType == DSSmartDrive.SmartAttributeType.Temperature)
                                value = attr.smartAttr.Value;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return value;
        }

        /// <summary>
        /// Returns the number of SMART attributes of one drive, or 0 when the index is out of range
        /// or SmartAttributes is null.
        /// </summary>
        public int GetNumAttributes(int PhysicalDriveNumber)
        {
            int num = 0;

            try
            {
                lock (this)
                {
                    List<DSHardDrive.DSHardDriveInfo> lstDrives = hardDrives.hardDriveInfo.ToList<DSHardDrive.DSHardDriveInfo>();
                    if (PhysicalDriveNumber < lstDrives.Count())
                    {
                        List<DSSmartDrive.SmartAttributeEx> lstAttr = lstDrives[PhysicalDriveNumber].SmartAttributes.ToList<DSSmartDrive.SmartAttributeEx>();
                        num = lstAttr.Count();
                    }
                }
            }
            catch (Exception)
            {
            }

            return num;
        }

        /// <summary>
        /// Gets the attribute type's name through enum ToString, so an undefined type value comes
        /// back as its number. Returns an empty string when either index is out of range.
        /// </summary>
        public string GetAttributeName(int PhysicalDriveNumber, int AttributeIndex)
        {
            String name = "";

            try
            {
                lock (this)
                {
                    List<DSHardDrive.DSHardDriveInfo> lstDrives = hardDrives.hardDriveInfo.ToList<DSHardDrive.DSHardDriveInfo>();
                    if (PhysicalDriveNumber < lstDrives.Count())
                    {
                        List<DSSmartDrive.SmartAttributeEx> lstAttr = lstDrives[PhysicalDriveNumber].SmartAttributes.ToList<DSSmartDrive.SmartAttributeEx>();
                        if (AttributeIndex < lstAttr.Count())
                        {
                            name = lstAttr[AttributeIndex].smartAttr.AttributeType.ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return name;
        }

        /// <summary>
        /// Reads the value, threshold and prefail flag of one attribute. When either index is out
        /// of range or the lookup throws, the outputs keep -1, -1 and false.
        /// </summary>
        public void GetAttributeValue(int PhysicalDriveNumber, int AttributeIndex, out int Value, out int Threshold, out bool Prefail)
        {
            Value = -1;
            Threshold = -1;
            Prefail = false;

            try
            {
                lock (this)
                {
                    List<DSHardDrive.DSHardDriveInfo> lstDrives = hardDrives.hardDriveInfo.ToList<DSHardDrive.DSHardDriveInfo>();
                    if (PhysicalDriveNumber < lstDrives.Count())
                    {
                        List<DSSmartDrive.SmartAttributeEx> lstAttr = lstDrives[PhysicalDriveNumber].SmartAttributes.ToList<DSSmartDrive.SmartAttributeEx>();
                        if (AttributeIndex < lstAttr.Count())
                        {
                            DSSmartDrive.SmartAttributeEx attr = lstAttr[AttributeIndex];
                            Value = attr.smartAttr.Value;
                            Threshold = attr.threshold;
                            Prefail = attr.smartAttr.FailureImminent;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The loop tests stopEvent without waiting before each pass. A Set during the wait
        /// therefore ends the loop as soon as the wait returns.
        /// </summary>
        private void CheckDisks()
        {
            while (!stopEvent.WaitOne(0))
            {
                try
                {
                lock (this)
                {
                    hardDrives.Refresh();
                    foreach (DSHardDriveInfo info in hardDrives.hardDriveInfo)
                    {
                        // Skips drives that were not found and drives with no attribute list,
                        // which would otherwise throw on iteration.
                        if (info.DriveFound && info.SmartAttributes != null)
                        {
                            foreach (var attr in info.SmartAttributes)
                            {
                                // The comparison is strict: value 9 with threshold 10 raises a
                                // warning, while value 10 does not. The warning is raised again on
                                // every pass for as long as the condition lasts, so the same
                                // message repeats each minute.
                                if (attr.smartAttr.Value < attr.threshold)
                                {
                                    // The prefail flag only chooses the wording. Both messages
                                    // carry the drive number, serial, attribute type, value and
                                    // threshold.
                                    if (attr.smartAttr.FailureImminent)
                                    {
                                        // Copying the delegate first means an unsubscribe between
                                        // the null check and the call cannot cause a
                                        // NullReferenceException.
                                        DiskEventHandler handler = DiskEvent;
                                        if (handler != null)
                                            handler("Disk Drive Prefailure Warning: Drive " + info.DriveNumber +
                                                  "(" + info.DriveSerialNumber + "), " +
                                                  "Attribute \"" + attr.smartAttr.AttributeType + "\", " +
                                                  "Value " + attr.smartAttr.Value + ", Threshold " + attr.threshold);
                                    }
                                    else
                                    {
                                        DiskEventHandler handler = DiskEvent;
                                        if (handler != null)
                                            handler("Disk Drive Threshold Exceeded Warning: Drive " + info.DriveNumber +
                                                  "(" + info.DriveSerialNumber + "), " +
                                                  "Attribute \"" + attr.smartAttr.AttributeType + "\", " +
                                                  "Value " + attr.smartAttr.Value + ", Threshold " + attr.threshold);
                                    }
                                }
                            }
                        }
                    }
                }
                }
                catch (Exception)
                {
                }
                // Returns early when stopEvent is set. Any exception in a pass was swallowed
                // above, so the next attempt comes only after this wait.
                stopEvent.WaitOne(PollInterval);
            }
        }

        #endregion
    }
}
