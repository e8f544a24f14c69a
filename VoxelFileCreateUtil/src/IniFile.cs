using System;
using System.IO;

namespace VoxelFileCreateUtil
{
  /// <summary>
  /// Reads an .ini file as GetPrivateProfileString does: sections and keys match without regard
  /// to case, lines starting with ';' are comments, and a missing file, section or key reads as "".
  /// </summary>
  public class IniFile
  {
    private readonly string path;

    public IniFile(string iniPath)
    {
      path = new FileInfo(iniPath).FullName;
    }

    public string Read(string key, string section)
    {
      if (!File.Exists(path))
        return "";

      string currentSection = null;
      foreach (string rawLine in File.ReadAllLines(path))
      {
        string line = rawLine.Trim();
        if (line.StartsWith("[") && line.EndsWith("]"))
        {
          currentSection = line.Substring(1, line.Length - 2).Trim();
        }
        else if (!line.StartsWith(";") && line.Contains("=") && string.Equals(currentSection, section, StringComparison.OrdinalIgnoreCase)
                 && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
        {
          return line.Substring(line.IndexOf('=') + 1).Trim();
        }
      }
      return "";
    }
  }
}
