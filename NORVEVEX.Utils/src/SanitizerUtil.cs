using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace NORVEVEX.Utils {
	public class SanitizerUtil {
		/// <summary>
		/// Because '.' is in this set, any base name left with an inner dot after splitting off two
		/// extensions counts as unsafe.
		/// </summary>
		public static readonly char[] InvalidChars = new char[] {
			' ', '.', ',', '~', '[', ']', '{', '}', '?', '<', '>', ':', '"', '/', '\\', '|', '*', '-', '#'
		};

		public static readonly Regex InvalidCharsRegex;

		private static readonly object UniqueIdLock = new object();
		private static readonly int ProcessId;
		private static readonly Random ProcessRandom;

		private const int MAX_EXT_DEPTH = 2;

		private static readonly Func<string, string> CopyToSafeFile = (string unsafePath) => {
			string safePath = FindSafeFilepath(unsafePath);
			File.Copy(unsafePath, safePath, false);
			return safePath;
		};

		private static readonly Func<string, string> RenameToSafeFile = (string unsafePath) => {
			string safePath = FindSafeFilepath(unsafePath);
			File.Move(unsafePath, safePath);
			return safePath;
		};

		private static readonly Action<string> CleanupFile = (string safeFilepath) => {
			if (File.Exists(safeFilepath)) {
				File.Delete(safeFilepath);
			}
		};

		private static readonly Action<string, string> RevertFile = (string safeFilepath, string ogFilepath) => {
			if (File.Exists(safeFilepath)) {
				File.Move(safeFilepath, ogFilepath);
			}
		};
		
		/// <summary>
		/// Escapes each character and wraps them in one bracket class, so { '.', '-' } becomes
		/// [\.\-]. It reads invalidChars[0] directly, so the array must hold at least one
		/// character.
		/// </summary>
		private static Regex CharsetToRegex(char[] invalidChars) {
			StringBuilder regexstring = new StringBuilder(invalidChars.Length * 3 + 1);

			regexstring.Append('[');
			regexstring.Append('\\');
			regexstring.Append(invalidChars[0]);

			for (int i = 1; i < invalidChars.Length; i++) {
				regexstring.Append('\\');
				regexstring.Append(invalidChars[i]);
			}

			regexstring.Append(']');

			return new Regex(regexstring.ToString());
		}

		/// <summary>
		/// Static field initializers run before this body, so InvalidChars is already filled here.
		/// Seeding Random with the process id makes the id sequence repeat for the same pid.
		/// </summary>
		static SanitizerUtil() {
			InvalidCharsRegex = CharsetToRegex(InvalidChars);
			ProcessId = Process.GetCurrentProcess().Id;
			ProcessRandom = new Random(ProcessId);
		}

		/// <summary>
		/// Peels off at most maxDepth extensions, right to left. For "d/b.tar.gz", the first pass
		/// yields ".gz" and "b.tar", and the second yields ".tar" and "b". It returns ".tar.gz"
		/// with basename "b". Each pass also drops the directory, so with maxDepth 0 basename keeps
		/// the full input.
		/// </summary>
		public static string GetFullExtensionAndName(string filename, out string basename, int maxDepth = MAX_EXT_DEPTH) {
			string foundext = string.Empty;
			basename = filename;

			for (int ndepth = 0; ndepth < maxDepth; ndepth++) {
				string extension = Path.GetExtension(basename);
				basename = Path.GetFileNameWithoutExtension(basename);

				if (string.IsNullOrEmpty(extension)) {
					break;
				}

				foundext = extension + foundext;
			}

			return foundext;
		}

		public static string GetFullExtension(string filename, int maxDepth = MAX_EXT_DEPTH) {
			string _;
			return GetFullExtensionAndName(filename, out _, maxDepth);
		}

		public static bool IsStringUnsafe(string s) {
			return string.IsNullOrEmpty(s) || InvalidCharsRegex.Match(s).Success;
		}

		public static string SanitizeString(string s, string replacement = "_") {
			return InvalidCharsRegex.Replace(s, replacement);
		}

		public static string SanitizeString(string s, char[] skip, string replacement = "_") {
			if (skip.Length == 0) {
				return SanitizeString(s, replacement);
			}

			Regex toSkip = CharsetToRegex(skip);

			// Every match of the standard set is checked against the skip class. Characters in the
			// skip class stay as they are, and all others become the replacement.
			return InvalidCharsRegex.Replace(s, (standardMatch) => {
				return toSkip.IsMatch(standardMatch.Value) ? standardMatch.Value : replacement;
			});
		}

		/// <summary>
		/// The lock guards the shared Random. It is reentrant, so MakeSafeFilepath can call this
		/// while already holding it.
		/// </summary>
		public static string GenerateProcessUniqueId() {
			lock(UniqueIdLock) {
				return String.Format("{0:d}_{1:x}", ProcessId, ProcessRandom.Next());
			}
		}

		public static bool IsFilenameUnsafe(string filepath) {
			string basename;
			GetFullExtensionAndName(filepath, out basename, MAX_EXT_DEPTH);
			return IsStringUnsafe(basename);
		}

		/// <summary>
		/// Drops the original base name and keeps only the directory plus the up-to-two-extension
		/// suffix.
		/// </summary>
		public static string FindSafeFilepath(string unsafePath) {
			string filename;
			string ext = GetFullExtensionAndName(unsafePath, out filename, MAX_EXT_DEPTH);
			return MakeSafeFilepath(Path.GetDirectoryName(unsafePath), ext);
		}

		public static string MakeSafeFilepath(string directory, string suffix) {
			string safepath;

			// Generating and testing names under one lock stops two threads in this process from
			// picking the same free name. The loop retries until no file exists at the candidate
			// path.
			lock (UniqueIdLock) {
				do {
					safepath = Path.Combine(directory, (GenerateProcessUniqueId() + suffix));
				} while (File.Exists(safepath));
			}

			return safepath;
		}

		public static T OutputToSafePath<T>(string ogpath, Func<string, T> action) {
			string basename;
			string directory = Path.GetDirectoryName(ogpath);
			string ext = GetFullExtensionAndName(ogpath, out basename, MAX_EXT_DEPTH);
			string tempPath;
			T result;
			bool succeeded = false;

			if (IsStringUnsafe(basename)) {
				tempPath = MakeSafeFilepath(directory, ext);

				try {
					result = action(tempPath);
					succeeded = true;
				}
				finally {
					if (succeeded && File.Exists(tempPath)) {
						if (File.Exists(ogpath)) {
							File.Replace(tempPath, ogpath, null);
						}
						else {
							File.Move(tempPath, ogpath);
						}
					}
				}
			}
			else {
				return action(ogpath);
			}

			return result;
		}

		private static T WithSanitizedFiles<T>(bool createNew, IEnumerable<string> fileset, Func<string[], T> action) {
			Func<string, string> performer = createNew ? CopyToSafeFile : RenameToSafeFile;
			string[] sanitizedFileset = new string[fileset.Count()];
			List<Tuple<string, string>> newfiles = new List<Tuple<string, string>>();

			int q = 0;
			foreach (string file in fileset) {
				string newpath = file;
				if (IsFilenameUnsafe(file)) {
					newpath = performer(file);
					newfiles.Add(new Tuple<string, string>(newpath, file));
				}
				sanitizedFileset[q++] = newpath;
			}

			try {
				return action(sanitizedFileset);
			}
			finally {
				if (createNew) {
					foreach (Tuple<string, string> filepair in newfiles) {
						CleanupFile(filepair.Item1);
					}
				}
				else {
					foreach (Tuple<string, string> filepair in newfiles) {
						RevertFile(filepair.Item1, filepair.Item2);
					}
				}
			}
		}

		public static T DoWithRenamedFilepath<T>(string fileInQuestion, Func<string, T> fileAction) {
			return WithSanitizedFiles(false, new string[] { fileInQuestion }, (files) => fileAction(files.First()));
		}

		public static T DoWithCopiedFilepath<T>(string fileInQuestion, Func<string, T> fileAction) {
			return WithSanitizedFiles(true, new string[] { fileInQuestion }, (files) => fileAction(files.First()));
		}

		public static T DoWithCopiedFilepaths<T>(IEnumerable<string> fileset, Func<string[], T> action) {
			return WithSanitizedFiles(true, fileset, action);
		}

		/// <summary>
		/// Collects one path per container, keeping the same index for each. Applicator then pairs
		/// each original container with the copied path at that index.
		/// </summary>
		public static T ZipWithCopiedFilepaths<C, Z, T>(IEnumerable<C> containers, Func<C, string> extractor, Func<C, string, Z> applicator, Func<Z[], T> action) {
			int count = containers.Count();
			string[] fileset = new string[count];

			C[] ogcontainers = new C[count];

			int i = 0;
			foreach (C container in containers) {
				fileset[i] = extractor(container);
				ogcontainers[i] = container;
				++i;
			}

			return WithSanitizedFiles(true, fileset, (newpaths) => {
				Z[] newZcontainers = new Z[count];

				for (int j = 0; j < count; ++j) {
					newZcontainers[j] = applicator(ogcontainers[j], newpaths[j]);
				}

				return action(newZcontainers);
			});
		}
	}
}
