/*
 * Detects ASCII STL text in a seekable stream and offers extension helpers that step a token
 * enumerator through its keywords and numbers. IsAsciiSTL reads a small window from the head and
 * the tail of the stream, checks the head for a "solid" prefix and the tail for an end-solid
 * keyword, and then rewinds the stream. The Read, ReadString and ReadFloat helpers each advance
 * the shared enumerator by one item, so callers must invoke them in the order the items appear. A
 * missing item, or a keyword that does not match in Read, raises InvalidStlFormatException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace StlUtilities.STL
{
    internal static class AsciiStlParseUtils
    {
        /// <summary>
        /// Extra bytes added to the keyword length when Expand sizes the probe windows in
        /// IsAsciiSTL.
        /// </summary>
        const int ReadExtra = 300;

        /// <summary>
        /// Both spellings are accepted, with or without the space.
        /// </summary>
        static readonly string[] EndFacetOptions = { "endfacet", "end facet" };
		static readonly string[] EndSolidOptions = { "endsolid", "end solid" };

		const string Solid = "solid";
		const string EndSolid = "end solid";
		const string Facet = "facet";
		const string Normal = "normal";
		const string Vertex = "vertex";

		static bool Is(string option, string val)
		{
			return val.Equals(option, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// True when any option equals val, ignoring case.
		/// </summary>
		static bool Is(string[] options, string val)
		{
			return options.FirstOrDefault(option => Is(option, val)) != null;
		}

		internal static void Read(string option, IEnumerator<string> tokens)
		{
			// Consumes exactly one token and throws if the stream is exhausted or if that token
			// differs from option, ignoring case.
			if (!tokens.MoveNext() || !Is(option, tokens.Current))
				throw new InvalidStlFormatException("Unexpected end of tokens stream, trying to read: " + option);
		}

		internal static void Read(string[] options, IEnumerator<string> tokens)
		{
			if (!tokens.MoveNext() || !Is(options, tokens.Current))
				throw new InvalidStlFormatException("Unexpected end of tokens stream, trying to read: " + string.Join(" or ", options));
		}

		static bool Starts(string option, string val)
		{
			return val.StartsWith(option, StringComparison.OrdinalIgnoreCase);
		}

		static bool Starts(string[] options, string val)
		{
			// True when val begins with any of the options, ignoring case, so "SOLID part1" counts
			// as a solid start.
			return options.FirstOrDefault(option => Starts(option, val)) != null;
		}

		static bool Ends(string option, string val)
		{
			// This matches when option occurs anywhere in val, not only at its end, and IsAsciiSTL
			// trims the tail before calling it.
			return val.LastIndexOf(option, StringComparison.InvariantCultureIgnoreCase) != -1;
		}

		static bool Ends(string[] options, string val)
		{
			return options.FirstOrDefault(option => Ends(option, val)) != null;
		}

		internal static bool SolidStarts(this string val)
		{
			return Starts(Solid, val);
		}

		internal static bool EndSolidStarts(this string val)
		{
			return Starts(EndSolidOptions, val);
		}

		internal static bool EndFacetStarts(this string val)
		{
			return Starts(EndFacetOptions, val);
		}

		internal static void ReadFacet(this IEnumerator<string> tokens)
		{
			Read(Facet, tokens);
		}

		internal static void ReadNormal(this IEnumerator<string> tokens)
		{
			Read(Normal, tokens);
		}

		internal static void ReadVertex(this IEnumerator<string> tokens)
		{
			Read(Vertex, tokens);
		}

		internal static string ReadString(this IEnumerator<string> tokens)
		{
			if (!tokens.MoveNext())
				throw new InvalidStlFormatException("Unexpected end of tokens stream");

			return tokens.Current;
		}

		internal static float ReadFloat(this IEnumerator<string> tokens)
		{
			// The invariant culture keeps '.' as the decimal separator whatever the machine
			// locale, so "1.5" always parses as 1.5.
			return float.Parse(tokens.ReadString(), CultureInfo.InvariantCulture);
		}

		internal static IEnumerable<string> ReadTokens(this IEnumerator<string> tokens)
		{
			// Here the enumerator yields whole lines, and the next one is split into tokens.
			return Tokenize(tokens.ReadString());
		}

		internal static IEnumerable<string> Tokenize(string line)
		{
			// Empty pieces from repeated separators are dropped, so "vertex  1\t2" gives vertex, 1
			// and 2.
			return line.Split(new[] { ' ', '\t' }).Where(s => !string.IsNullOrWhiteSpace(s));
		}

		static int Expand(string expected, long total)
		{
			// For "solid" (5 characters) the window is 305 bytes, but a 100-byte stream yields
			// 100, so a read never asks for more than the stream holds.
			var windowSize = expected.Length + ReadExtra;

			return (int)(windowSize > total ? total : windowSize);
		}

		internal static bool ReadString(this Stream stream, int count, out string val)
		{
			val = null;

			try
			{
				var buffer = new byte[count];
				stream.Read(buffer, 0, count);
				val = Encoding.ASCII.GetString(buffer);
				return true;
			}
			catch (Exception)
			{
				// Any exception from reading or decoding returns false, with val left null.
				return false;
			}
		}

		internal static bool IsAsciiSTL(this Stream stream)
		{
			if (!stream.CanSeek)
				throw new ArgumentNullException("s", "Stream must support seek.");

			try
			{
				var length = stream.Length;

				if (length == 0)
					throw new ArgumentNullException("s", "Stream must have data.");

				var windowSize = Expand(Solid, length);
				string buffer;
				if (!stream.ReadString(windowSize, out buffer))
					return false;

				// Passing null to TrimStart strips leading whitespace before the prefix test.
				buffer = buffer.TrimStart(null);
			
				if (!buffer.SolidStarts())
					return false;

				windowSize = Expand(EndSolid, length);
				// Moves windowSize bytes back from the end, so the second read covers the stream's
				// tail.
				stream.Seek(-windowSize, SeekOrigin.End);

				if (!stream.ReadString(windowSize, out buffer))
					return false;

				buffer = buffer.TrimEnd(null);

			    return Ends(EndSolidOptions, buffer);
			}
			finally
			{
				// Runs on every exit, including thrown exceptions, so a parser that follows can
				// start at the first byte.
				stream.Seek(0, SeekOrigin.Begin);
			}
		}
    }
}
