namespace PrinterServiceProxy.SvcPrinter
{
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceModel;
    using System;

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class PrinterQueueClient : ClientBase<IPrinterQueue>, IPrinterQueue
    {

        public PrinterQueueClient()
        {
        }

        public PrinterQueueClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public PrinterQueueClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public PrinterQueueClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public PrinterQueueClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public bool IsAlive()
        {
            return base.Channel.IsAlive();
        }

        public System.Threading.Tasks.Task<bool> IsAliveAsync()
        {
            return base.Channel.IsAliveAsync();
        }

        public string GetApiVersion()
        {
            return base.Channel.GetApiVersion();
        }

        public System.Threading.Tasks.Task<string> GetApiVersionAsync()
        {
            return base.Channel.GetApiVersionAsync();
        }

        public string GetServerInstalledVersion()
        {
            return base.Channel.GetServerInstalledVersion();
        }

        public System.Threading.Tasks.Task<string> GetServerInstalledVersionAsync()
        {
            return base.Channel.GetServerInstalledVersionAsync();
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        KeepAliveResult IPrinterQueue.KeepAlive(KeepAliveParameters request)
        {
            return base.Channel.KeepAlive(request);
        }

        public bool KeepAlive(string macAddress)
        {
            KeepAliveParameters inValue = new KeepAliveParameters();
            inValue.macAddress = macAddress;
            KeepAliveResult retVal = ((IPrinterQueue)(this)).KeepAlive(inValue);
            return retVal.isAlive;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<KeepAliveResult> IPrinterQueue.KeepAliveAsync(KeepAliveParameters request)
        {
            return base.Channel.KeepAliveAsync(request);
        }

        public System.Threading.Tasks.Task<KeepAliveResult> KeepAliveAsync(string macAddress)
        {
            KeepAliveParameters inValue = new KeepAliveParameters();
            inValue.macAddress = macAddress;
            return ((IPrinterQueue)(this)).KeepAliveAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetPrinterUniqueIdResult IPrinterQueue.GetPrinterUniqueId(GetPrinterUniqueIdRequest request)
        {
            return base.Channel.GetPrinterUniqueId(request);
        }

        public string GetPrinterUniqueId()
        {
            GetPrinterUniqueIdRequest inValue = new GetPrinterUniqueIdRequest();
            GetPrinterUniqueIdResult retVal = ((IPrinterQueue)(this)).GetPrinterUniqueId(inValue);
            return retVal.uniqueId;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPrinterUniqueIdResult> IPrinterQueue.GetPrinterUniqueIdAsync(GetPrinterUniqueIdRequest request)
        {
            return base.Channel.GetPrinterUniqueIdAsync(request);
        }

        public System.Threading.Tasks.Task<GetPrinterUniqueIdResult> GetPrinterUniqueIdAsync()
        {
            GetPrinterUniqueIdRequest inValue = new GetPrinterUniqueIdRequest();
            return ((IPrinterQueue)(this)).GetPrinterUniqueIdAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetPrinterTypeIdResult IPrinterQueue.GetPrinterTypeId(GetPrinterTypeIdRequest request)
        {
            return base.Channel.GetPrinterTypeId(request);
        }

        public int GetPrinterTypeId()
        {
            GetPrinterTypeIdRequest inValue = new GetPrinterTypeIdRequest();
            GetPrinterTypeIdResult retVal = ((IPrinterQueue)(this)).GetPrinterTypeId(inValue);
            return retVal.typeId;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPrinterTypeIdResult> IPrinterQueue.GetPrinterTypeIdAsync(GetPrinterTypeIdRequest request)
        {
            return base.Channel.GetPrinterTypeIdAsync(request);
        }

        public System.Threading.Tasks.Task<GetPrinterTypeIdResult> GetPrinterTypeIdAsync()
        {
            GetPrinterTypeIdRequest inValue = new GetPrinterTypeIdRequest();
            return ((IPrinterQueue)(this)).GetPrinterTypeIdAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetPrinterNameResult IPrinterQueue.GetPrinterName(GetPrinterNameRequest request)
        {
            return base.Channel.GetPrinterName(request);
        }

        public bool GetPrinterName(out string machineDisplayName, out string machineName)
        {
            GetPrinterNameRequest inValue = new GetPrinterNameRequest();
            GetPrinterNameResult retVal = ((IPrinterQueue)(this)).GetPrinterName(inValue);
            machineDisplayName = retVal.machineDisplayName;
            machineName = retVal.machineName;
            return retVal.result;
        }

        public System.Threading.Tasks.Task<GetPrinterNameResult> GetPrinterNameAsync(GetPrinterNameRequest request)
        {
            return base.Channel.GetPrinterNameAsync(request);
        }

        public System.IO.Stream GetSupportFiles()
        {
            return base.Channel.GetSupportFiles();
        }

        public System.Threading.Tasks.Task<System.IO.Stream> GetSupportFilesAsync()
        {
            return base.Channel.GetSupportFilesAsync();
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetPrinterFilesZippedResult IPrinterQueue.GetPrinterFilesZipped(GetPrinterFilesZippedParameters request)
        {
            return base.Channel.GetPrinterFilesZipped(request);
        }

        public System.IO.Stream GetPrinterFilesZipped(List<string> pathsToCollect, ulong watermark)
        {
            GetPrinterFilesZippedParameters inValue = new GetPrinterFilesZippedParameters();
            inValue.pathsToCollect = pathsToCollect;
            inValue.watermark = watermark;
            GetPrinterFilesZippedResult retVal = ((IPrinterQueue)(this)).GetPrinterFilesZipped(inValue);
            return retVal.zippedResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPrinterFilesZippedResult> IPrinterQueue.GetPrinterFilesZippedAsync(GetPrinterFilesZippedParameters request)
        {
            return base.Channel.GetPrinterFilesZippedAsync(request);
        }

        public System.Threading.Tasks.Task<GetPrinterFilesZippedResult> GetPrinterFilesZippedAsync(List<string> pathsToCollect, ulong watermark)
        {
            GetPrinterFilesZippedParameters inValue = new GetPrinterFilesZippedParameters();
            inValue.pathsToCollect = pathsToCollect;
            inValue.watermark = watermark;
            return ((IPrinterQueue)(this)).GetPrinterFilesZippedAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetEmbeddedFilesZippedResult IPrinterQueue.GetEmbeddedParametersFilesZipped(GetEmbeddedFilesParameters request)
        {
            return base.Channel.GetEmbeddedParametersFilesZipped(request);
        }

        public System.IO.Stream GetEmbeddedParametersFilesZipped(int numOfFiles, ulong watermark)
        {
            GetEmbeddedFilesParameters inValue = new GetEmbeddedFilesParameters();
            inValue.numOfFiles = numOfFiles;
            inValue.watermark = watermark;
            GetEmbeddedFilesZippedResult retVal = ((IPrinterQueue)(this)).GetEmbeddedParametersFilesZipped(inValue);
            return retVal.zippedResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEmbeddedFilesZippedResult> IPrinterQueue.GetEmbeddedParametersFilesZippedAsync(GetEmbeddedFilesParameters request)
        {
            return base.Channel.GetEmbeddedParametersFilesZippedAsync(request);
        }

        public System.Threading.Tasks.Task<GetEmbeddedFilesZippedResult> GetEmbeddedParametersFilesZippedAsync(int numOfFiles, ulong watermark)
        {
            GetEmbeddedFilesParameters inValue = new GetEmbeddedFilesParameters();
            inValue.numOfFiles = numOfFiles;
            inValue.watermark = watermark;
            return ((IPrinterQueue)(this)).GetEmbeddedParametersFilesZippedAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        TrayImageResult IPrinterQueue.GetTrayImage(GetTrayImageRequest request)
        {
            return base.Channel.GetTrayImage(request);
        }

        public bool GetTrayImage(out string trayImage)
        {
            GetTrayImageRequest inValue = new GetTrayImageRequest();
            TrayImageResult retVal = ((IPrinterQueue)(this)).GetTrayImage(inValue);
            trayImage = retVal.trayImage;
            return retVal.success;
        }

        public System.Threading.Tasks.Task<TrayImageResult> GetTrayImageAsync(GetTrayImageRequest request)
        {
            return base.Channel.GetTrayImageAsync(request);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        JobOperationResult IPrinterQueue.JobStop(JobSpecificBaseParameters request)
        {
            return base.Channel.JobStop(request);
        }

        public eErrorCode JobStop(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            JobOperationResult retVal = ((IPrinterQueue)(this)).JobStop(inValue);
            return retVal.result;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JobOperationResult> IPrinterQueue.JobStopAsync(JobSpecificBaseParameters request)
        {
            return base.Channel.JobStopAsync(request);
        }

        public System.Threading.Tasks.Task<JobOperationResult> JobStopAsync(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            return ((IPrinterQueue)(this)).JobStopAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        JobOperationResult IPrinterQueue.JobRestart(JobSpecificRestartParameters request)
        {
            return base.Channel.JobRestart(request);
        }

        public eErrorCode JobRestart(string hostName, string jobToken, string macAddress)
        {
            JobSpecificRestartParameters inValue = new JobSpecificRestartParameters();
            inValue.hostName = hostName;
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            JobOperationResult retVal = ((IPrinterQueue)(this)).JobRestart(inValue);
            return retVal.result;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JobOperationResult> IPrinterQueue.JobRestartAsync(JobSpecificRestartParameters request)
        {
            return base.Channel.JobRestartAsync(request);
        }

        public System.Threading.Tasks.Task<JobOperationResult> JobRestartAsync(string hostName, string jobToken, string macAddress)
        {
            JobSpecificRestartParameters inValue = new JobSpecificRestartParameters();
            inValue.hostName = hostName;
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            return ((IPrinterQueue)(this)).JobRestartAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        JobOperationResult IPrinterQueue.JobResume(JobSpecificResumeParameters request)
        {
            return base.Channel.JobResume(request);
        }

        public eErrorCode JobResume(string jobToken, uint sliceNo, string macAddress)
        {
            JobSpecificResumeParameters inValue = new JobSpecificResumeParameters();
            inValue.jobToken = jobToken;
            inValue.sliceNo = sliceNo;
            inValue.macAddress = macAddress;
            JobOperationResult retVal = ((IPrinterQueue)(this)).JobResume(inValue);
            return retVal.result;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JobOperationResult> IPrinterQueue.JobResumeAsync(JobSpecificResumeParameters request)
        {
            return base.Channel.JobResumeAsync(request);
        }

        public System.Threading.Tasks.Task<JobOperationResult> JobResumeAsync(string jobToken, uint sliceNo, string macAddress)
        {
            JobSpecificResumeParameters inValue = new JobSpecificResumeParameters();
            inValue.jobToken = jobToken;
            inValue.sliceNo = sliceNo;
            inValue.macAddress = macAddress;
            return ((IPrinterQueue)(this)).JobResumeAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        JobOperationResult IPrinterQueue.JobSetNewStartDelay(JobSpecificRescheduleParameters request)
        {
            return base.Channel.JobSetNewStartDelay(request);
        }

        public eErrorCode JobSetNewStartDelay(string jobToken, int newStartTime, string macAddress)
        {
            JobSpecificRescheduleParameters inValue = new JobSpecificRescheduleParameters();
            inValue.jobToken = jobToken;
            inValue.newStartTime = newStartTime;
            inValue.macAddress = macAddress;
            JobOperationResult retVal = ((IPrinterQueue)(this)).JobSetNewStartDelay(inValue);
            return retVal.result;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JobOperationResult> IPrinterQueue.JobSetNewStartDelayAsync(JobSpecificRescheduleParameters request)
        {
            return base.Channel.JobSetNewStartDelayAsync(request);
        }

        public System.Threading.Tasks.Task<JobOperationResult> JobSetNewStartDelayAsync(string jobToken, int newStartTime, string macAddress)
        {
            JobSpecificRescheduleParameters inValue = new JobSpecificRescheduleParameters();
            inValue.jobToken = jobToken;
            inValue.newStartTime = newStartTime;
            inValue.macAddress = macAddress;
            return ((IPrinterQueue)(this)).JobSetNewStartDelayAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        JobDeleteResult IPrinterQueue.JobDelete(JobDeleteParameters request)
        {
            return base.Channel.JobDelete(request);
        }

        public eErrorCode JobDelete(string macAddress, string jobId)
        {
            JobDeleteParameters inValue = new JobDeleteParameters();
            inValue.macAddress = macAddress;
            inValue.jobId = jobId;
            JobDeleteResult retVal = ((IPrinterQueue)(this)).JobDelete(inValue);
            return retVal.result;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JobDeleteResult> IPrinterQueue.JobDeleteAsync(JobDeleteParameters request)
        {
            return base.Channel.JobDeleteAsync(request);
        }

        public System.Threading.Tasks.Task<JobDeleteResult> JobDeleteAsync(string macAddress, string jobId)
        {
            JobDeleteParameters inValue = new JobDeleteParameters();
            inValue.macAddress = macAddress;
            inValue.jobId = jobId;
            return ((IPrinterQueue)(this)).JobDeleteAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        JobOperationResult IPrinterQueue.JobMoveUp(JobSpecificBaseParameters request)
        {
            return base.Channel.JobMoveUp(request);
        }

        public eErrorCode JobMoveUp(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            JobOperationResult retVal = ((IPrinterQueue)(this)).JobMoveUp(inValue);
            return retVal.result;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JobOperationResult> IPrinterQueue.JobMoveUpAsync(JobSpecificBaseParameters request)
        {
            return base.Channel.JobMoveUpAsync(request);
        }

        public System.Threading.Tasks.Task<JobOperationResult> JobMoveUpAsync(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            return ((IPrinterQueue)(this)).JobMoveUpAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        JobOperationResult IPrinterQueue.JobMoveDown(JobSpecificBaseParameters request)
        {
            return base.Channel.JobMoveDown(request);
        }

        public eErrorCode JobMoveDown(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            JobOperationResult retVal = ((IPrinterQueue)(this)).JobMoveDown(inValue);
            return retVal.result;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JobOperationResult> IPrinterQueue.JobMoveDownAsync(JobSpecificBaseParameters request)
        {
            return base.Channel.JobMoveDownAsync(request);
        }

        public System.Threading.Tasks.Task<JobOperationResult> JobMoveDownAsync(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            return ((IPrinterQueue)(this)).JobMoveDownAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        JobOperationResult IPrinterQueue.JobMoveTop(JobSpecificBaseParameters request)
        {
            return base.Channel.JobMoveTop(request);
        }

        public eErrorCode JobMoveTop(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            JobOperationResult retVal = ((IPrinterQueue)(this)).JobMoveTop(inValue);
            return retVal.result;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JobOperationResult> IPrinterQueue.JobMoveTopAsync(JobSpecificBaseParameters request)
        {
            return base.Channel.JobMoveTopAsync(request);
        }

        public System.Threading.Tasks.Task<JobOperationResult> JobMoveTopAsync(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            return ((IPrinterQueue)(this)).JobMoveTopAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        JobOperationResult IPrinterQueue.JobMoveBottom(JobSpecificBaseParameters request)
        {
            return base.Channel.JobMoveBottom(request);
        }

        public eErrorCode JobMoveBottom(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            JobOperationResult retVal = ((IPrinterQueue)(this)).JobMoveBottom(inValue);
            return retVal.result;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JobOperationResult> IPrinterQueue.JobMoveBottomAsync(JobSpecificBaseParameters request)
        {
            return base.Channel.JobMoveBottomAsync(request);
        }

        public System.Threading.Tasks.Task<JobOperationResult> JobMoveBottomAsync(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            return ((IPrinterQueue)(this)).JobMoveBottomAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetJobsListResult IPrinterQueue.GetJobList(GetJobsListParameters request)
        {
            return base.Channel.GetJobList(request);
        }

        public List<JobDescriptorExtern> GetJobList(string macAddress, Nullable<int> numberOfArchivedJobs, bool fetchSnapshots)
        {
            GetJobsListParameters inValue = new GetJobsListParameters();
            inValue.macAddress = macAddress;
            inValue.numberOfArchivedJobs = numberOfArchivedJobs;
            inValue.fetchSnapshots = fetchSnapshots;
            GetJobsListResult retVal = ((IPrinterQueue)(this)).GetJobList(inValue);
            return retVal.jobs;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetJobsListResult> IPrinterQueue.GetJobListAsync(GetJobsListParameters request)
        {
            return base.Channel.GetJobListAsync(request);
        }

        public System.Threading.Tasks.Task<GetJobsListResult> GetJobListAsync(string macAddress, Nullable<int> numberOfArchivedJobs, bool fetchSnapshots)
        {
            GetJobsListParameters inValue = new GetJobsListParameters();
            inValue.macAddress = macAddress;
            inValue.numberOfArchivedJobs = numberOfArchivedJobs;
            inValue.fetchSnapshots = fetchSnapshots;
            return ((IPrinterQueue)(this)).GetJobListAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetJobsListResult IPrinterQueue.GetJobsWithStatusList(GetJobsListParameters request)
        {
            return base.Channel.GetJobsWithStatusList(request);
        }

        public List<JobDescriptorExtern> GetJobsWithStatusList(string macAddress, Nullable<int> numberOfArchivedJobs, bool fetchSnapshots)
        {
            GetJobsListParameters inValue = new GetJobsListParameters();
            inValue.macAddress = macAddress;
            inValue.numberOfArchivedJobs = numberOfArchivedJobs;
            inValue.fetchSnapshots = fetchSnapshots;
            GetJobsListResult retVal = ((IPrinterQueue)(this)).GetJobsWithStatusList(inValue);
            return retVal.jobs;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetJobsListResult> IPrinterQueue.GetJobsWithStatusListAsync(GetJobsListParameters request)
        {
            return base.Channel.GetJobsWithStatusListAsync(request);
        }

        public System.Threading.Tasks.Task<GetJobsListResult> GetJobsWithStatusListAsync(string macAddress, Nullable<int> numberOfArchivedJobs, bool fetchSnapshots)
        {
            GetJobsListParameters inValue = new GetJobsListParameters();
            inValue.macAddress = macAddress;
            inValue.numberOfArchivedJobs = numberOfArchivedJobs;
            inValue.fetchSnapshots = fetchSnapshots;
            return ((IPrinterQueue)(this)).GetJobsWithStatusListAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        JobSpoolerStatusResult IPrinterQueue.GetJobStatus(JobSpecificBaseParameters request)
        {
            return base.Channel.GetJobStatus(request);
        }

        public JobStatusExtern GetJobStatus(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            JobSpoolerStatusResult retVal = ((IPrinterQueue)(this)).GetJobStatus(inValue);
            return retVal.status;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JobSpoolerStatusResult> IPrinterQueue.GetJobStatusAsync(JobSpecificBaseParameters request)
        {
            return base.Channel.GetJobStatusAsync(request);
        }

        public System.Threading.Tasks.Task<JobSpoolerStatusResult> GetJobStatusAsync(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            return ((IPrinterQueue)(this)).GetJobStatusAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        JobSnapshotResult IPrinterQueue.GetJobSnapshot(JobSpecificBaseParameters request)
        {
            return base.Channel.GetJobSnapshot(request);
        }

        public JobSnapshotStream GetJobSnapshot(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            JobSnapshotResult retVal = ((IPrinterQueue)(this)).GetJobSnapshot(inValue);
            return retVal.snapshot;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JobSnapshotResult> IPrinterQueue.GetJobSnapshotAsync(JobSpecificBaseParameters request)
        {
            return base.Channel.GetJobSnapshotAsync(request);
        }

        public System.Threading.Tasks.Task<JobSnapshotResult> GetJobSnapshotAsync(string jobToken, string macAddress)
        {
            JobSpecificBaseParameters inValue = new JobSpecificBaseParameters();
            inValue.jobToken = jobToken;
            inValue.macAddress = macAddress;
            return ((IPrinterQueue)(this)).GetJobSnapshotAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        ClearQueueResult IPrinterQueue.ClearQueue(ClientData request)
        {
            return base.Channel.ClearQueue(request);
        }

        public eErrorCode ClearQueue(string macAddress)
        {
            ClientData inValue = new ClientData();
            inValue.macAddress = macAddress;
            ClearQueueResult retVal = ((IPrinterQueue)(this)).ClearQueue(inValue);
            return retVal.result;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ClearQueueResult> IPrinterQueue.ClearQueueAsync(ClientData request)
        {
            return base.Channel.ClearQueueAsync(request);
        }

        public System.Threading.Tasks.Task<ClearQueueResult> ClearQueueAsync(string macAddress)
        {
            ClientData inValue = new ClientData();
            inValue.macAddress = macAddress;
            return ((IPrinterQueue)(this)).ClearQueueAsync(inValue);
        }
    }
}
