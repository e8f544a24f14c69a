/*
 * Deletes a file and turns any exception into false; under File.Delete, a missing file still
 * returns true.
 */
using System;
using System.IO;

namespace CommServerClient.Utility {
	public static class FileUtility {
		public static bool TryDelete(string fname) {
			try {
				File.Delete(fname);
				return true;
			} catch(Exception) {
				return false;
			}
		}
	}
}
