// Stand-in for WiX v3 BootstrapperCore's event arguments: what the engine reports to a bootstrapper application,
// and the Result or requested state the application hands back.
using System;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    /// <summary>
    /// An application sets Result to answer the engine, for example Cancel to stop applying.
    /// </summary>
    public class ResultEventArgs : EventArgs
    {
        public Result Result { get; set; }
    }

    /// <summary>
    /// Here, this class and every other argument class with an empty body carry none of the data
    /// that Burn's versions do. For example, Burn's DetectBeginEventArgs reports the package count,
    /// and its ExecutePackageBeginEventArgs names the package.
    /// </summary>
    public class LaunchApprovedExeBeginArgs : EventArgs { }

    public class LaunchApprovedExeCompleteArgs : EventArgs { }

    public class PlanMsiFeatureEventArgs : EventArgs { }

    public class PlanTargetMsiPackageEventArgs : EventArgs { }

    public class PlanCompatiblePackageEventArgs : EventArgs { }

    public class PlanRelatedBundleEventArgs : EventArgs { }

    public class PlanBeginEventArgs : EventArgs
    {
        internal PlanBeginEventArgs(int packageCount)
        {
            PackageCount = packageCount;
        }

        public int PackageCount { get; private set; }
    }

    public class PlanPackageBeginEventArgs : EventArgs
    {
        /// <summary>
        /// This constructor is internal, like the others in this file, whereas the WiX v3 ones are
        /// public. As a result, only this assembly and the assembly granted InternalsVisibleTo can
        /// build these arguments.
        /// </summary>
        internal PlanPackageBeginEventArgs(string packageId, RequestState state)
        {
            PackageId = packageId;
            State = state;
        }

        public string PackageId { get; private set; }
        public RequestState State { get; set; }
    }

    public class PlanPackageCompleteEventArgs : EventArgs
    {
        internal PlanPackageCompleteEventArgs(string packageId, PackageState state, RequestState requested, ActionState execute, ActionState rollback)
        {
            PackageId = packageId;
            State = state;
            Requested = requested;
            Execute = execute;
            Rollback = rollback;
        }

        public string PackageId { get; private set; }
        public PackageState State { get; private set; }
        public RequestState Requested { get; private set; }
        public ActionState Execute { get; private set; }
        public ActionState Rollback { get; private set; }
    }

    public class PlanCompleteEventArgs : EventArgs
    {
        internal PlanCompleteEventArgs(int status)
        {
            Status = status;
        }

        public int Status { get; private set; }
    }

    public class DetectBeginEventArgs : EventArgs { }

    public class DetectPriorBundleEventArgs : EventArgs { }

    public class DetectForwardCompatibleBundleEventArgs : EventArgs { }

    public class DetectUpdateBeginEventArgs : EventArgs { }

    public class DetectUpdateEventArgs : EventArgs { }

    public class DetectUpdateCompleteEventArgs : EventArgs { }

    public class DetectRelatedBundleEventArgs : EventArgs
    {
        internal DetectRelatedBundleEventArgs(string productCode, RelationType relationType, string bundleTag, bool perMachine, System.Version version, RelatedOperation operation)
        {
            ProductCode = productCode;
            RelationType = relationType;
            BundleTag = bundleTag;
            PerMachine = perMachine;
            Version = version;
            Operation = operation;
        }

        public string ProductCode { get; private set; }
        public RelationType RelationType { get; private set; }
        public string BundleTag { get; private set; }
        public bool PerMachine { get; private set; }
        public System.Version Version { get; private set; }
        public RelatedOperation Operation { get; private set; }
    }

    public class DetectPackageBeginEventArgs : EventArgs { }

    public class DetectCompatiblePackageEventArgs : EventArgs { }

    public class DetectRelatedMsiPackageEventArgs : EventArgs
    {
        internal DetectRelatedMsiPackageEventArgs(string packageId, bool perMachine)
        {
            PackageId = packageId;
            PerMachine = perMachine;
        }

        public string PackageId { get; private set; }
        public bool PerMachine { get; private set; }
    }

    public class DetectTargetMsiPackageEventArgs : EventArgs { }

    public class DetectMsiFeatureEventArgs : EventArgs { }

    public class DetectPackageCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// This class has no Status, while Burn's DetectPackageCompleteEventArgs also reports a
        /// status alongside the package id and state.
        /// </summary>
        internal DetectPackageCompleteEventArgs(string packageId, PackageState state)
        {
            PackageId = packageId;
            State = state;
        }

        public string PackageId { get; private set; }
        public PackageState State { get; private set; }
    }

    public class DetectCompleteEventArgs : EventArgs
    {
        internal DetectCompleteEventArgs(int status)
        {
            Status = status;
        }

        public int Status { get; private set; }
    }

    public class SystemShutdownEventArgs : EventArgs { }

    public class ShutdownEventArgs : EventArgs { }

    public class StartupEventArgs : EventArgs { }

    public class ElevateEventArgs : EventArgs { }

    public class ApplyBeginEventArgs : EventArgs { }

    public class ApplyPhaseCountArgs : EventArgs { }

    public class RegisterBeginEventArgs : EventArgs { }

    public class RegisterCompleteEventArgs : EventArgs { }

    public class UnregisterBeginEventArgs : EventArgs { }

    public class UnregisterCompleteEventArgs : EventArgs { }

    public class CacheBeginEventArgs : EventArgs { }

    public class CachePackageBeginEventArgs : EventArgs { }

    public class CacheAcquireBeginEventArgs : EventArgs { }

    public class CacheAcquireProgressEventArgs : ResultEventArgs
    {
        internal CacheAcquireProgressEventArgs(string packageOrContainerId, string payloadId, long progress, long total, int overallPercentage)
        {
            PackageOrContainerId = packageOrContainerId;
            PayloadId = payloadId;
            Progress = progress;
            Total = total;
            OverallPercentage = overallPercentage;
        }

        public string PackageOrContainerId { get; private set; }
        public string PayloadId { get; private set; }
        public long Progress { get; private set; }
        public long Total { get; private set; }
        public int OverallPercentage { get; private set; }
    }

    public class ResolveSourceEventArgs : ResultEventArgs
    {
        internal ResolveSourceEventArgs(string packageOrContainerId, string localSource, string downloadSource)
        {
            PackageOrContainerId = packageOrContainerId;
            LocalSource = localSource;
            DownloadSource = downloadSource;
        }

        public string PackageOrContainerId { get; private set; }
        public string LocalSource { get; private set; }
        public string DownloadSource { get; private set; }
    }

    public class CacheAcquireCompleteEventArgs : EventArgs { }

    public class CacheVerifyBeginEventArgs : EventArgs { }

    public class CacheVerifyCompleteEventArgs : EventArgs { }

    public class CachePackageCompleteEventArgs : ResultEventArgs
    {
        internal CachePackageCompleteEventArgs(string packageId, int status)
        {
            PackageId = packageId;
            Status = status;
        }

        public string PackageId { get; private set; }
        public int Status { get; private set; }
    }

    public class CacheCompleteEventArgs : EventArgs
    {
        internal CacheCompleteEventArgs(int status)
        {
            Status = status;
        }

        public int Status { get; private set; }
    }

    public class ExecuteBeginEventArgs : EventArgs
    {
        internal ExecuteBeginEventArgs(int packageCount)
        {
            PackageCount = packageCount;
        }

        public int PackageCount { get; private set; }
    }

    public class ExecutePackageBeginEventArgs : EventArgs { }

    public class ExecutePatchTargetEventArgs : EventArgs { }

    public class ErrorEventArgs : ResultEventArgs
    {
        internal ErrorEventArgs(string packageId, int errorCode, string errorMessage)
        {
            PackageId = packageId;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public string PackageId { get; private set; }
        public int ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }
    }

    public class ProgressEventArgs : ResultEventArgs
    {
        internal ProgressEventArgs(int progressPercentage, int overallPercentage)
        {
            ProgressPercentage = progressPercentage;
            OverallPercentage = overallPercentage;
        }

        public int ProgressPercentage { get; private set; }
        public int OverallPercentage { get; private set; }
    }

    public class ExecuteMsiMessageEventArgs : ResultEventArgs
    {
        internal ExecuteMsiMessageEventArgs(string packageId, InstallMessage messageType, int displayParameters, string message)
        {
            PackageId = packageId;
            MessageType = messageType;
            DisplayParameters = displayParameters;
            Message = message;
        }

        public string PackageId { get; private set; }
        public InstallMessage MessageType { get; private set; }
        public int DisplayParameters { get; private set; }
        public string Message { get; private set; }
    }

    public class ExecuteFilesInUseEventArgs : EventArgs { }

    public class ExecuteProgressEventArgs : ResultEventArgs
    {
        internal ExecuteProgressEventArgs(string packageId, int progressPercentage, int overallPercentage)
        {
            PackageId = packageId;
            ProgressPercentage = progressPercentage;
            OverallPercentage = overallPercentage;
        }

        public string PackageId { get; private set; }
        public int ProgressPercentage { get; private set; }
        public int OverallPercentage { get; private set; }
    }

    public class ExecutePackageCompleteEventArgs : ResultEventArgs
    {
        internal ExecutePackageCompleteEventArgs(string packageId, int status, ApplyRestart restart)
        {
            PackageId = packageId;
            Status = status;
            Restart = restart;
        }

        public string PackageId { get; private set; }
        public int Status { get; private set; }
        public ApplyRestart Restart { get; private set; }
    }

    public class ExecuteCompleteEventArgs : EventArgs { }

    public class RestartRequiredEventArgs : EventArgs { }

    public class ApplyCompleteEventArgs : ResultEventArgs
    {
        internal ApplyCompleteEventArgs(int status, ApplyRestart restart)
        {
            Status = status;
            Restart = restart;
        }

        public int Status { get; private set; }
        public ApplyRestart Restart { get; private set; }
    }
}
