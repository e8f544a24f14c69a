// Stand-in for WiX v3 BootstrapperCore's BootstrapperApplication: the base class Burn loads, with the engine,
// the launch command and the engine's events.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BootstrapperApp.Tests")]

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    public abstract class BootstrapperApplication
    {
        public Engine Engine { get; internal set; }

        public Command Command { get; internal set; }

        /// <summary>
        /// Runs on its own thread; the engine's events arrive on the engine's thread.
        /// </summary>
        protected abstract void Run();

        internal void RunApplication()
        {
            Run();
        }

        /// <summary>
        /// Of all these events, the stub raises only those with an On method below. Burn also
        /// raises others, such as Startup, DetectBegin, ApplyBegin, ExecutePackageBegin and
        /// Shutdown, and in this stub those never fire.
        /// </summary>
        public event EventHandler<LaunchApprovedExeCompleteArgs> LaunchApprovedExeComplete;
        public event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;
        public event EventHandler<PlanTargetMsiPackageEventArgs> PlanTargetMsiPackage;
        public event EventHandler<PlanCompatiblePackageEventArgs> PlanCompatiblePackage;
        public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
        public event EventHandler<PlanRelatedBundleEventArgs> PlanRelatedBundle;
        public event EventHandler<PlanBeginEventArgs> PlanBegin;
        public event EventHandler<DetectCompleteEventArgs> DetectComplete;
        public event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
        public event EventHandler<DetectMsiFeatureEventArgs> DetectMsiFeature;
        public event EventHandler<DetectTargetMsiPackageEventArgs> DetectTargetMsiPackage;
        public event EventHandler<PlanPackageCompleteEventArgs> PlanPackageComplete;
        public event EventHandler<DetectRelatedMsiPackageEventArgs> DetectRelatedMsiPackage;
        public event EventHandler<DetectPackageBeginEventArgs> DetectPackageBegin;
        public event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle;
        public event EventHandler<DetectPriorBundleEventArgs> DetectPriorBundle;
        public event EventHandler<DetectUpdateCompleteEventArgs> DetectUpdateComplete;
        public event EventHandler<DetectUpdateEventArgs> DetectUpdate;
        public event EventHandler<DetectUpdateBeginEventArgs> DetectUpdateBegin;
        public event EventHandler<DetectForwardCompatibleBundleEventArgs> DetectForwardCompatibleBundle;
        public event EventHandler<DetectBeginEventArgs> DetectBegin;
        public event EventHandler<SystemShutdownEventArgs> SystemShutdown;
        public event EventHandler<ShutdownEventArgs> Shutdown;
        public event EventHandler<DetectCompatiblePackageEventArgs> DetectCompatiblePackage;
        public event EventHandler<PlanCompleteEventArgs> PlanComplete;
        public event EventHandler<ApplyBeginEventArgs> ApplyBegin;
        public event EventHandler<ApplyPhaseCountArgs> ApplyPhaseCount;
        public event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;
        public event EventHandler<ExecuteFilesInUseEventArgs> ExecuteFilesInUse;
        public event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;
        public event EventHandler<ProgressEventArgs> Progress;
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler<ExecutePatchTargetEventArgs> ExecutePatchTarget;
        public event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
        public event EventHandler<ExecuteBeginEventArgs> ExecuteBegin;
        public event EventHandler<CacheCompleteEventArgs> CacheComplete;
        public event EventHandler<CachePackageCompleteEventArgs> CachePackageComplete;
        public event EventHandler<CacheVerifyCompleteEventArgs> CacheVerifyComplete;
        public event EventHandler<CacheVerifyBeginEventArgs> CacheVerifyBegin;
        public event EventHandler<CacheAcquireCompleteEventArgs> CacheAcquireComplete;
        public event EventHandler<ResolveSourceEventArgs> ResolveSource;
        public event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;
        public event EventHandler<CacheAcquireBeginEventArgs> CacheAcquireBegin;
        public event EventHandler<CachePackageBeginEventArgs> CachePackageBegin;
        public event EventHandler<CacheBeginEventArgs> CacheBegin;
        public event EventHandler<UnregisterCompleteEventArgs> UnregisterComplete;
        public event EventHandler<UnregisterBeginEventArgs> UnregisterBegin;
        public event EventHandler<RegisterCompleteEventArgs> RegisterComplete;
        public event EventHandler<RegisterBeginEventArgs> RegisterBegin;
        public event EventHandler<ElevateEventArgs> Elevate;
        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler<ExecuteCompleteEventArgs> ExecuteComplete;
        public event EventHandler<LaunchApprovedExeBeginArgs> LaunchApprovedExeBegin;
        public event EventHandler<RestartRequiredEventArgs> RestartRequired;
        public event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;
        public event EventHandler<ApplyCompleteEventArgs> ApplyComplete;

        /// <summary>
        /// These raisers are internal and not virtual. In WiX v3, each event has a protected
        /// virtual On method that a subclass can override, so an application that overrides one
        /// will not compile against this stub.
        /// </summary>
        internal void OnPlanPackageBegin(PlanPackageBeginEventArgs e) { PlanPackageBegin?.Invoke(this, e); }
        internal void OnPlanBegin(PlanBeginEventArgs e) { PlanBegin?.Invoke(this, e); }
        internal void OnDetectComplete(DetectCompleteEventArgs e) { DetectComplete?.Invoke(this, e); }
        internal void OnDetectPackageComplete(DetectPackageCompleteEventArgs e) { DetectPackageComplete?.Invoke(this, e); }
        internal void OnPlanPackageComplete(PlanPackageCompleteEventArgs e) { PlanPackageComplete?.Invoke(this, e); }
        internal void OnPlanComplete(PlanCompleteEventArgs e) { PlanComplete?.Invoke(this, e); }
        internal void OnExecutePackageComplete(ExecutePackageCompleteEventArgs e) { ExecutePackageComplete?.Invoke(this, e); }
        internal void OnExecuteMsiMessage(ExecuteMsiMessageEventArgs e) { ExecuteMsiMessage?.Invoke(this, e); }
        internal void OnExecuteBegin(ExecuteBeginEventArgs e) { ExecuteBegin?.Invoke(this, e); }
        internal void OnCacheComplete(CacheCompleteEventArgs e) { CacheComplete?.Invoke(this, e); }
        internal void OnCacheBegin(CacheBeginEventArgs e) { CacheBegin?.Invoke(this, e); }
        internal void OnExecuteProgress(ExecuteProgressEventArgs e) { ExecuteProgress?.Invoke(this, e); }
        internal void OnApplyComplete(ApplyCompleteEventArgs e) { ApplyComplete?.Invoke(this, e); }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class BootstrapperApplicationAttribute : Attribute
    {
        public BootstrapperApplicationAttribute(Type bootstrapperApplicationType)
        {
            BootstrapperApplicationType = bootstrapperApplicationType;
        }

        public Type BootstrapperApplicationType { get; private set; }
    }
}
