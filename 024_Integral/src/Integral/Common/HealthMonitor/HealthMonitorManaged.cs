/*
 * Gathers several machine monitors behind one COM-visible HealthMonitor object. The constructor
 * builds service, event, log, disk, motherboard, video server and product monitors, subscribes to
 * their events and starts the video server monitor. Each event is forwarded as a
 * HealthMonitorEventType plus message to the single callback set through
 * HealthMonitorEventCallbackInterface, while the public getters read straight from the monitor
 * fields. LogMonitor and ProductInfoMonitor poll on one-shot timers that PollTimers re-arms after
 * each poll. HealthMonitorLogger funnels log entries into one event log, and RemoteViewHelper
 * holds constants, structs and imports for rview.dll.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;

using Microsoft.Win32;
using Integral.Common.SystemMonitor;
using Integral.Common.SystemInfo;
using Zenvito.License.LOXLicense;
using Integral.ErrorHandler;

namespace Integral.Common.HealthMonitor
{
    /// <summary>
    /// ClassInterfaceType.None means COM clients reach this class only through IHealthMonitor and
    /// get no generated class interface; the fixed Guid keeps its CLSID the same across builds.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("D1CC7B8F-5ECE-4ccc-9E4F-E0ADCF425611")]
    public class HealthMonitor : IHealthMonitor 
    {
        #region Constructor

        public HealthMonitor()
        {
            #region Service Monitor
            ServMon = new ServiceMonitor();
            ServMon.MonitoredServiceStopped +=new MonitoredServiceStoppedEventHandler(MonitoredServiceStoppedHandler);
            #endregion

            #region Event & Log Monitor
            EventMon = new EventMonitor();
            EventMon.WindowsEvent +=new WindowsEventHandler(EventMon_WindowsEvent);

            LogMon = new LogMonitor();
            LogMon.VideoDeletedTooSoon +=new LogEventHandler(LogMon_VideoDeletedTooSoon);
            #endregion

            #region Disk Monitor
            DiskMon = new DiskMonitor();
            DiskMon.DiskEvent +=new DiskEventHandler(DiskMon_DiskEvent);
            #endregion

            #region Motherboard Monitor
            // MBMon is taken from SystemMonitorManager rather than created here, and the SNMP
            // teardown below leaves it in place.
            MBMon = SystemMonitorManager.MotherboardMonitor;
            #endregion

            #region VideoServer Monitor
            VSMon =new VideoServerMonitor2();
            VSMon.AlarmEvent +=new AlarmEventHandler(VSMon_AlarmEvent);
            VSMon.VideoServerCameraListChanged +=new VideoServerCameraListChangedEventHandler(VSMon_VideoServerCameraListChanged);
            VSMon.Start();
            #endregion

            #region Product Monitor
            // ProductInfoMonitor runs its first registry scan inside its constructor, so anything
            // thrown there lands here and leaves ProductMon null; GetNumLicensedProducts then
            // reports 0.
            try
            {
                ProductMon = new ProductInfoMonitor();
                ProductMon.ProductListChanged +=new ProductListChangedEventHandler(ProductMon_ProductListChanged);
            }
            catch (Exception)
            {
                ProductMon = null;
            }
            #endregion

            // This runs only after every monitor above has been built, and a throw from any
            // monitor except the product monitor ends the constructor before it.
            HealthMonitorLogger.Write(MessageSeverity.InformationHigh, (int)ErrorID.HealthMonitorStartingUp, "HealthMonitor has started.");
        }

        #endregion

        #region IHealthMonitorEventCallback

        /// <summary>
        /// With no callback assigned, events are dropped. The callback runs synchronously on
        /// whichever thread raised the monitor event, for example a timer thread for LogMonitor.
        /// </summary>
        void OnHealthMonitorEventCallback(HealthMonitorEventType type, string message)
        {
            if (mHealthMonitorEventCallback != null)
            {
                mHealthMonitorEventCallback.HealthMonitorEventCallback(type, message);
            }
        }
        #endregion

        #region IHealthMonitorEventCallback2
        /// <summary>
        /// There is a single subscriber: setting the property replaces the previous callback, and
        /// setting null stops forwarding.
        /// </summary>
        IHealthMonitorEventCallback mHealthMonitorEventCallback = null;
        public IHealthMonitorEventCallback HealthMonitorEventCallbackInterface
        {
            get
            {
                return mHealthMonitorEventCallback;
            }

            set
            {
                mHealthMonitorEventCallback = value;
            }
        }

        #endregion

        #region Service Monitor
        ServiceMonitor ServMon;

        public void GetMonitoredServices(out string[] out_string)
        {
            // The array comes straight from ServMon.MonitoredServices; no copy is made here.
            out_string = ServMon.MonitoredServices;
        }

        public int GetNumOfMonitoredServices()
        {
            return ServMon.GetMonitoredServicesCount();
        }

        public bool CheckMonitoredService(string ServiceName)
        {
            return ServMon.CheckMonitoredService(ServiceName);
        }

        /// <summary>
        /// The SNMP branch removes each handler using a new delegate for the same method, which
        /// delegate equality matches, then disposes and nulls the monitor. ServMon, whose event is
        /// running this handler, is torn down last. The callback is still told about every stop,
        /// SNMP or not. After teardown, the accessors other than GetNumLicensedProducts expect
        /// monitor fields that are now null.
        /// </summary>
        void MonitoredServiceStoppedHandler(string Message)
        {
            if (Message.Contains("SNMP"))
            {
                Trace.WriteLine("SNMP has stopped.");

                if (ProductMon != null)
                {
                    ProductMon.ProductListChanged -= new ProductListChangedEventHandler(ProductMon_ProductListChanged);
                    ProductMon.Dispose(); ProductMon = null;
                }

                if (VSMon != null)
                {
                    VSMon.Stop();
                    VSMon.AlarmEvent -= new AlarmEventHandler(VSMon_AlarmEvent);
                    VSMon.VideoServerCameraListChanged -= new VideoServerCameraListChangedEventHandler(VSMon_VideoServerCameraListChanged);
                    VSMon.Dispose(); VSMon = null;
                }

                if (DiskMon != null)
                {
                    DiskMon.DiskEvent -= new DiskEventHandler(DiskMon_DiskEvent);
                    DiskMon.Dispose(); DiskMon = null;
                }

                if (LogMon != null)
                {
                    LogMon.VideoDeletedTooSoon -= new LogEventHandler(LogMon_VideoDeletedTooSoon);
                    LogMon.Dispose(); LogMon = null;
                }

                if (EventMon != null)
                {
                    EventMon.WindowsEvent -= new WindowsEventHandler(EventMon_WindowsEvent);
                    EventMon.Dispose(); EventMon = null;
                }

                if (ServMon != null)
                {
                    ServMon.MonitoredServiceStopped -= new MonitoredServiceStoppedEventHandler(MonitoredServiceStoppedHandler);
                    ServMon.Dispose(); ServMon = null;
                }
            }

            OnHealthMonitorEventCallback(HealthMonitorEventType.MonitoredServiceStopped, Message);
        }
        #endregion

        #region Event Monitor
        EventMonitor EventMon;

        void EventMon_WindowsEvent(string Message)
        {
            OnHealthMonitorEventCallback(HealthMonitorEventType.WindowEvent, Message);
        }
        #endregion

        #region Log Monitor
        LogMonitor LogMon;

        void LogMon_VideoDeletedTooSoon(string Message)
        {
            OnHealthMonitorEventCallback(HealthMonitorEventType.VideoDeletedTooSoon, Message);
        }
        #endregion

        #region Motherboard Monitor
        MotherboardMonitor MBMon;

        /// <summary>
        /// Returns -1 when reading fails, including when MBMon is null, and logs a warning with
        /// CPUTemperatureException. Callers should treat -1 as "no reading".
        /// </summary>
        public int GetCPUTemperature()
        {
            int Temp = -1;
            
            try
            {
                Temp = MBMon.CPUTemp;
            }
            catch (Exception e)
            {
                HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.CPUTemperatureException, 
                    "Error retrieving CPU Temperature: " + e.Message);
            }
            
            return Temp;
        }

        /// <summary>
        /// Same contract as GetCPUTemperature: -1 plus a warning with MBTemperatureException on any
        /// failure.
        /// </summary>
        public int GetMotherboardTemperature()
        {
            int Temp = -1;
            
            try
            {
                Temp = MBMon.MotherboardTemp;
            }
            catch (Exception e)
            {
                HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.MBTemperatureException,
                    "Error retrieving Motherboard Temperature: " + e.Message);
            }
            
            return Temp;
        }
        #endregion

        #region Disk Monitor
        DiskMonitor DiskMon;

        /// <summary>
        /// The disk accessors pass straight through to DiskMon without checks, so drive numbers,
        /// attribute index ranges and errors are DiskMon's to handle.
        /// </summary>
        public int GetNumPhysicalDrives()
        {
            return DiskMon.GetNumPhysicalDrives();
        }

        public string GetDriveSerialNumber(int PhysicalDriveNumber)
        {
            return DiskMon.GetSerialNumber(PhysicalDriveNumber);
        }

        public int GetDriveTemperature(int PhysicalDriveNumber)
        {
            return DiskMon.GetTemperature(PhysicalDriveNumber);
        }

        public int GetNumDriveAttributes(int PhysicalDriveNumber)
        {
            return DiskMon.GetNumAttributes(PhysicalDriveNumber);
        }

        public string GetDriveAttributeName(int PhysicalDriveNumber, int AttributeIndex)
        {
            return DiskMon.GetAttributeName(PhysicalDriveNumber, AttributeIndex);
        }

        public void GetDriveAttributeValue(int PhysicalDriveNumber, int AttributeIndex, out int Value, out int Threshold, out bool PreFail)
        {
            DiskMon.GetAttributeValue(PhysicalDriveNumber, AttributeIndex, out Value, out Threshold, out PreFail);
        }

        void DiskMon_DiskEvent(string Message)
        {
            OnHealthMonitorEventCallback(HealthMonitorEventType.DiskEvent, Message);
        }
        #endregion

        #region VideoServer Monitor
        VideoServerMonitor2 VSMon;

        public void GetEnabledCameras(out int[] CameraNumbers)
        {
            VSMon.GetEnabledCameras(out CameraNumbers);
        }

        /// <summary>
        /// Copies three fields of the CameraInfo that VSMon returns for CameraNumber, and expects
        /// one to be returned.
        /// </summary>
        public void GetCameraInfo(int CameraNumber, out string name, out string ipaddress, out CameraStatus status)
        {
            CameraInfo camInfo = null;
            camInfo = VSMon.GetCameraInfo(CameraNumber);
            name = camInfo.Name;
            ipaddress = camInfo.IPAddress;
            status = camInfo.Status;

        }


        public int GetNumOfCameras()
        {
            return VSMon.GetNumOfCameras();
        }

        public string GetSoftwareVersion()
        {
            return VSMon.GetSoftwareVersion();
        }

        public int GetDaysOfVideoOnDisk()
        {
            return VSMon.GetDaysOfVideoOnDisk();
        }

        void VSMon_AlarmEvent(string Message)
        {
            OnHealthMonitorEventCallback(HealthMonitorEventType.AlarmEvent, Message);
        }

        /// <summary>
        /// CameraListChange and ProductListChange carry a null message, so callback implementations
        /// must accept null.
        /// </summary>
        void VSMon_VideoServerCameraListChanged()
        {
            OnHealthMonitorEventCallback(HealthMonitorEventType.CameraListChange, null);
        }
        #endregion

        #region System Info

        /// <summary>
        /// Returns "" when reading fails, after logging a warning with MBSerialNumberException.
        /// </summary>
        public string GetMotherboardSerialNumber()
        {
            string Msn = "";
            try
            {
                Msn = SystemInformationManager.SystemEnclosureInfo.SerialNumber;
            }
            catch (Exception e)
            {
                HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.MBSerialNumberException,
                    "Error retrieving Motherboard Serial Number: " + e.Message);
            }
            return Msn;
        }
        #endregion

        #region Product Monitor
        ProductInfoMonitor ProductMon;

        public int GetNumLicensedProducts()
        {
            if (ProductMon == null)
            {
                return 0;
            }
            else
            {
                return ProductMon.GetNumLicensedProducts();
            }
        }

        /// <summary>
        /// Unlike the count, this goes straight to ProductMon without a null check; indices at or
        /// past the product count come back as "N/A".
        /// </summary>
        public void GetLicensedProductInfo(int ProductIndex, out string ProductName, out string ProductID, out string ProductKey)
        {
            ProductMon.GetLicensedProductInfo(ProductIndex, out ProductName, out ProductID, out ProductKey);
        }

        void ProductMon_ProductListChanged()
        {
            OnHealthMonitorEventCallback(HealthMonitorEventType.ProductListChange, null);
        }
        #endregion
    }

    #region HealthMonitorLogger

    /// <summary>
    /// Every overload ends in Write(severity, id, message). An omitted severity becomes
    /// MessageSeverity.None and an omitted id becomes 0. The static constructor creates one
    /// EventLogger that all calls share.
    /// </summary>
    public static class HealthMonitorLogger
    {
        static EventLogger _eventLog;
        static HealthMonitorLogger() 
        {
            _eventLog = new EventLogger("HealthMonitor", "HealthMonitor");
        }

        #region Write without severity, use default
        public static void Write(int id)
        {
            Write(MessageSeverity.None, id, null);
        }
        #endregion

        #region Write with severity
        public static void Write(int id, MessageSeverity severity)
        {
            Write(severity, id, null);
        }
        #endregion

        #region Write with message, without severity
        public static void Write(string message)
        {
            Write(MessageSeverity.None, 0, message);
        }
        #endregion

        #region Write with message, with severity
        public static void Write(string message, MessageSeverity severity)
        {
            Write(severity, 0, message);
        }
        #endregion

        #region Write with message, with severity, formatted
        public static void Write(string messageFormat, MessageSeverity severity, params object[] args)
        {
            // string.Format runs before the try in the final overload, so a bad format string or
            // argument count throws to the caller.
            Write(severity, 0, string.Format(messageFormat, args));
        }
        #endregion

        #region Write with severity, id, and message. This is the destination for all logs.
        /// <summary>
        /// Write failures are traced with the id and not rethrown; if WriteEntry throws, DebugMsg
        /// is skipped as well.
        /// </summary>
        public static void Write(MessageSeverity severity, int id, string message)
        {
            string message_id = id.ToString();

            Endogram msg = new Endogram(id, "Health", severity, "HealthMonitor", message);

            try
            {
                _eventLog.WriteEntry(msg);
                ErrorDebug.DebugMsg(message);
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("Failed to write resource [{0}] to event log: {1}", message_id, e.Message));
            }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// The monitors' polling timers fire once and are re-armed after each poll.
    /// </summary>
    static class PollTimers
    {
        /// <summary>
        /// Re-arms a one-shot poll timer, unless Dispose has already nulled or disposed it.
        /// </summary>
        internal static void Rearm(Timer timer, int interval)
        {
            if (timer == null)
                return;
            try
            {
                // A period of -1 turns off repetition, so each timer fires once, interval ms
                // later. Re-arming happens only at the end of a poll, so polls of one monitor
                // never overlap. The catch covers Dispose running between the null check and
                // Change.
                timer.Change(interval, -1);
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    #region LogMonitor
    /// <summary>
    /// Polls every 60 s for unacknowledged messages with code 120 and raises VideoDeletedTooSoon
    /// for each one newer than the newest already reported.
    /// </summary>
    public class LogMonitor : IDisposable
    {
        const int PollTimerInterval = 60000;
        Timer PollTimer;
        const int VideoDeletedTooSoonErrorCode = 120;

        public event LogEventHandler VideoDeletedTooSoon;

        /// <summary>
        /// Starting at construction time means messages already present at startup are never
        /// reported.
        /// </summary>
        DateTime PreviousErrorTime = DateTime.Now;

        public LogMonitor()
        {
            // The first poll comes 60 s after construction, not immediately.
            PollTimer = new Timer(new TimerCallback(CheckErrorLog), null, PollTimerInterval, -1);
        }

        public void Dispose()
        {
            if (PollTimer != null)
            {
                PollTimer.Dispose();
                PollTimer = null;
            }
        }

        void OnVideoDeletedTooSoon(string Message)
        {
            if (VideoDeletedTooSoon != null)
            {
                VideoDeletedTooSoon(Message);
            }
        }

        void CheckErrorLog(object state)
        {
            try
            {
            var UnackErrorMessages = DatabaseHelper.GetUnacknowledgedErrorMessages(VideoDeletedTooSoonErrorCode);
            
            foreach (var error in UnackErrorMessages)
            {
                // A message fires only if it is newer than the latest time seen so far, in the
                // order returned. With PreviousErrorTime at 10:00 and messages at 10:05 then
                // 10:03, only 10:05 fires; 10:03 is skipped because PreviousErrorTime is now
                // 10:05. Of several messages with the same time, only the first fires.
                if (error.Time > PreviousErrorTime)
                {
                    PreviousErrorTime = error.Time;
                    OnVideoDeletedTooSoon(error.Text);
                }
            }

            }
            catch (Exception e)
            {
                HealthMonitorLogger.Write("Error checking the error log: " + e.Message, MessageSeverity.Warning);
            }

            // Once Dispose has nulled or disposed PollTimer, this re-arm does not happen and
            // polling stops.
            PollTimers.Rearm(PollTimer, PollTimerInterval);
        }
    }
    #endregion

    #region ProductInfoMonitor

    /// <summary>
    /// Reads licensed products from HKLM\Software\Zenvito\License every two minutes. It keeps
    /// ProductList in step and raises ProductListChanged when products are added or removed.
    /// </summary>
    public class ProductInfoMonitor: IDisposable
    {
        const int PollTimerInterval = 120000;
        Timer PollTimer;
	    List<ZenvitoProduct> ProductList = new List<ZenvitoProduct>();
        public event ProductListChangedEventHandler ProductListChanged;
        
        public ProductInfoMonitor()
        {
                // The timer is created disarmed (due time -1), and the first scan runs
                // synchronously on the constructing thread. The Rearm call at the end of that scan
                // starts the two-minute cycle. The registry and LoadDatabase calls sit outside any
                // try, so their exceptions reach the constructor's caller.
                PollTimer = new Timer(new TimerCallback(CheckLicensedProducts), null, -1, -1);
                CheckLicensedProducts(null);
        }
	    public void Dispose()
        {
            if (PollTimer != null)
            {
                PollTimer.Dispose(); 
                PollTimer = null;
            }
            if (ProductList != null)
            {
                ProductList.Clear();
                ProductList = null;
            }
        }
	
	    /// <summary>
	    /// Builds a fresh list from the registry, then merges it into ProductList under its lock,
	    /// keeping existing entries in place.
	    /// </summary>
	    void CheckLicensedProducts(object state)
        {
            bool fdifferences = false;
            int i;
            List<ZenvitoProduct> NewProductList = new List<ZenvitoProduct>();

                RegistryKey LicenseDatabases = Registry.LocalMachine.OpenSubKey(@"Software\Zenvito\License");
                // If the license key is absent, the new list stays empty and the merge below
                // removes every known product.
                if (LicenseDatabases != null)
                {
                    string[] ProductNames = LicenseDatabases.GetValueNames();

                    foreach (string ProductName in ProductNames)
                    {
                        // Every value name becomes a product with "N/A" ID and key. It is added
                        // whatever happens below, so a product whose database fails to load or
                        // does not list the name still appears with "N/A".
                        ZenvitoProduct product = new ZenvitoProduct(ProductName, "N/A", "N/A");
                        string XMLValue = Convert.ToString(LicenseDatabases.GetValue(ProductName));

                        // load the database
                        LoxDatabase db = LoxDatabase.LoadDatabase(XMLValue);


                        if (db != null)
                        {
                            try
                            {
                                if (db.FindProduct(ProductName) >= 0)
                                {
                                    // XML licenses have these values
                                    product.ID = db.GetSerialNumber(db.Products[ProductName].SerialNumberType);

                                    LoxLicenseKey lk = db.LicenseKeys[ProductName];
                                    if (lk != null)
                                    {
                                        product.Key = lk.LicenseKey;
                                    }
                                    else
                                    {
                                        // Tokens licenses need to read the registry instead
                                        RegistryKey product_license = Registry.LocalMachine.OpenSubKey(@"Software\Zenvito\License\" + ProductName);
                                        if (product_license != null)
                                        {
                                            product.Key = Convert.ToString(product_license.GetValue("LicenseKey"));

                                            // for the token products, the ProductID comes from the registry
                                            if (db.Products[ProductName].SerialNumberType == SerialNumberTypes.ProductID)
                                            {
                                                product.ID = Convert.ToString(product_license.GetValue("ProductID"));
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure here is logged with id 6005. The product is still
                                // added with whatever ID and Key were set before the exception.
                                HealthMonitorLogger.Write(MessageSeverity.Warning, 6005,
                                    "Error retrieving license information for " + ProductName + ": " + e.Message);
                            }
                        }
                        NewProductList.Add(product);
                    }
                }

            try
            {
            // Products compare by Name only, so IndexOf finds entries by name. New names are
            // appended and flag a change; known names have ID and Key overwritten without flagging
            // one. Example: old [A, B] and new [B, C] give [A, B, C] after appending, then the
            // removal pass drops A, leaving [B, C], and ProductListChanged fires.
            lock (ProductList)
            {
                foreach (ZenvitoProduct p in NewProductList)
                {
                    i = ProductList.IndexOf(p);
                    if (i == -1)
                    {
                        ProductList.Add(p);
                        fdifferences = true;
                    }
                    else
                    {
                        if (ProductList[i].ID != p.ID)
                        {
                            ProductList[i].ID = p.ID;
                        }
                        if (ProductList[i].Key != p.Key)
                        {
                            ProductList[i].Key = p.Key;
                        }
                    }
                }
                // i advances only when nothing was removed, because RemoveAt shifts the next item
                // into slot i.
                for (i = 0; i < ProductList.Count; )
                {
                    if (NewProductList.IndexOf(ProductList[i]) == -1)
                    {
                        ProductList.RemoveAt(i);
                        fdifferences = true;
                    }
                    else i++;
                }
            }

                NewProductList.Clear();

                // Raised outside the lock and only when names were added or removed; a change to
                // ID or Key alone raises nothing.
                if (fdifferences == true)
                {
                    if (ProductListChanged != null)
                    {
                        ProductListChanged();
                    }
                }
            }
            catch (Exception e)
            {
                HealthMonitorLogger.Write("Error checking the licensed products: " + e.Message, MessageSeverity.Warning);
            }

            PollTimers.Rearm(PollTimer, PollTimerInterval);
        }
	
	    public int GetNumLicensedProducts()
	    {
		    int NumProducts = 0;

		    // Shares the lock with the merge, so a reader sees either the old list or the fully
		    // merged one.
		    lock(ProductList)
		    {
                NumProducts = ProductList.Count;
		    }
            return NumProducts;
	    }
	
     	public void GetLicensedProductInfo(int Index, out string Name, out string ID, out string Key)
	    {
		    lock(ProductList)
		    {
			    // An Index at or past Count yields "N/A" for the name, ID and key.
			    if (Index < ProductList.Count)
			    { 
				    Name = ProductList[Index].Name;
				    ID = ProductList[Index].ID;
				    Key = ProductList[Index].Key;
			    }
			    else
			    {
				    Name = "N/A";
				    ID = "N/A";
				    Key = "N/A";
			    }
		    }
	    }
	
	    /// <summary>
	    /// Equality looks only at Name and ignores ID and Key. List.IndexOf in the merge uses this
	    /// IEquatable&lt;T&gt;.Equals, which makes it a lookup by name.
	    /// </summary>
	    class ZenvitoProduct : IEquatable<ZenvitoProduct>
	    {
		    public string Name;
		    public string ID;
		    public string Key;
		    public ZenvitoProduct(string name, string id, string key)
		    {
			    Name = name;
			    ID = id;
			    Key = key;
		    }
		    public bool Equals(ZenvitoProduct other)
		    {
			    return(other.Name == Name);
		    }
	    }
    }
    #endregion

    #region RegistryHelpers

    public class RegistryHelpers
    {
        /// <summary>
        /// Reads the value named KeyName, upper-cased, from a fixed product key under HKLM. Returns
        /// null if the key or value is missing, if the value is not a string (the cast throws and
        /// the exception is swallowed), or if anything else throws.
        /// </summary>
        public static string GetDSRegistryKey(string KeyName)
        {
            RegistryKey RootKey = Registry.LocalMachine;

            try
            {
                RegistryKey DSKey = RootKey.OpenSubKey(@"SOFTWARE\Zenvito Technologies, Inc.\DigitalSENTRY");
                if (DSKey != null)
                {
                    return ((string)DSKey.GetValue(KeyName.ToUpper()));
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// ServiceName is appended directly to the Services path; the same null rules as
        /// GetDSRegistryKey apply to the ImagePath value.
        /// </summary>
        public static string GetServiceImagePath(string ServiceName)
        {
            RegistryKey RootKey = Registry.LocalMachine;

            try
            {
                RegistryKey DSKey = RootKey.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + ServiceName);
                if (DSKey != null)
                {
                    return ((string)DSKey.GetValue("ImagePath"));
                }
            }
            catch { }
            return null;
        }

    }
    #endregion
    
    #region RemoteViewHelper

    /// <summary>
    /// Holds constants, structs and imports for rview.dll. String parameters marshal as ANSI
    /// because no CharSet is given.
    /// </summary>
    public class RemoteViewHelper
    {
        #region RView API
        /// <summary>
        /// These are single-bit masks: 1&lt;&lt;28 = 0x10000000 and 1&lt;&lt;30 = 0x40000000.
        /// </summary>
        public const int ServerCapsExFrameRequest = (1 << 28);
        public const int ServerCapsExCameraStatus = (1 << 30);

        public const int RetLiveFrameNoVideo = 5;
        public const int RetMaxError = 9;

        public const int FrameTypeXPress = 0;
        public const int FrameTypeUnknown = 6;

        public const int FrameRequestAll = 1;

        public const int CameraStatusRecording = 0;
        public const int CameraStatusVideoLoss = 1;
        public const int CameraStatusSceneLoss = 2;
        public const int CameraStatusUnknown = 255;
        
        /// <summary>
        /// dwEventType of an AMEVENT: the bit index of the type in ALARMCONNECTINFO.dwEventTypeMask
        /// (as 018's RecorderEventType reads it). UNDEFINED marks a type this enum lacks.
        /// </summary>
        public enum EventType
        {
            UNDEFINED = -1,
            Alarm = 0,
            Trigger = 1,
            Motion = 2,
            Loss = 3,
            Serial = 4,
            SoftAlarm = 5,
            Manual = 6
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FRAMEINFO
        {
            public UInt32 dwFrame;
            public UInt32 dwCamera;
            public Integral.Time.SYSTEMTIME stCaptureTime;
            public int bPal;
            public UInt32 dwTriggerStatus;
            public UInt32 dwScaleLevel;
            public UInt32 dwFrameSize;
            public UInt32 dwFrameType;
            public Int16 wWidth;
            public Int16 wHeight;
            public UInt32 dwTDAlarm;
            public UInt32 dwFrameExOffset;
            public UInt32 dwStandard;
            public Byte byAspectX;
            public Byte byAspectY;
            public Int16 Flags;
            public UInt32 dwReserved;
        }
        
        /// <summary>
        /// With default packing the layout is: name bytes 0–127, dwCameraNumber at 128, bDetected
        /// at 132, Reserved1 at 133–135, CameraStatus at 136, Reserved2 at 137–139, dwReserved at
        /// 140–159, for 160 bytes in all. Each ByValArray array must be allocated at its SizeConst
        /// length before the struct is marshaled to native code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CAMERANAMES_W
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szCameraName;
            public int dwCameraNumber;
            public byte bDetected;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] Reserved1;
            public byte CameraStatus;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] Reserved2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public int[] dwReserved;
        }

	    /// <summary>
	    /// There is no StructLayout attribute, but C# structs default to sequential layout, so this
	    /// marshals as three uints followed by six: 36 bytes.
	    /// </summary>
	    public struct RV_FRAMEREQUEST
	    {
		    public uint dwSize;
		    public uint dwFrameFlags;
		    public uint dwFrameType;
		    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		    public uint[] reserved;
	    }

        /// <summary>
        /// Sixteen ints make 64 bytes. dwEventTypeMask sets bit n for EventType value n, so Motion
        /// (2) plus Loss (3) gives (1&lt;&lt;2)|(1&lt;&lt;3) = 12.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ALARMCONNECTINFO
        {
            public int dwSize;
            public int dwFlags;
            public int dwKey;
            public int dwEventTypeMask;
            public int dwMotionInputs1;
            public int dwMotionInputs2;
            public int dwMotionInputs3;
            public int dwMotionInputs4;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public int[] dwReserved;
        }
        
        [StructLayout(LayoutKind.Sequential)]
        public struct AMEVENT
        {
            public int dwTrigger;
            public int dwCamera;
            public int dwFrameCount;
            public int dwKey;
            public int bActive;
            public Integral.Time.SYSTEMTIME stBegin;
            public Integral.Time.SYSTEMTIME stEnd;
            public int dwEventType;
            public int dwDataSize;
            public int dwMisc;
            public int nBias;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public int[] dwReserved;
        }
        
        /// <summary>
        /// Pack = 1 places i64EventID right after dwDataFormat at offset 4 rather than 8.
        /// dwCameraNumber then sits at 12 and CameraName at 16–271, for 272 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AMEVENTEX_MOTIONDATA
        {
            public int dwDataFormat;
            public long i64EventID;
            public int dwCameraNumber;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] CameraName;
        }
        
        /// <summary>
        /// The layout matches the motion struct through CameraName, with AlarmName added at
        /// 272–527, for 528 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AMEVENTEX_SOFTALARMDATA
        {
            public int dwDataFormat;
            public long i64EventID;
            public int dwCameraNumber;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] CameraName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] AlarmName;
        }
        
        /// <summary>
        /// The field order differs from the motion struct: bVideoLoss at 12, CameraName at 16–271
        /// and dwCameraNumber at 272, for 276 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AMEVENTEX_VIDEOLOSSDATA
        {
            public int dwDataFormat;
            public long i64EventID;
            public int bVideoLoss;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] CameraName;
            public int dwCameraNumber;
        }
        [DllImport("rview.dll")]
        public static extern int RV_Init(int initSockets);

        /// <summary>
        /// hConnection is passed by ref, so the native call writes the new connection handle into
        /// the caller's variable.
        /// </summary>
        [DllImport("rview.dll")]
        public static extern int RV_CreateConnectionEx(
            ref int hConnection,
            string ipAddress,
            int dontCare,
            int Port);

        [DllImport("rview.dll")]
        public static extern int RV_SendConnectInfo(
            int hConnection,
            uint dwType,
            uint dwMajorVersion,
            uint dwMinorVersion,
            uint dwInternalVersion,
            uint dwBuild,
            string lpszConnectString);

        /// <summary>
        /// The password is a byte[], so no string conversion happens; the caller supplies the exact
        /// bytes, including any terminator. The three caps and version values are written back
        /// through ref.
        /// </summary>
        [DllImport("rview.dll")]
        public static extern int RV_LoginNoAdmin(
            int hConnection,
            string login,
            byte[] password,
            ref uint pServerCaps,
            ref uint pUserCaps,
            ref uint pServerVersion);
        
        [DllImport("rview.dll")]
        public static extern int RV_CloseConnection(int hConnection);

        /// <summary>
        /// Byte arrays are blittable and get pinned, so native writes land directly in the managed
        /// array; its length must cover what the native side writes.
        /// </summary>
        [DllImport("rview.dll")]
        public static extern int RV_GetCameraNamesW(
            int hConnection,
            byte[] pCameraNames,
            uint numCameras);
        
        [DllImport("rview.dll")]
        public static extern int RV_SetAlarmManagementConnectionEx(
            int hConnection,
            ref ALARMCONNECTINFO connInfo);

        [DllImport("rview.dll")]
        public static extern int RV_CheckAlarmManagementConnectionEx(
            int hConnection,
            ref AMEVENT eventBuffer,
            byte[] miscBuffer,
            uint size);

        /// <summary>
        /// stAfter and fi are passed by ref, so native code reads them and can fill them in, while
        /// pFrame receives data in place like the other byte[] buffers.
        /// </summary>
        [DllImport("rview.dll")]
        public static extern int RV_GetLiveFrame(
            int hConnection,
            uint dwCamera,
            uint dwScaleLevel,
            ref Integral.Time.SYSTEMTIME stAfter,
            ref FRAMEINFO fi,
            byte[] pFrame);

        [DllImport("rview.dll")]
        public static extern int RV_GetLiveFrameEx(
            int hConnection,
            uint dwCamera,
            uint dwScaleLevel,
            ref Integral.Time.SYSTEMTIME stAfter,
            ref FRAMEINFO fi,
            byte[] pFrame,
            ref RV_FRAMEREQUEST fr);
        #endregion
    }
    #endregion


}
