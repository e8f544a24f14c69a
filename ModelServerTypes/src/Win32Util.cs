using System;
using System.IO;

namespace ModelServerTypes
{
	public static class Win32Util
	{
		/// <summary>
		/// As Win32 GetTempFileName: creates an empty file "&lt;prefix&gt;&lt;hex&gt;.tmp" (up to three
		/// prefix characters) in the folder and returns its path.
		/// </summary>
		public static string GetTempFileName(string folder, string prefix)
		{
			string start = prefix.Length > 3 ? prefix.Substring(0, 3) : prefix;
			var random = new Random();
			while (true)
			{
				string path = Path.Combine(folder, start + random.Next(1, 0x10000).ToString("X") + ".tmp");
				try
				{
					new FileStream(path, FileMode.CreateNew).Dispose();
					return path;
				}
				catch (IOException) when (File.Exists(path))
				{
				}
			}
		}
	}
}
