/*
 * Controls six Windows services by display name. Each DSServiceName value is mapped to a name
 * field, and every lookup goes through GetServiceWithFilter on one Services helper, whose null
 * result means not installed. Public methods translate the enum and call private helpers. Restart
 * and stop-all stop the watchdog first and wait on it, then stop the others; start-all then starts
 * the SQL service first and the watchdog last. Waits are polling loops that fetch the controller
 * again on each pass and give up after 30 seconds, as measured by SecondsHasPassed. In the bulk
 * methods, IncludeSQLServer gates both the SQL service and the agent service together.
 */
using System;
using System.Collections;
using System.ServiceProcess;

namespace Integral.Common.SystemInfo
{
    public class DSServices
    {
        /// <summary>
        /// Values are turned into display names by GetDSServiceName. A new value needs a matching
        /// field and case there, otherwise it falls to the default branch.
        /// </summary>
        public enum DSServiceName
        {
            StorageService,
            VideoService,
            VSANService,
            WatchdogService,
            ZenvitoAgent,
            SQLServerService
        }

        /// <summary>
        /// Used by every query and every control call in this class. It is constructed once per
        /// DSServices instance.
        /// </summary>
        private Services scontroller;
        /// <summary>
        /// Display names passed as the filter to GetServiceWithFilter. Only the first matching
        /// controller, at index 0, is ever used.
        /// </summary>
        private string m_SQL_SERVER="SQL Server (MSSQLSERVER)";
        private string m_STORAGESERVER="DigitalSENTRY Storage Service";
        private string m_VIDEOSERVER="DigitalSENTRY VideoServer Service";
        private string m_VSANSERVER="DigitalSENTRY VSAN Watch Service";
        private string m_WATCHDOGSERVICE="DigitalSENTRY WatchDog Service";
        private string m_ZENVITOAGENT = "ZenvitoSqlAgentService";

        public DSServices()
        {
            scontroller = new Services();
        }

        //Returns true if the service name designated as an argument
        //is installed on the local machine
        public bool DSServiceInstalled(DSServiceName dservice)
        {
            return _DSServiceInstalled(GetDSServiceName(dservice));
        }

        //Returns true if the service of serviceName
        //is currently in a running state
        public  bool DSServiceRunning(DSServiceName dservice)
        {
            return  _DSServiceRunning(GetDSServiceName(dservice));
        }

        //Attempt to start a service by the name argument.
        //Does not wait for the service to start.
        public  void DSStartService(DSServiceName dservice)
        {
            // Calls the helper with no wait. A service that is not installed, or is already
            // Running, is left untouched.
            _DSStartService(GetDSServiceName(dservice));
        }

        public void DSStartService(DSServiceName dservice,bool WaitForServiceToStart)
        {
            // With WaitForServiceToStart true, blocks in a polling loop for up to 30 seconds until
            // the status reads Running.
            _DSStartService(GetDSServiceName(dservice),WaitForServiceToStart);
        }

        //Attempt to stop a service, does not wait for the service
        public  void DSStopService(DSServiceName dservice)
        {
            // Acts only when the service is currently Running. A service in any other state, such
            // as StartPending, is not sent Stop.
            _DSStopService(GetDSServiceName(dservice));
        }

        public void DSStopService(DSServiceName dservice,bool WaitForServiceToStop)
        {
            _DSStopService(GetDSServiceName(dservice),WaitForServiceToStop);
        }
        //Restart the DSServices on the current machine.
        //if the service does not exist, the restart will not occur
        //Does not include SQL Server. Returns true if the
        //restart is deemed successful.
        public  bool RestartAllServices()
        {
            // Passing false leaves both the SQL service and the agent service out of the stop and
            // start sequence.
            return RestartDSServices(false);
        }

        //Restarts all services. Optional SQLServer restart.
        //if the service does not exist, the restart will not occur
        // returns true od the restart is deemed succesful
        public  bool RestartAllServices(bool IncludeSQLServer)
        {
            return RestartDSServices(IncludeSQLServer);
        }

        //Stops all DSServices. Returns true if deemed successful.
        //Does not include SQL Server.
        public  bool StopAllDSServices()
        {
            // Returns false when some included service is still Running or StopPending after 30
            // seconds. The other services have still been told to stop.
            return _StopAllDSServices(false);
        }

        //Stops all DSServices. Optional SQLServer
        // stops returns true if deemed successful.
        public  bool StopAllDSServices(bool IncludeSQLServer)
        {
            return _StopAllDSServices(IncludeSQLServer);
        }

        //returns an  array of all of the DSServcices
        //installed on this system
        public  ServiceController[] AllInstalledDSServices()
        {
            ArrayList serviceList = new ArrayList();
            // The array follows this fixed order: agent, SQL, storage, video, VSAN, watchdog,
            // skipping any that are not installed. Only the first match for each name is kept.
            ServiceController[] sc = scontroller.GetServiceWithFilter(m_ZENVITOAGENT);
            if (sc != null)
                serviceList.Add(sc[0]);
            sc = scontroller.GetServiceWithFilter(m_SQL_SERVER);
            if(sc!=null)
                serviceList.Add(sc[0]);
            sc = scontroller.GetServiceWithFilter(m_STORAGESERVER);
            if(sc!=null)
                serviceList.Add(sc[0]);
            sc = scontroller.GetServiceWithFilter(m_VIDEOSERVER);
            if(sc!=null)
                serviceList.Add(sc[0]);
            sc = scontroller.GetServiceWithFilter(m_VSANSERVER);
            if(sc!=null)
                serviceList.Add(sc[0]);
            sc = scontroller.GetServiceWithFilter(m_WATCHDOGSERVICE);
            if(sc!=null)
                serviceList.Add(sc[0]);

            // Returns null rather than an empty array when none of the six is installed, so
            // callers must check for null.
            if (serviceList.Count > 0)
            {
                ServiceController[] dsServices = new ServiceController[serviceList.Count];
                for (int i = 0; i < serviceList.Count; i++)
                {
                    dsServices[i] = (ServiceController)serviceList[i];
                }

                return dsServices;
            }
            return null;

         }

        //Set the Servce Starutp mode to either
        //manual or automatic for the specified service.
        //A true sets the service strtup to Automatic
        //A false sets the service startup to manual.
        public  void SetDSServiceStartupMode(DSServiceName dservice,bool AutoStart)
        {
             // Does nothing if the service is not installed.
             _DSServiceStartupMode(GetDSServiceName(dservice), AutoStart);
        }

        //Get the current setting for the service for the
        //named service. A true return value indicates
        //that service startup is automatic. A false return
        //value indicates that the service startup setting is manual.
        //Will return false if the service is not installed.
        public  bool DSServiceAutoStart(DSServiceName dservice)
        {
            // Any start mode other than AUTOMATIC_START_MODE yields false, and so does a missing
            // service.
            return _DSServiceAutoStart(GetDSServiceName(dservice));
        }

        //Convinience method that resets all services startup modes
        //passing a true sets the startup modes to automatic
        //passing a faslse sets all startup modes to manual
        public void SetAllDSServicesStartupMode(bool AutoStart)
        {
            SetAllDSServicesStartupMode(AutoStart, false);
        }

        public  void SetAllDSServicesStartupMode(bool AutoStart,bool IncludeSQLServer)
        {


            // Installation is checked once, up front; each check is its own GetServiceWithFilter
            // call. Unlike the stop and restart paths, no waiting happens here.
            bool watchdogInstalled = _DSServiceInstalled(m_WATCHDOGSERVICE);
            bool storageInstalled = _DSServiceInstalled(m_STORAGESERVER);
            bool videoInstatlled = _DSServiceInstalled(m_VIDEOSERVER);
            bool vsanInstalled = _DSServiceInstalled(m_VSANSERVER);
            bool agentInstalled = _DSServiceInstalled(m_ZENVITOAGENT);
            bool sqlInstalled = _DSServiceInstalled(m_SQL_SERVER);

            if (watchdogInstalled == true)
                _DSServiceStartupMode(m_WATCHDOGSERVICE, AutoStart);
            if (storageInstalled == true)
                _DSServiceStartupMode(m_STORAGESERVER, AutoStart);
            if (videoInstatlled == true)
                _DSServiceStartupMode(m_VIDEOSERVER, AutoStart);
            if (vsanInstalled == true)
                _DSServiceStartupMode(m_VSANSERVER, AutoStart);
            // The agent service follows the IncludeSQLServer flag instead of being set along with
            // the other four.
            if (agentInstalled == true && IncludeSQLServer == true)
                _DSServiceStartupMode(m_ZENVITOAGENT, AutoStart);
            if (sqlInstalled == true && IncludeSQLServer == true)
                _DSServiceStartupMode(m_SQL_SERVER, AutoStart);

        }

        public void SQLServerRestart(bool WaitForStart)
        {
            if (_DSServiceInstalled(m_SQL_SERVER) == true)
            {
                ServiceController[] sql;
                sql = scontroller.GetServiceWithFilter(m_SQL_SERVER);
                // Stop is sent only when the service is Running and accepts a stop. Otherwise the
                // loop below just waits for Stopped or the timeout.
                if (sql[0].Status == ServiceControllerStatus.Running &&
                    sql[0].CanStop == true)
                    sql[0].Stop();

                // This one start time is reused by the start wait below, so stopping and starting
                // share a single 30-second budget. For example, if stopping takes 25 seconds, the
                // start wait gets about 5.
                DateTime startTime = DateTime.Now;
                while (SecondsHasPassed(startTime, 30) == false && 
                    sql[0].Status != ServiceControllerStatus.Stopped)
                {
                    // The loop condition reads sql[0] from the latest fetch, so each pass relies
                    // on GetServiceWithFilter for the current status. Passes run back to back with
                    // no pause.
                    sql = scontroller.GetServiceWithFilter(m_SQL_SERVER);
                }

                //now start the service...
                sql = scontroller.GetServiceWithFilter(m_SQL_SERVER);
                // If the stop wait timed out and the status is not Stopped, Start is skipped and
                // the method carries on.
                if (sql[0].Status == ServiceControllerStatus.Stopped)
                    sql[0].Start();
                //wait if true
                if (WaitForStart == true)
                {
                    while(SecondsHasPassed(startTime,30)==false &&
                        sql[0].Status!=ServiceControllerStatus.Running)
                    {
                        sql = scontroller.GetServiceWithFilter(m_SQL_SERVER);
                    }
                }
            }
        }

     
        //private helper methods
        private string GetDSServiceName(DSServiceName dsservice)
        {
                switch (dsservice)
                {
                    case DSServiceName.ZenvitoAgent:
                        return m_ZENVITOAGENT;
                    case DSServiceName.SQLServerService:
                        return m_SQL_SERVER;
                    case DSServiceName.StorageService:
                        return m_STORAGESERVER;
                    case DSServiceName.VideoService:
                        return m_VIDEOSERVER;
                    case DSServiceName.VSANService:
                        return m_VSANSERVER;
                    case DSServiceName.WatchdogService:
                        return m_WATCHDOGSERVICE;
                    default:
                        return "";
                }
        }

        private  bool _DSServiceAutoStart(string ServiceName)
        {
            // Checks installation first, so GetServiceStartMode is only asked about a service the
            // filter found.
            if (_DSServiceInstalled(ServiceName) == true)
                if (scontroller.GetServiceStartMode(ServiceName) == Services.servicesStartMode.AUTOMATIC_START_MODE)
                    return true;

            return false;
        }

        private  void _DSServiceStartupMode(string ServiceName, bool AutoStart)
        {

            if (_DSServiceInstalled(ServiceName) == true)
            {
                if (AutoStart == true)
                    scontroller.ChangeServiceStartMode(ServiceName, Services.servicesStartMode.AUTOMATIC_START_MODE);
                else
                    scontroller.ChangeServiceStartMode(ServiceName, Services.servicesStartMode.MANUAL_START_MODE);
            }
        }


        private  void _DSStopService(string ServiceName, bool WaitForStop)
        {
            // The service must be Running before Stop is sent. When asked to wait, it polls for
            // Stopped for up to 30 seconds, counted from just before the Stop call.
            if (_DSServiceRunning(ServiceName) == true)
            {
                DateTime startTime = DateTime.Now;
                ServiceController[] sc = scontroller.GetServiceWithFilter(ServiceName);
                sc[0].Stop();
                if (WaitForStop == true)
                    while (SecondsHasPassed(startTime, 30) == false && sc[0].Status != ServiceControllerStatus.Stopped)
                    {
                        sc = scontroller.GetServiceWithFilter(ServiceName);
                    }
            }
        }
        private  void _DSStartService(string ServiceName)
        {
            _DSStartService(ServiceName, false);
        }

        private  void _DSStartService(string ServiceName, bool WaitForService)
        {
            if (_DSServiceInstalled(ServiceName) == true)
            {
                // Start is called for any installed service whose status is anything other than
                // Running.
                if(_DSServiceRunning(ServiceName)==false)
                {
                    DateTime startTime = DateTime.Now;
                    ServiceController[] sc = scontroller.GetServiceWithFilter(ServiceName);
                    sc[0].Start();
                    if (WaitForService == true)
                        while (SecondsHasPassed(startTime, 30) == false && sc[0].Status != ServiceControllerStatus.Running)
                        {
                            sc = scontroller.GetServiceWithFilter(ServiceName);
                        }
                }
            }
        }


        /// <summary>
        /// Stops the installed services, then waits until none of them reports Running or
        /// StopPending. Returns true on success and false if 30 seconds pass first.
        /// </summary>
        private  bool _StopAllDSServices(bool IncludeSQLServer)
        {

            bool watchdogInstalled = _DSServiceInstalled(m_WATCHDOGSERVICE);
            bool storageInstalled = _DSServiceInstalled(m_STORAGESERVER);
            bool videoInstatlled = _DSServiceInstalled(m_VIDEOSERVER);
            bool vsanInstalled = _DSServiceInstalled(m_VSANSERVER);
            bool agentInstalled = _DSServiceInstalled(m_ZENVITOAGENT);
            bool sqlInstalled = _DSServiceInstalled(m_SQL_SERVER);

            // The watchdog is stopped first and waited on for up to 30 seconds before the other
            // stops are issued. The rest are sent Stop without waiting.
            if (watchdogInstalled == true)
                _DSStopService(m_WATCHDOGSERVICE, true);
            if(storageInstalled==true)
                _DSStopService(m_STORAGESERVER);
            if(videoInstatlled==true)
                _DSStopService(m_VIDEOSERVER);
            if(vsanInstalled==true)
                _DSStopService(m_VSANSERVER);
            if((IncludeSQLServer==true)&&(agentInstalled==true))
                _DSStopService(m_ZENVITOAGENT);
            if((IncludeSQLServer==true)&&(sqlInstalled==true))
                _DSStopService(m_SQL_SERVER);
            //while loop that makes sure all have stopped for a certain time...otherwise, stops anyway.
            //must loop and check, otherwise, process will get hung up  if the processe
            //stop takes a very long time, and is thus considered "not completed".

            bool OK2Loop=false;
            // This window starts only after all stops were issued. If the watchdog wait also times
            // out, the whole call can take about 60 seconds.
            DateTime startTime = DateTime.Now;
            bool timerElapsed=false;
            while (OK2Loop == false)
            {
                // Each pass assumes the stop is done, and any included service still Running or
                // StopPending clears OK2Loop. For example, video StopPending with the rest Stopped
                // keeps the loop going.
                OK2Loop = true;
                if (watchdogInstalled == true)
                {
                    if (_DSServiceStillStopping(m_WATCHDOGSERVICE) == true)
                        OK2Loop = false;
                }
                if (storageInstalled == true)
                {
                    if (_DSServiceStillStopping(m_STORAGESERVER) == true)
                        OK2Loop = false;
                }
                if (videoInstatlled == true)
                {
                    if (_DSServiceStillStopping(m_VIDEOSERVER) == true)
                        OK2Loop = false;
                }
                if (vsanInstalled == true)
                {
                    if (_DSServiceStillStopping(m_VSANSERVER) == true)
                        OK2Loop = false;
                }
                if (IncludeSQLServer == true && agentInstalled == true)
                {
                    if (_DSServiceStillStopping(m_ZENVITOAGENT) == true)
                        OK2Loop = false;
                }
                if (IncludeSQLServer == true && sqlInstalled == true)
                {
                    if (_DSServiceStillStopping(m_SQL_SERVER) == true)
                        OK2Loop = false;
                }

                if (OK2Loop == false)
                {
                    // A timeout ends the loop and makes the method return false, even though the
                    // services were told to stop.
                    if (SecondsHasPassed(startTime, 30) == true)
                    {
                        OK2Loop = true;
                        timerElapsed=true;
                    }
                }
            }
            return !timerElapsed;
        }


        /// <summary>
        /// Issues the same stop calls as _StopAllDSServices but does not wait for them to finish.
        /// It then starts the services and polls until every included one is Running or 30 seconds
        /// pass.
        /// </summary>
        private  bool _StartAllDSServices(bool IncludeSQLServer)
        {

            bool watchdogInstalled = _DSServiceInstalled(m_WATCHDOGSERVICE);
            bool storageInstalled = _DSServiceInstalled(m_STORAGESERVER);
            bool videoInstatlled = _DSServiceInstalled(m_VIDEOSERVER);
            bool vsanInstalled = _DSServiceInstalled(m_VSANSERVER);
            bool agentInstalled = _DSServiceInstalled(m_ZENVITOAGENT);
            bool sqlInstalled = _DSServiceInstalled(m_SQL_SERVER);

            if (watchdogInstalled == true)
                _DSStopService(m_WATCHDOGSERVICE, true);
            if (storageInstalled == true)
                _DSStopService(m_STORAGESERVER);
            if (videoInstatlled == true)
                _DSStopService(m_VIDEOSERVER);
            if (vsanInstalled == true)
                _DSStopService(m_VSANSERVER);
            if ((IncludeSQLServer == true) && (agentInstalled == true))
                _DSStopService(m_ZENVITOAGENT);
            if ((IncludeSQLServer == true) && (sqlInstalled == true))
                _DSStopService(m_SQL_SERVER);

            bool OK2Loop = false;
            DateTime startTime = DateTime.Now;
            bool timerElapsed = false;

            // Start order is the SQL service first, waiting up to 30 seconds for it. Then come the
            // agent, video, VSAN and storage services, with the watchdog last, each without
            // waiting.
            if (IncludeSQLServer == true && sqlInstalled == true)
                _DSStartService(m_SQL_SERVER, true);
            if (IncludeSQLServer == true && agentInstalled == true)
                _DSStartService(m_ZENVITOAGENT);
            if (videoInstatlled == true)
                _DSStartService(m_VIDEOSERVER);
            if (vsanInstalled == true)
                _DSStartService(m_VSANSERVER);
            if (storageInstalled == true)
                _DSStartService(m_STORAGESERVER);
            if (watchdogInstalled == true)
                _DSStartService(m_WATCHDOGSERVICE);

            OK2Loop = false;
            // The polling window is reset here so that it counts only the time after the starts
            // were issued. The value set before the starts is replaced.
            startTime =DateTime.Now;
            while (OK2Loop == false)
            {
                OK2Loop = true;
                if (watchdogInstalled == true)
                {
                    if (_DSServiceRunning(m_WATCHDOGSERVICE) == false)
                        OK2Loop = false;
                }
                if (storageInstalled == true)
                {
                    if (_DSServiceRunning(m_STORAGESERVER) == false)
                        OK2Loop = false;
                }
                if (videoInstatlled == true)
                {
                    if (_DSServiceRunning(m_VIDEOSERVER) == false)
                        OK2Loop = false;
                }
                if (vsanInstalled == true)
                {
                    if (_DSServiceRunning(m_VSANSERVER) == false)
                        OK2Loop = false;
                }
                if (IncludeSQLServer == true && agentInstalled == true)
                {
                    if (_DSServiceRunning(m_ZENVITOAGENT) == false)
                        OK2Loop = false;
                }
                if (IncludeSQLServer == true && sqlInstalled == true)
                {
                    if (_DSServiceRunning(m_SQL_SERVER) == false)
                        OK2Loop = false;
                }

                if (OK2Loop == false)
                {
                    // On timeout the method returns false; services that did start are left
                    // running.
                    if (SecondsHasPassed(startTime, 30) == true)
                    {
                        OK2Loop = true;
                        timerElapsed = true;
                    }
                }
            }
            return !timerElapsed;
        }

        private  bool RestartDSServices(bool IncludeSQLServer)
        {
            bool success=true;
            // Starting is attempted only when every stopped service reached a stopped state in
            // time. A stop timeout returns false without any start calls.
            if (_StopAllDSServices(IncludeSQLServer))
                success = _StartAllDSServices(IncludeSQLServer);
            else
                success = false;

            return success;
        }

        //returns true if the ServiceName exists on this PC already.
        private  bool _DSServiceInstalled(string ServiceName)
        {
            bool found=false;
            ServiceController[] sc = scontroller.GetServiceWithFilter(ServiceName);
            // Only a null array counts as not installed.
            found = !(sc == null);
            return found;
        }
        //Returns true if the service of serviceName
        //is currently in a running state
        private  bool _DSServiceRunning(string ServiceName)
        {
            bool found = false;
            if (_DSServiceInstalled(ServiceName) == true)
            {
                ServiceController[] sc = scontroller.GetServiceWithFilter(ServiceName);
                // Only Running counts; StartPending, StopPending, Paused and the other states all
                // give false.
                found = sc[0].Status == ServiceControllerStatus.Running;
            }
            return found;
        }

        //Returns true if the service is running or still stopping
        private bool _DSServiceStillStopping(string ServiceName)
        {
            // Queries the filter directly instead of using _DSServiceInstalled. A missing service
            // counts as done stopping.
            ServiceController[] sc = scontroller.GetServiceWithFilter(ServiceName);
            if (sc == null)
                return false;
            return sc[0].Status == ServiceControllerStatus.Running ||
                sc[0].Status == ServiceControllerStatus.StopPending;
        }

        private  bool SecondsHasPassed(DateTime StartHere, double CompareSeconds)
        {
            // Example: with CompareSeconds 30 and start time T, this returns false until the clock
            // reaches T+30s. From that instant on it returns true, because an equal time compares
            // as 0.
            DateTime endTime = StartHere.AddSeconds(CompareSeconds);
            if (DateTime.Compare(DateTime.Now, (endTime)) < 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// The no-wait overload, used by the bulk stop paths for every service except the watchdog.
        /// </summary>
        private  void _DSStopService(string ServiceName)
        {
            _DSStopService(ServiceName, false);

        }
    }
}
