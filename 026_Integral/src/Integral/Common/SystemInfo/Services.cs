/*
 * Lists Windows services through ServiceController, either locally or on a named remote machine.
 * The lists can be narrowed by a case-insensitive substring of each service's display name. Start
 * account and start mode are read or changed through WMI Win32_Service objects in the local
 * root\cimv2 namespace. The two GetServiceStartMode overloads translate between the nested enum
 * and the WMI StartMode strings. Most failures are absorbed: remote listing returns null, the
 * change methods return nothing, and reading a start mode falls back to automatic.
 */
using System;
using System.Collections;
using System.ServiceProcess;
using System.Management;
using Integral.Common.SystemInfo;

namespace Integral.Common.SystemInfo
{
	public class Services
	{
		/// <summary>
		/// The internal constructor means instances can only be created inside this assembly.
		/// </summary>
		internal Services () {}

		public ServiceController[] GetServices()
		{
			return( System.ServiceProcess.ServiceController.GetServices() );
		}

		/// <summary>
		/// Unlike the local overload, any exception from the remote query becomes null, so callers
		/// must check for null before using the array.
		/// </summary>
		public ServiceController[] GetServices( string remoteComputer )
		{
			try
			{
				return( System.ServiceProcess.ServiceController.GetServices( remoteComputer ) );
			}
			catch ( Exception )
			{
				return( null );
			}
		}

		/// <summary>
		/// Returns null both when there are no services and when none match, and never returns an
		/// empty array; exceptions from the local listing are not caught here.
		/// </summary>
		public ServiceController[] GetServiceWithFilter( string serviceNameFilter )
		{
			ServiceController[] services;

			services = GetServices();
			if ( services.Length > 0 )
			   return( ApplyServiceNameFilter( services, serviceNameFilter ) );
			return( null );
		}

		public ServiceController[] GetServiceWithFilter( string remoteComputer, string serviceNameFilter )
		{
			ServiceController[] services;

			services = GetServices( remoteComputer );
			// The null test is required because the remote overload returns null when the query
			// fails.
			if ( ( services != null ) && ( services.Length > 0 ) )
			   return( ApplyServiceNameFilter( services, serviceNameFilter ) );
			return( null );
		}

		/// <summary>
		/// Keeps the services whose DisplayName contains filterName, lowercasing both sides, and
		/// preserves input order. For example, filter "sql" matches "SQL Server Agent". An empty
		/// filter matches every service because IndexOf of "" is 0. A null filter throws.
		/// </summary>
		private ServiceController[] ApplyServiceNameFilter( ServiceController[] serviceArray, string filterName )
		{
			ArrayList			matches;
			ServiceController	theService;
			ServiceController[]	ScArray;
			int				   i;

			matches = new ArrayList();
			foreach( ServiceController service in serviceArray )
			{
				theService = service;
				if ( theService.DisplayName.ToLower().IndexOf( filterName.ToLower() ) >= 0 )
					matches.Add( theService );
			}
			// Copies the untyped ArrayList matches into a typed array of exactly matches.Count
			// elements.
			if ( matches.Count > 0 )
			{
				ScArray = new ServiceController[ matches.Count ];
				for ( i = 0; i < matches.Count; i++ )
				{
				   ScArray[i] = ( ServiceController ) matches[i];
				}
            return ( ScArray );
         }

			return ( null );
		}

		/// <summary>
		/// Calls Win32_Service.Change with only StartName and StartPassword set. Any exception is
		/// swallowed and outParams is never examined, so the caller cannot tell whether the change
		/// took effect.
		/// </summary>
		public void ChangeServiceStartName( string serviceName, string newStartName, string newStartPassword )
		{
			try
			{
				ManagementObject		service;
				ManagementScope		mgtScope;
				ManagementBaseObject inParams = null, outParams;

				mgtScope = new ManagementScope( "\\\\.\\root\\cimv2" );
				// The WMI path is keyed on the service's Name placed between double quotes, not on
				// its display name.
				service = new ManagementObject( mgtScope, new ManagementPath( "Win32_Service.Name=\"" + serviceName + "\"" ), null );

				inParams = service.GetMethodParameters( "Change" );
				inParams[ "StartName" ] = newStartName;
				inParams[ "StartPassword" ] = newStartPassword;

				// Invoke the method on the ManagementObject object.
				outParams = service.InvokeMethod( "Change", inParams, null );
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// Converts the enum to its WMI string through the private overload and invokes
		/// ChangeStartMode. As with the start-name change, exceptions are swallowed and nothing
		/// reports the outcome.
		/// </summary>
		public void ChangeServiceStartMode( string aServiceName, servicesStartMode aStartMode )
		{
			try
			{
				ManagementObject		service;
				ManagementScope		mgtScope;
				ManagementBaseObject inParams, outParams;
				String					sMode;

				mgtScope = new ManagementScope( "\\\\.\\root\\cimv2" );
				service = new ManagementObject( mgtScope, new ManagementPath( "Win32_Service.Name=\"" + aServiceName + "\"" ), null );

				inParams  = service.GetMethodParameters( "ChangeStartMode" );
				service.Get();
				sMode = ( string ) service[ "StartMode" ];
				inParams[ "StartMode" ] = GetServiceStartMode( aStartMode );

				// Invoke the method on the ManagementObject object.
				outParams = service.InvokeMethod( "ChangeStartMode", inParams, null );
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// Maps the WMI StartMode string back to the enum. A null value, an unrecognized string, or
		/// any exception (such as a service name that does not exist) all give
		/// AUTOMATIC_START_MODE. For example, the string "Auto" falls to the default case, so
		/// automatic is indistinguishable from an error result.
		/// </summary>
		public servicesStartMode GetServiceStartMode( string aServiceName )
		{
			ManagementObject		service;
			ManagementScope		mgtScope;
			String					sMode;
			servicesStartMode aMode;

			try
			{
				mgtScope = new ManagementScope( "\\\\.\\root\\cimv2" );
				service = new ManagementObject( mgtScope, new ManagementPath( "Win32_Service.Name=\"" + aServiceName + "\"" ), null );
				service.Get();
				sMode = ( string ) service[ "StartMode" ];
				if ( sMode != null )
					switch ( sMode )
					{
						case        "Manual"   : aMode = servicesStartMode.MANUAL_START_MODE;      break;
						case        "Disabled" : aMode = servicesStartMode.DISABLE_START_MODE;     break;
						case        "Boot"     : aMode = servicesStartMode.BOOT_START_MODE;        break;
						case        "System"   : aMode = servicesStartMode.SYSTEM_START_MODE;      break;
						default                : aMode = servicesStartMode.AUTOMATIC_START_MODE;   break;
					}
				else
					aMode = servicesStartMode.AUTOMATIC_START_MODE;
			}
			catch ( Exception )
			{
				aMode = servicesStartMode.AUTOMATIC_START_MODE;
			}
			return( aMode );
		}

		/// <summary>
		/// Reverses the mapping; AUTOMATIC_START_MODE and any number outside the enum both produce
		/// "Automatic".
		/// </summary>
		private String GetServiceStartMode( servicesStartMode aServiceStartMode )
		{
			switch ( aServiceStartMode )
			{
				case  servicesStartMode.BOOT_START_MODE      :    return( "Boot"     );
				case  servicesStartMode.SYSTEM_START_MODE    :    return( "System"   );
				case  servicesStartMode.MANUAL_START_MODE    :    return( "Manual"   );
				case  servicesStartMode.DISABLE_START_MODE   :    return( "Disabled" );
				default                                      :    return( "Automatic");
			}
		}

		/// <summary>
		/// Members run from 1 to 5, so default(servicesStartMode), which is 0, is unnamed and maps
		/// to "Automatic".
		/// </summary>
		public enum servicesStartMode
		{
			BOOT_START_MODE            = 1,
			SYSTEM_START_MODE          = 2,
			AUTOMATIC_START_MODE       = 3,
			MANUAL_START_MODE          = 4,
			DISABLE_START_MODE         = 5
		}
	}
}
