using System;
using Microsoft.Win32;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;

namespace dalteVia
{
   public class InstanceHelper
    {
        // In-memory cache. Entries populated by ReadSavedInstances, updated by SetInstanceName.
        private static Dictionary<string, string> mInstanceNames;

        public InstanceHelper()
        {
        }

        /// <summary>
        /// The static cache is built and filled from the registry once, before first use of any
        /// member, so lookups see earlier sessions' saved names.
        /// </summary>
        static InstanceHelper()
        {
            mInstanceNames = new Dictionary<string, string>();
            // Read any saved settings on creation.
            ReadSavedInstances();
        }

        // Retrieve the name of a SQL instance matching a given server IP from the cache. If no matching 
        // instance is found, return the default value of "DS_MSSQLSERVER".
        public static string GetInstanceName(string ServerIP)
        {
            string retNameValue;
            string tNameValue = string.Empty;

            // All access to the shared dictionary is locked on the dictionary itself because every
            // member is static and may be called from several threads.
            lock (mInstanceNames)
            {
                if (mInstanceNames.TryGetValue(ServerIP, out tNameValue))
                {
                    retNameValue = tNameValue;
                }
                else
                {
                    // An address with no cached entry falls back to DS_MSSQLSERVER; a null
                    // ServerIP makes TryGetValue throw.
                    retNameValue = "DS_MSSQLSERVER";
                }
            }

            return retNameValue;
        }

        // Set the name of the instance for a given ServerIP in the cache.
        public static void SetInstanceName(string ServerIP, string InstanceName)
        {
            lock (mInstanceNames)
            {
                // If InstanceName is nothing, drop the cached entry for this server.
                if (InstanceName == null)
                {
                    // Removing the entry only affects memory; the registry value is left, so the
                    // name returns after the next process start.
                    mInstanceNames.Remove(ServerIP);
                    return;
                }

                if (mInstanceNames.ContainsKey(ServerIP))
                {
                    mInstanceNames[ServerIP] = InstanceName;
                }
                else
                {
                    mInstanceNames.Add(ServerIP, InstanceName);
                }

                // Write the current information to the persistent cache.
                WriteSavedInstance(ServerIP, InstanceName);
            }
        }

        // Read saved instances from persistent storage, and fill any entries that don't already exist in the cache.
        protected static void ReadSavedInstances()
        {
            lock (mInstanceNames)
            {
                try
                {
                    var regInstances = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Integral\SDK\SQLInstanceCache\");
                    if (regInstances != null)
                    {
                        using (regInstances)
                        {
                            foreach (var ip in regInstances.GetValueNames())
                            {
                                // Entries already in the cache win over saved ones, so this never
                                // overwrites a name set during this session.
                                if (!mInstanceNames.ContainsKey(ip))
                                {
                                    mInstanceNames.Add(ip, Convert.ToString(regInstances.GetValue(ip)));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Registry failures are only traced, leaving the cache empty or partial and
                    // lookups falling back to the default name.
                    Trace.TraceError(ex.ToString());
                }

            }
        }

        // Write changes to the cache to persistent storage. Should be called whenever the cache changes.
        protected static void WriteSavedInstance(string ServerIP, string InstanceName)
        {
            try
            {
                var regInstances = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Integral\SDK\SQLInstanceCache\");
                if (regInstances != null)
                {
                    using (regInstances)
                    {
                        regInstances.SetValue(ServerIP, InstanceName, RegistryValueKind.String);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }
    }
}
