/*
 * Defines the bootstrapper's central contract. It exposes the launch state, main view, state
 * table, error notifier, utilities and engine wrapper as shared services, reads and writes engine
 * variables, and re-publishes the WiX Burn engine callbacks as .NET events. Burn runs its phases
 * in order: detect, then plan, then apply, which caches and executes packages. Subscribers
 * therefore see the Detect events first, the Plan events after a plan request, and the Cache,
 * Register and Execute events during apply.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BootstrapperApp
{
    public interface IBootstrapper
    {
        /// <summary>
        /// Every service property has only a getter, so consumers share the instances the
        /// implementation supplies and cannot replace them.
        /// </summary>
        ILaunchState LaunchState { get; }
        IMainView MainView { get; }
        IInstallerStateTable InstallerStateTable { get; }
        IErrorNotifier ErrorNotifier { get; }
        IApplicationUtilities ApplicationUtilities { get; }
        IBootstrapperEngine BootstrapperEngine { get; }
        /// <summary>
        /// Variables are read and written as strings keyed by name, so callers convert any other
        /// type themselves.
        /// </summary>
        void SetExpandedBurnEngineVariable(string varName, string value);
        string GetExpandedBurnEngineVariable(string varName);
        bool IsPerMachine();
        void Start();
        void InvokeShutdown();
        void Quit(int exitCode);

        Command Command { get; }

        string InstalledProductName { get; }
        string ProcessName { get; }

        /// <summary>
        /// The events use EventHandler&lt;T&gt; with the WiX argument types, so handlers can read
        /// what the engine reports and, where those types allow, set results that steer it.
        /// </summary>
        event EventHandler<LaunchApprovedExeCompleteArgs> LaunchApprovedExeComplete;
        /// <summary>
        /// The Plan events come after a Plan call: PlanBegin first, PlanPackageBegin and
        /// PlanPackageComplete around each package, and PlanComplete last.
        /// </summary>
        event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;
        event EventHandler<PlanTargetMsiPackageEventArgs> PlanTargetMsiPackage;
        event EventHandler<PlanCompatiblePackageEventArgs> PlanCompatiblePackage;
        event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
        event EventHandler<PlanRelatedBundleEventArgs> PlanRelatedBundle;
        event EventHandler<PlanBeginEventArgs> PlanBegin;
        /// <summary>
        /// The Detect events come after a Detect call, running from DetectBegin through the
        /// per-package and related-bundle reports to DetectComplete, after which a plan can be
        /// requested.
        /// </summary>
        event EventHandler<DetectCompleteEventArgs> DetectComplete;
        event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
        event EventHandler<DetectMsiFeatureEventArgs> DetectMsiFeature;
        event EventHandler<DetectTargetMsiPackageEventArgs> DetectTargetMsiPackage;
        event EventHandler<PlanPackageCompleteEventArgs> PlanPackageComplete;
        event EventHandler<DetectRelatedMsiPackageEventArgs> DetectRelatedMsiPackage;
        event EventHandler<DetectPackageBeginEventArgs> DetectPackageBegin;
        event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle;
        event EventHandler<DetectPriorBundleEventArgs> DetectPriorBundle;
        event EventHandler<DetectUpdateCompleteEventArgs> DetectUpdateComplete;
        event EventHandler<DetectUpdateEventArgs> DetectUpdate;
        event EventHandler<DetectUpdateBeginEventArgs> DetectUpdateBegin;
        event EventHandler<DetectForwardCompatibleBundleEventArgs> DetectForwardCompatibleBundle;
        event EventHandler<DetectBeginEventArgs> DetectBegin;
        event EventHandler<SystemShutdownEventArgs> SystemShutdown;
        event EventHandler<ShutdownEventArgs> Shutdown;
        event EventHandler<DetectCompatiblePackageEventArgs> DetectCompatiblePackage;
        event EventHandler<PlanCompleteEventArgs> PlanComplete;
        /// <summary>
        /// The apply events fall between ApplyBegin and ApplyComplete. The Cache group acquires and
        /// verifies payloads, Register and Unregister bracket bundle registration, and the Execute
        /// group reports each package, while Progress and Error can arrive at any point.
        /// </summary>
        event EventHandler<ApplyBeginEventArgs> ApplyBegin;
        event EventHandler<ApplyPhaseCountArgs> ApplyPhaseCount;
        event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;
        event EventHandler<ExecuteFilesInUseEventArgs> ExecuteFilesInUse;
        event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;
        event EventHandler<ProgressEventArgs> Progress;
        event EventHandler<ErrorEventArgs> Error;
        event EventHandler<ExecutePatchTargetEventArgs> ExecutePatchTarget;
        event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
        event EventHandler<ExecuteBeginEventArgs> ExecuteBegin;
        event EventHandler<CacheCompleteEventArgs> CacheComplete;
        event EventHandler<CachePackageCompleteEventArgs> CachePackageComplete;
        event EventHandler<CacheVerifyCompleteEventArgs> CacheVerifyComplete;
        event EventHandler<CacheVerifyBeginEventArgs> CacheVerifyBegin;
        event EventHandler<CacheAcquireCompleteEventArgs> CacheAcquireComplete;
        event EventHandler<ResolveSourceEventArgs> ResolveSource;
        event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;
        event EventHandler<CacheAcquireBeginEventArgs> CacheAcquireBegin;
        event EventHandler<CachePackageBeginEventArgs> CachePackageBegin;
        event EventHandler<CacheBeginEventArgs> CacheBegin;
        event EventHandler<UnregisterCompleteEventArgs> UnregisterComplete;
        event EventHandler<UnregisterBeginEventArgs> UnregisterBegin;
        event EventHandler<RegisterCompleteEventArgs> RegisterComplete;
        event EventHandler<RegisterBeginEventArgs> RegisterBegin;
        event EventHandler<ElevateEventArgs> Elevate;
        event EventHandler<StartupEventArgs> Startup;
        event EventHandler<ExecuteCompleteEventArgs> ExecuteComplete;
        event EventHandler<LaunchApprovedExeBeginArgs> LaunchApprovedExeBegin;
        event EventHandler<RestartRequiredEventArgs> RestartRequired;
        event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;
        event EventHandler<ApplyCompleteEventArgs> ApplyComplete;
    }
}
