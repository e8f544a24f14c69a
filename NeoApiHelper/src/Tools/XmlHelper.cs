/*
 * Checks whether files or strings parse as XML, and moves typed objects to and from XML text with
 * XmlSerializer through files, streams or strings. Each call builds a fresh serializer for T. The
 * reading methods hook optional handlers for unknown elements and attributes before deserializing.
 * RenameTopXmlNode renames the root element by plain text replacement, not by parsing.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace NeoApiHelper.Tools
{
	internal static class XmlHelper
	{
		/// <summary>
		/// Test presence and read access and loadability of file supposedly containing valid Xml text.
		/// </summary>
		/// <param name="file">File path</param>
		/// <returns>true if the file is loadable as Xml</returns>
		public static bool IsValidXmlFile(string file)
		{
			// A missing file is not an error and yields false; only a null or empty path throws.
			if (string.IsNullOrEmpty(file)) throw new ArgumentException("Cannot be null or empty", "file");
			bool success = false;

			if (File.Exists(file)) {
				var doc = new XmlDocument();
				// Any exception from Load is swallowed, so unreadable or malformed files both
				// report false.
				try {
					doc.Load(file);
					success = true;
				}
				catch {
				}
			}
			return success;
		}

		public static bool IsValidXmlText(string text)
		{
			if (text == null) throw new ArgumentNullException("text");
			bool success = false;

			// Empty text returns false without parsing, while null text throws above.
			if (text.Length > 0) {
				var doc = new XmlDocument();
				try {
					doc.LoadXml(text);
					success = true;
				}
				catch {
				}
			}
			return success;
		}

		#region write XML file
		/// <summary>
		/// Write XML file containing the serialised data
		/// </summary>
		/// <typeparam name="T">Type of data to serialise</typeparam>
		/// <param name="file">File path</param>
		/// <param name="data">Data to serialise</param>
		public static void SerialiseToXml<T>(string file, T data)
		{
			XmlSerializer formatter = new XmlSerializer(typeof(T));
			// Passing false as the append flag overwrites any existing file.
			using (var fileStream = new StreamWriter(file, false)) {
				formatter.Serialize(fileStream, data);
			}
		}
		#endregion

		#region read XML file
		/// <summary>
		/// Read XML file containing a serialised data
		/// </summary>
		/// <typeparam name="T">Type of data saved to text</typeparam>
		/// <param name="file">File path</param>
		public static T DeserialiseFromXml<T>(string file, XmlElementEventHandler unknownElementHandler = null, XmlAttributeEventHandler unknownAttributeHandler = null)
		{
			var result = default(T);
			var serializer = new XmlSerializer(typeof(T));
			// attach these handlers before reading
			if (unknownElementHandler != null) serializer.UnknownElement += unknownElementHandler;
			if (unknownAttributeHandler != null) serializer.UnknownAttribute += unknownAttributeHandler;
			// Handlers are attached above, before this read, so unknown nodes raise events while
			// reading. Deserialize exceptions propagate to the caller.
			using (var fileStream = new StreamReader(file)) {
				result = (T)serializer.Deserialize(fileStream);
			}
			return result;
		}

		public static T DeserialiseFromXml<T>(Stream stream, XmlElementEventHandler unknownElementHandler = null, XmlAttributeEventHandler unknownAttributeHandler = null)
		{
			var result = default(T);
			var serializer = new XmlSerializer(typeof(T));
			// attach these handlers before reading
			if (unknownElementHandler != null) serializer.UnknownElement += unknownElementHandler;
			if (unknownAttributeHandler != null) serializer.UnknownAttribute += unknownAttributeHandler;
			// Disposing the StreamReader also closes the caller's stream, so the stream cannot be
			// reused after this call.
			using (var fileStream = new StreamReader(stream)) {
				result = (T)serializer.Deserialize(fileStream);
			}
			return result;
		}

		public static string SerialiseToXmlText<T>(T item)
		{
			StringBuilder sb = new StringBuilder();
			var serializer = new XmlSerializer(typeof(T));
			using (TextWriter writer = new StringWriter(sb)) {
				serializer.Serialize(writer, item);
			}
			// The text comes from a StringWriter, so the XML declaration names UTF-16 whatever
			// encoding the text is saved in later.
			return sb.ToString();
		}

		public static T DeserialiseFromXmlText<T>(string text, XmlElementEventHandler unknownElementHandler = null, XmlAttributeEventHandler unknownAttributeHandler = null)
		{
			var result = default(T);
			var serializer = new XmlSerializer(typeof(T));
			// attach these handlers before reading
			if (unknownElementHandler != null) serializer.UnknownElement += unknownElementHandler;
			if (unknownAttributeHandler != null) serializer.UnknownAttribute += unknownAttributeHandler;
			// Malformed text throws here, unlike IsValidXmlText, which catches the error.
			using (TextReader reader = new StringReader(text)) {
				result = (T)serializer.Deserialize(reader);
			}
			return result;
		}
		#endregion

		#region node renaming using string manipulation
		public static string RenameTopXmlNode(this string outerXml, string oldName, string newName)
		{
			if (outerXml == null) throw new ArgumentNullException("outerXml");
			if (string.IsNullOrEmpty(oldName)) throw new ArgumentException("Cannot be null or empty", "oldName");
			if (string.IsNullOrEmpty(newName)) throw new ArgumentException("Cannot be null or empty", "newName");
			string newOuterXml = outerXml;

			// An empty string is rejected below; non-empty text that does not start with the old
			// tag is returned unchanged.
			if (newOuterXml.Length > 0) {
				string oldOpenTag = string.Format("<{0}>", oldName);
				string oldCloseTag = string.Format("</{0}>", oldName);
				string newOpenTag = string.Format("<{0}>", newName);
				string newCloseTag = string.Format("</{0}>", newName);

				// check top item match, case sensitive
				if (newOuterXml.StartsWith(oldOpenTag)) {
					// Matching is exact text, so only bare tags like "<a>" are found, and every
					// occurrence is replaced. For example, "<a><b/></a>" with "a" to "c" gives
					// "<c><b/></c>".
					newOuterXml = newOuterXml.Replace(oldOpenTag, newOpenTag);
					newOuterXml = newOuterXml.Replace(oldCloseTag, newCloseTag);
				}
			}
			else {
				// Reached only for empty input; a tag mismatch on non-empty text does not throw.
				throw new ArgumentException("Rename failed: text does not start with an element matching the old name");
			}

			return newOuterXml;
		}
		#endregion
	}
}
