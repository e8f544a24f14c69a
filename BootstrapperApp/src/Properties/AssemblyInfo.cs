using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

// Burn's managed host creates the bootstrapper application this attribute names.
[assembly: BootstrapperApplication(typeof(BootstrapperApp.Bootstrapper))]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("BootstrapperApp.Tests")]
