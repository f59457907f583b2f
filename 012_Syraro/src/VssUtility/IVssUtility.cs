namespace Syraro.VssUtility
{
    using System.Runtime.Serialization;
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="VssUtility.IVssUtility")]
    public interface IVssUtility
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVssUtility/Login", ReplyAction="http://tempuri.org/IVssUtility/LoginResponse")]
        string Login(Credentials credentials);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVssUtility/ExecuteBatch", ReplyAction="http://tempuri.org/IVssUtility/ExecuteBatchResponse")]
        ProcessInfo ExecuteBatch(string uuid, string batch);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVssUtility/ExecuteSql", ReplyAction="http://tempuri.org/IVssUtility/ExecuteSqlResponse")]
        int ExecuteSql(string uuid, string sql);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVssUtility/GetServiceInfo", ReplyAction="http://tempuri.org/IVssUtility/GetServiceInfoResponse")]
        ServiceInfo GetServiceInfo(string serviceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVssUtility/SetServiceStatus", ReplyAction="http://tempuri.org/IVssUtility/SetServiceStatusResponse")]
        bool SetServiceStatus(string uuid, string serviceName, ServiceStatus desiredStatus);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVssUtility/Ping", ReplyAction="http://tempuri.org/IVssUtility/PingResponse")]
        bool Ping();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVssUtility/IsEnterpriseDms", ReplyAction="http://tempuri.org/IVssUtility/IsEnterpriseDmsResponse")]
        bool IsEnterpriseDms();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVssUtility/GetVersion", ReplyAction="http://tempuri.org/IVssUtility/GetVersionResponse")]
        System.Version GetVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVssUtility/GetNetworkVaus", ReplyAction="http://tempuri.org/IVssUtility/GetNetworkVausResponse")]
        Computer[] GetNetworkVaus();
    }
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceStatus", Namespace="http://schemas.datacontract.org/2004/07/Dranetia.VssUtil")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ServiceStatus : int
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopped = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StartPending = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StopPending = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContinuePending = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PausePending = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Paused = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 20,
    }
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Credentials", Namespace="http://schemas.datacontract.org/2004/07/Dranetia.VssUtil")]
    public partial class Credentials
    {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Username { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EncryptedPassword { get; set; }
    }
    
    
    /// <summary>
    /// The handles of the processes ExecuteBatch started on the server; no caller reads them.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ProcessInfo", Namespace="http://schemas.datacontract.org/2004/07/Dranetia.VssUtil")]
    public partial class ProcessInfo
    {
    }
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceInfo", Namespace="http://schemas.datacontract.org/2004/07/Dranetia.VssUtil")]
    public partial class ServiceInfo
    {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ServiceStatus Status { get; set; }
    }
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Computer", Namespace="http://schemas.datacontract.org/2004/07/Dranetia.VssUtil")]
    public partial class Computer
    {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Hostname { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IP { get; set; }
    }
}
