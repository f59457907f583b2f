/*
 * Exposes shared helper objects for system information as static properties. Each helper is
 * created once by a static field initializer, in declaration order, when the class is first used.
 * An exception from any of those constructors therefore surfaces as a TypeInitializationException
 * on every later access. CDRomDriveInfo and PhysicalDriveInfo are not cached: they build a new
 * array on each read.
 */
using System.Management;

namespace Integral.Common.SystemInfo
{
    /// <summary>
    /// collection of utilities to manage system information
    /// </summary>

    public static class SystemInformationManager
    {
        private static SystemUtil m_SystemUtil = new SystemUtil();
        public static CDRomDrive[] CDRomDriveInfo
        {
            get
            {
                // Each read runs a new WMI enumeration, so drives added or removed show up and
                // their positions are assigned again.
                return  CDRomDrives.Drives;
            }
        }
        private static PrinterProperties m_PrinterProperties=new PrinterProperties();
        private static Services m_Services = new Services();
        private static DriveMappings m_DriveMappings=new DriveMappings();
        private static NetworkProperties m_NetworkProperties =new NetworkProperties();



        public static PhysicalDrive[] PhysicalDriveInfo
        {
            get
            {
                return PhysicalDrives.Drives;
            }
        }
        private static Motherboard m_Motherboard=new Motherboard(0);
        private static SystemEnclosure m_SystemEnclosure=new SystemEnclosure();
        /// <summary>
        /// This instance builds its own Services object inside its constructor, separate from
        /// m_Services.
        /// </summary>
        private static DSServices m_DSServices=new DSServices();

        public static Motherboard MotherboardInfo
        {
            get
            {
                return m_Motherboard;
            }
        }
        public static SystemEnclosure SystemEnclosureInfo
        {
            get
            {
                return m_SystemEnclosure;
            }
        }
        public static NetworkProperties
            NetworkInfo
        {
            get
            {
                return m_NetworkProperties;
            }
        }

        public static DriveMappings DriveMappingInfo
        {
            get
            {
                return m_DriveMappings;
            }
        }


        public static Services  ServicesInfo
        {
            get
            {
                return m_Services;
            }
        }

        public static DSServices DSServiceInfo
        {
            get
            {
                return m_DSServices;
            }
        }




        public static PrinterProperties PrinterInfo
        {
            get
            {
           
                return m_PrinterProperties;
            }
        }


        public static SystemUtil SystemUtilitiesInfo
        {
            get
            {
                return m_SystemUtil;
            }
        }
    }
}
