namespace Syraro.VssUtility
{
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class VssUtilityClient : System.ServiceModel.ClientBase<IVssUtility>, IVssUtility {
        
        public VssUtilityClient() {
        }
        
        public VssUtilityClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public VssUtilityClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public VssUtilityClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public VssUtilityClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string Login(Syraro.VssUtility.Credentials credentials) {
            return base.Channel.Login(credentials);
        }
        
        public bool Ping() {
            return base.Channel.Ping();
        }
        
        public System.Version GetVersion() {
            return base.Channel.GetVersion();
        }
        
        public Syraro.VssUtility.ProcessInfo ExecuteBatch(string uuid, string batch) {
            return base.Channel.ExecuteBatch(uuid, batch);
        }
        
        public int ExecuteSql(string uuid, string sql) {
            return base.Channel.ExecuteSql(uuid, sql);
        }
        
        public Syraro.VssUtility.ServiceInfo GetServiceInfo(string serviceName) {
            return base.Channel.GetServiceInfo(serviceName);
        }
        
        public bool SetServiceStatus(string uuid, string serviceName, Syraro.VssUtility.ServiceStatus desiredStatus) {
            return base.Channel.SetServiceStatus(uuid, serviceName, desiredStatus);
        }
        
        public bool IsEnterpriseDms() {
            return base.Channel.IsEnterpriseDms();
        }
        
        public Syraro.VssUtility.Computer[] GetNetworkVaus() {
            return base.Channel.GetNetworkVaus();
        }
    }
}
