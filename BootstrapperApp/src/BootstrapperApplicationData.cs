/*
 * Loads the bundle description XML from beside this assembly. Its one WixBundleProperties element
 * becomes a Bundle, and each WixPackageProperties element becomes a Package that starts out
 * Absent. SetPackageState then records detect results on the shared package list. The presence
 * checks read those states back, so they only reflect the machine once detect has reported.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BootstrapperApp
{
    /// <summary>
    /// The bundle and package descriptions Burn extracts beside the bootstrapper application
    /// (BootstrapperApplicationData.xml), with the package states reported during detect.
    /// </summary>
    public class BootstrapperApplicationData : IBootstrapperApplicationData
    {
        public const string DataFileName = "BootstrapperApplicationData.xml";

        private readonly List<Package> _packages;

        /// <summary>
        /// Resolves DataFileName in the same folder as this assembly's location.
        /// </summary>
        public BootstrapperApplicationData()
            : this(new FileInfo(Path.Combine(Path.GetDirectoryName(typeof(BootstrapperApplicationData).Assembly.Location), DataFileName)))
        {
        }

        public BootstrapperApplicationData(FileInfo dataFile)
        {
            DataFile = dataFile;
            var elements = XDocument.Load(dataFile.FullName).Root.Elements().ToList();
            // Single throws if the document has no WixBundleProperties element or has more than
            // one.
            Data = new Bundle(elements.Single(e => e.Name.LocalName == "WixBundleProperties"));
            // Packages keep document order, and GetPackage returns the first match, so a repeated
            // Package id hides the later entry.
            _packages = elements.Where(e => e.Name.LocalName == "WixPackageProperties").Select(e => new Package(e)).ToList();
        }

        public Bundle Data { get; private set; }

        public FileInfo DataFile { get; private set; }

        public bool AllPackagesInstalled()
        {
            return AllPackagesPresent(new List<string>());
        }

        public bool AllPackagesPresent(List<string> exclusions)
        {
            // Excluded ids are skipped, and with no packages left All returns true. Example: A
            // Present and B Absent give false, but excluding B gives true.
            return _packages.Where(p => !exclusions.Contains(p.Id)).All(p => p.State.State == PackageState.Present);
        }

        public Package GetPackage(string id)
        {
            return _packages.FirstOrDefault(p => p.Id == id);
        }

        public List<Package> GetPackages()
        {
            // Returns a new list, so callers can't change which packages are held, though the
            // Package objects themselves are shared.
            return _packages.ToList();
        }

        public PackageStateObject GetPackageState(string id)
        {
            return GetPackage(id).State;
        }

        public void SetPackageState(string id, PackageState state)
        {
            GetPackage(id).State = new PackageStateObject(state);
        }

        public class Bundle
        {
            internal Bundle(XElement properties)
            {
                DisplayName = (string)properties.Attribute("DisplayName");
            }

            public string DisplayName { get; private set; }
        }

        public class Package
        {
            internal Package(XElement properties)
            {
                Id = (string)properties.Attribute("Package");
                DisplayName = (string)properties.Attribute("DisplayName");
                UpgradeCode = (string)properties.Attribute("UpgradeCode");
                State = new PackageStateObject(PackageState.Absent);
            }

            public string Id { get; private set; }
            public string DisplayName { get; private set; }
            public string UpgradeCode { get; private set; }
            public PackageStateObject State { get; internal set; }
        }
    }
}
