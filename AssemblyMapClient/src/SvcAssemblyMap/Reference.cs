namespace AssemblyMapClient.SvcAssemblyMap {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class AssemblyMapServiceClient : System.ServiceModel.ClientBase<AssemblyMapClient.SvcAssemblyMap.IAssemblyMapService>, AssemblyMapClient.SvcAssemblyMap.IAssemblyMapService {
        public AssemblyMapServiceClient() {
        }
        
        public AssemblyMapServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AssemblyMapServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AssemblyMapServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AssemblyMapServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public bool IsUp() {
            return base.Channel.IsUp();
        }

        public System.Threading.Tasks.Task<bool> IsUpAsync() {
            return base.Channel.IsUpAsync();
        }

        public bool PreviewFile(string trayFilePath) {
            return base.Channel.PreviewFile(trayFilePath);
        }

        public System.Threading.Tasks.Task<bool> PreviewFileAsync(string trayFilePath) {
            return base.Channel.PreviewFileAsync(trayFilePath);
        }

        public int GetProcessId() {
            return base.Channel.GetProcessId();
        }

        public System.Threading.Tasks.Task<int> GetProcessIdAsync() {
            return base.Channel.GetProcessIdAsync();
        }
    }
}
namespace AssemblyMapClient.SvcAssemblyMap {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SvcAssemblyMap.IAssemblyMapService")]
    public interface IAssemblyMapService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAssemblyMapService/IsUp", ReplyAction="http://tempuri.org/IAssemblyMapService/IsUpResponse")]
        bool IsUp();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAssemblyMapService/IsUp", ReplyAction="http://tempuri.org/IAssemblyMapService/IsUpResponse")]
        System.Threading.Tasks.Task<bool> IsUpAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAssemblyMapService/PreviewFile", ReplyAction="http://tempuri.org/IAssemblyMapService/PreviewFileResponse")]
        bool PreviewFile(string trayFilePath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAssemblyMapService/PreviewFile", ReplyAction="http://tempuri.org/IAssemblyMapService/PreviewFileResponse")]
        System.Threading.Tasks.Task<bool> PreviewFileAsync(string trayFilePath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAssemblyMapService/GetProcessId", ReplyAction="http://tempuri.org/IAssemblyMapService/GetProcessIdResponse")]
        int GetProcessId();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAssemblyMapService/GetProcessId", ReplyAction="http://tempuri.org/IAssemblyMapService/GetProcessIdResponse")]
        System.Threading.Tasks.Task<int> GetProcessIdAsync();
    }
}
