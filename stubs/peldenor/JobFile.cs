// Stand-in for peldenor.dll's build file (CMB): a JSON document of header fields and layer outlines, read gzipped or plain.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json;

namespace StandIn
{
    internal class JobFile
    {
        public const int Model = 0;
        public const int Support = 1;

        public class Region
        {
            /// <summary>Index into Extruders: 0 the model material, 1 the support material.</summary>
            public int Extruder;
            public List<double[]> Outline = new List<double[]>();
        }

        public class Layer
        {
            /// <summary>Top of the layer.</summary>
            public double Z;
            public double Thickness;
            public List<Region> Regions = new List<Region>();
        }

        public class ExtruderEntry
        {
            public float SliceHeight;
            public string Tip = "";
            public int MaterialId = -1;
            public string Material = "";
            public float TemperatureOffset;
        }

        public class Image
        {
            public int Type;
            public int Content;
            public int Width;
            public int Height;
            public string Name;
            public byte[] Data;
        }

        public string MachineType = "";
        public string PartMaterial = "";
        public string PartTip = "";
        public string SupportMaterial = "";
        public string SupportTip = "";
        public string Color = "";
        public string BuildVersion = "";
        public string BuildMode = "";
        public string PartBuildStyle = "";
        public string Guid = "";
        public string UserName = "";
        public string Comment = "";
        public string ControllerVersion = "";
        public string ModelerSerialNumber = "";
        public string PackString = "";
        public int MajorVersion;
        public int MinorVersion;
        public int TowerType;
        public int SlicerType;
        public bool Confidential;
        public bool Locked;
        public bool VariableWidth;
        public double SliceHeight;
        public double BeadWidth = 0.02;
        public double[] Shrink = { 1, 1, 1 };
        public double[] Shift = { 0, 0, 0 };
        public float OvenTempOffset;
        public List<ExtruderEntry> Extruders = new List<ExtruderEntry>();
        public List<int> ZPauses = new List<int>();
        public List<Image> Images = new List<Image>();
        public List<Layer> Layers = new List<Layer>();

        public static JobFile Load(string path)
        {
            using (var file = File.OpenRead(path))
            {
                var gzipped = file.ReadByte() == 0x1f && file.ReadByte() == 0x8b;
                file.Position = 0;
                using (var stream = gzipped ? (Stream)new GZipStream(file, CompressionMode.Decompress) : file)
                using (var reader = new StreamReader(stream))
                {
                    var job = JsonConvert.DeserializeObject<JobFile>(reader.ReadToEnd());
                    if (job == null || string.IsNullOrEmpty(job.MachineType))
                    {
                        throw new InvalidDataException("Not a build file: " + path);
                    }
                    return job;
                }
            }
        }

        public void Save(string path)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(this));
        }

        public JobFile CopyHeader()
        {
            var copy = (JobFile)MemberwiseClone();
            copy.Extruders = Extruders.ToList();
            copy.ZPauses = new List<int>();
            copy.Images = new List<Image>();
            copy.Layers = new List<Layer>();
            return copy;
        }

        private IEnumerable<double[]> Points(int extruder = -1)
        {
            return Layers.SelectMany(l => l.Regions).Where(r => extruder < 0 || r.Extruder == extruder).SelectMany(r => r.Outline);
        }

        /// <summary>
        /// Rows: minimum and maximum; columns: x, y, z.
        /// </summary>
        public double[,] BoundingBox()
        {
            var points = Points().ToList();
            if (points.Count == 0)
            {
                return new double[2, 3];
            }
            return new[,]
            {
                { points.Min(p => p[0]), points.Min(p => p[1]), Layers.Min(l => l.Z - l.Thickness) },
                { points.Max(p => p[0]), points.Max(p => p[1]), Layers.Max(l => l.Z) }
            };
        }

        public double Volume(int extruder)
        {
            return Layers.Sum(l => l.Regions.Where(r => r.Extruder == extruder).Sum(r => Outline.Area(r.Outline)) * l.Thickness);
        }

        /// <summary>
        /// Seconds: each road travelled at one inch a second, plus a second per layer change.
        /// </summary>
        public double TimeEstimate()
        {
            return Layers.Sum(l => 1 + l.Regions.Sum(r => 2 * Outline.Length(r.Outline)));
        }

        /// <summary>
        /// The silhouette: the hull of every model outline.
        /// </summary>
        public List<double[]> Silhouette()
        {
            return Outline.Hull(Points(Model));
        }

        /// <summary>
        /// The highest layer holding both materials, or -1.
        /// </summary>
        public int TopMaterialChangeLayer()
        {
            for (var i = Layers.Count - 1; i >= 0; i--)
            {
                if (Layers[i].Regions.Select(r => r.Extruder).Distinct().Count() > 1 ||
                    (i > 0 && !Layers[i].Regions.Select(r => r.Extruder).SequenceEqual(Layers[i - 1].Regions.Select(r => r.Extruder))))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
