/*
 * Returns the names of the direct subkeys under a registry path written as one string, such as
 * HKEY_LOCAL_MACHINE\SOFTWARE\X. Only the local-machine hive is supported, and a key that cannot
 * be opened raises RegistryKeyNotFoundException.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace Common.Shared.Registry
{
    public class RegistryProvider : IRegistryProvider
    {
        public string[] GetChildKeyNames(string parentKeyFullPath)
        {
            if(string.IsNullOrWhiteSpace(parentKeyFullPath))
            {
                throw new ArgumentException("Value cannot be null, empty or whitespace.", nameof(parentKeyFullPath));
            }

            // Empty segments are dropped, so doubled or trailing backslashes are tolerated. The
            // first segment names the hive and is compared case-insensitively through ToUpper,
            // while the rest are rejoined as the subkey path.
            var keyParts = parentKeyFullPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

            var baseKeyString = keyParts[0].ToUpper();
            RegistryKey baseKey;

            if (baseKeyString == "HKEY_LOCAL_MACHINE")
            {
                baseKey = Microsoft.Win32.Registry.LocalMachine;
            }
            else
            {
                throw new NotSupportedException($"The specified base registry key '{baseKeyString}' is not supported.");
            }

            var subKeyString = string.Join("\\", keyParts.Skip(1));

            // The key is opened for reading only and is disposed by the using block once its
            // subkey names have been read.
            using (var parentKey = baseKey.OpenSubKey(subKeyString, RegistryKeyPermissionCheck.ReadSubTree))
            {
                if (parentKey == null)
                {
                    throw new RegistryKeyNotFoundException($"The registry key '{parentKeyFullPath}' could not be found.");
                }

                return parentKey.GetSubKeyNames();
            }
        }
    }
}
