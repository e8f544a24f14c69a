// Stand-in for WiX DTF's Microsoft.Deployment.WindowsInstaller (msi.dll wrapper, not served): no
// Windows Installer exists here, so opening an installer database always fails.
using System;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum DatabaseOpenMode
    {
        ReadOnly = 0
    }

    public class InstallerException : SystemException
    {
        public InstallerException(string message)
            : base(message)
        {
        }
    }

    public class Database : IDisposable
    {
        public Database(string filePath, DatabaseOpenMode mode)
        {
            throw new InstallerException("Windows Installer is not available on this system; cannot open " + filePath);
        }

        /// <summary>
        /// DTF prepares a view from the SQL query here; this stub throws instead, and since the
        /// constructor always throws, no instance reaches this.
        /// </summary>
        public View OpenView(string sql)
        {
            throw new InstallerException("Windows Installer is not available on this system");
        }

        public void Dispose()
        {
        }
    }

    public class View : IDisposable
    {
        private View()
        {
        }

        public void Execute()
        {
            throw new InstallerException("Windows Installer is not available on this system");
        }

        public Record Fetch()
        {
            throw new InstallerException("Windows Installer is not available on this system");
        }

        public void Dispose()
        {
        }
    }

    public class Record : IDisposable
    {
        private Record()
        {
        }

        public string GetString(int field)
        {
            throw new InstallerException("Windows Installer is not available on this system");
        }

        public void Dispose()
        {
        }
    }
}
