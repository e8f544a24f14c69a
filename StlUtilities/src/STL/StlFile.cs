/*
 * Parses STL meshes from disk in either the binary or the ASCII layout, and writes triangle lists
 * in the binary layout. Read opens the file and lets IsAsciiSTL pick a parser. Both parsers build
 * StlTriangles from three vertices and the stored normal. WriteBinary writes an 80-byte zero
 * header and the triangle count, then for each triangle a float normal, three float vertices and a
 * zero attribute word.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StlUtilities.Mathematics;

namespace StlUtilities.STL
{
    /// <summary>
    /// Reads binary and ASCII STL files and writes binary ones.
    /// </summary>
    public static class StlFile
    {
        public static List<StlTriangle> Read(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                // The stream is closed only after the chosen parser has consumed it.
                return stream.IsAsciiSTL() ? ReadAscii(stream) : ReadBinary(stream);
            }
        }

        static List<StlTriangle> ReadBinary(Stream stream)
        {
            var reader = new BinaryReader(stream);
            // Skips the 80-byte header; its contents are ignored.
            reader.ReadBytes(80);
            uint count = reader.ReadUInt32();
            // The declared count presizes the list. A count above int.MaxValue turns negative in
            // the cast, and the List constructor then throws.
            var triangles = new List<StlTriangle>((int)count);
            for (uint i = 0; i < count; i++)
            {
                var normal = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                var v = new Point3[3];
                for (int k = 0; k < 3; k++)
                    v[k] = new Point3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                // Each record ends with a two-byte attribute field, which is read and dropped so
                // that the next record starts aligned.
                reader.ReadUInt16();
                triangles.Add(StlTriangle.Create(v[0], v[1], v[2], normal));
            }
            return triangles;
        }

        static List<StlTriangle> ReadAscii(Stream stream)
        {
            var triangles = new List<StlTriangle>();
            var text = new StreamReader(stream).ReadToEnd();
            // Splitting on '\n' and then trimming also strips '\r', so CRLF files parse too; blank
            // lines are dropped.
            IEnumerator<string> lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).GetEnumerator();

            if (!lines.ReadString().SolidStarts())
                throw new InvalidStlFormatException("STL text does not start with solid");

            // Each pass reads one facet: the facet normal line, outer loop, three vertex lines,
            // endloop and endfacet. An endsolid line returns the list.
            while (true)
            {
                string line = lines.ReadString();
                if (line.EndSolidStarts())
                    return triangles;

                var tokens = AsciiStlParseUtils.Tokenize(line).GetEnumerator();
                tokens.ReadFacet();
                tokens.ReadNormal();
                var normal = new Vector3(tokens.ReadFloat(), tokens.ReadFloat(), tokens.ReadFloat());

                tokens = lines.ReadTokens().GetEnumerator();
                AsciiStlParseUtils.Read("outer", tokens);
                AsciiStlParseUtils.Read("loop", tokens);

                var v = new Point3[3];
                for (int k = 0; k < 3; k++)
                {
                    tokens = lines.ReadTokens().GetEnumerator();
                    tokens.ReadVertex();
                    v[k] = new Point3(tokens.ReadFloat(), tokens.ReadFloat(), tokens.ReadFloat());
                }

                AsciiStlParseUtils.Read("endloop", lines.ReadTokens().GetEnumerator());
                if (!lines.ReadString().EndFacetStarts())
                    throw new InvalidStlFormatException("Facet is not closed by endfacet");

                triangles.Add(StlTriangle.Create(v[0], v[1], v[2], normal));
            }
        }

        public static void WriteBinary(string path, List<StlTriangle> triangles)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(new byte[80]);
                writer.Write((uint)triangles.Count);
                foreach (var triangle in triangles)
                {
                    // A triangle without a normal is written with a zero normal.
                    var n = triangle.Normal ?? new Vector3(0, 0, 0);
                    writer.Write((float)n.X);
                    writer.Write((float)n.Y);
                    writer.Write((float)n.Z);
                    foreach (var p in triangle.Vertices)
                    {
                        // Coordinates are narrowed to single precision, because the binary layout
                        // stores floats.
                        writer.Write((float)p.X);
                        writer.Write((float)p.Y);
                        writer.Write((float)p.Z);
                    }
                    // The attribute word is always written as zero.
                    writer.Write((ushort)0);
                }
            }
        }
    }
}
