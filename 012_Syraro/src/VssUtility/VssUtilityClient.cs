using System.ServiceModel;

namespace Syraro.VssUtility
{

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode( "System.ServiceModel", "4.0.0.0" )]
	public class VssUtilityClient : ClientBase<IVssUtility>, IVssUtility
	{

		/// <summary>
		/// Initializes a new instance of the VssUtilityClient 
		/// class using the default endpoint configuration from the application 
		/// configuration file to establish the service connection.
		/// </summary>
		public VssUtilityClient() : base() { ; }

		/// <summary>
		/// Initializes a new instance of the VssUtilityClient
		///  class using the endpoint with the specified configuration 
		/// section name as the name of the service endpoint to use when establishing the 
		/// outgoing connection information.
		/// </summary>
		public VssUtilityClient( string endpointConfigurationName ) : base( endpointConfigurationName ) { ; }

		/// <summary>
		/// Initializes a new instance of the VssUtilityClient 
		/// class using the endpoint with the specified configuration section name 
		/// as the name of the service endpoint to use when establishing the outgoing 
		/// connection information, and using the specified endpoint address as the remote
		///  endpoint when establishing the service connection.
		/// </summary>
		public VssUtilityClient( string endpointConfigurationName, string remoteAddress ) : base( endpointConfigurationName, remoteAddress ) { ; }

		/// <summary>
		/// Initializes a new instance of the VssUtilityClient 
		/// class using the endpoint with the specified configuration section name 
		/// as the name of the service endpoint to use when establishing the outgoing 
		/// connection information, and using the specified endpoint address as the remote
		///  endpoint when establishing the service connection.
		/// </summary>
		public VssUtilityClient( string endpointConfigurationName, EndpointAddress remoteAddress ) : base( endpointConfigurationName, remoteAddress ) { ; }

		/// <summary>
		/// Initializes a new instance of the VssUtilityClient
		///  class using the specified binding, as the service endpoint configuration used to create
		///  the outgoing connection infomation, and the specified endpoint remote endpoint
		///  when establising the service connection.
		/// </summary>
		public VssUtilityClient( System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress ) : base( binding, remoteAddress ) { ; }

		#region IVssUtility Members

		public string Login( Credentials credentials )
		{
			return Channel.Login( credentials );
		}

		public ProcessInfo ExecuteBatch( string uuid, string batch )
		{
			return Channel.ExecuteBatch( uuid, batch );
		}

		public int ExecuteSql( string uuid, string sql )
		{
			return Channel.ExecuteSql( uuid, sql );
		}

		public ServiceInfo GetServiceInfo( string serviceName )
		{
			return Channel.GetServiceInfo( serviceName );
		}

		public bool SetServiceStatus( string uuid, string serviceName, ServiceStatus desiredStatus )
		{
			return Channel.SetServiceStatus( uuid, serviceName, desiredStatus );
		}

		public bool Ping()
		{
			return Channel.Ping();
		}

		public bool IsEnterpriseDms()
		{
			return Channel.IsEnterpriseDms();
		}

		public System.Version GetVersion()
		{
			return Channel.GetVersion();
		}

		public Computer[] GetNetworkVaus()
		{
			return Channel.GetNetworkVaus();
		}

		#endregion

	}

}
