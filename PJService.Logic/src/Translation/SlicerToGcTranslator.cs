/*
 * Describes, as Json.NET-bound classes, the parameters for each paint pattern in two shapes: a
 * fixed form with scalar or list settings, and a dynamic form where some settings become lists of
 * entries keyed by a distance. One factory per pattern derives from SlicerPaintParamsFactory and
 * lazily creates the matching format object. Both getters on a factory store it in the same
 * PaintParams property, so the first call decides which shape is kept. SlicerToGcTranslator reads
 * a slicer layer JSON file, copies its minimum and maximum distances into a start/end map, and
 * serializes a new layer object built from that map.
 */
using System.Collections.Generic;
using System.IO;
using Common.LoggerWrapper;
using Newtonsoft.Json;

namespace Translation
{
    /// <summary>
    /// Property names here and below act as the JSON keys: Json.NET matches them to keys ignoring
    /// case, so renaming one such as Low_thresholds or nominal_size_mm leaves that key unread and
    /// the property at its default.
    /// </summary>
    public class DMDynamicSlicerFormat : PaintParamsSlicerFormat
    {
        public List<string> Materials { get; set; }

        /// <summary>
        /// Holds a values list of entries, each pairing a distance with its own list of numbers.
        /// </summary>
        public DMDynamicFrequency frequencies {get; set;}
    }

    public class DMDynamicFrequency {
        public List<DMDynamicValue> values{get; set;}
    }
    public class DMDynamicValue {
        public float distance { get; set; }
        /// <summary>
        /// These numbers are doubles, while the other dynamic entry types in this document hold
        /// floats.
        /// </summary>
        public List<double> values { get; set; }
    }

    /// <summary>
    /// Fixed variant: the thresholds are flat float lists, so in JSON they are plain arrays of
    /// numbers.
    /// </summary>
    public class PerlinSlicerFormat : PaintParamsSlicerFormat
    {

        public List<float> Low_thresholds { get; set; }
        public List<float> High_thresholds { get; set; }

        public float nominal_size_mm{get;set;}
        public List<string> Materials { get; set; }

    }

    public class TuringSlicerFormat : PaintParamsSlicerFormat {
        public List<float> Low_thresholds { get; set; }

        public List<float> High_thresholds { get; set; }
        public float nominal_size_mm{get;set;}
        public List<string> Materials { get; set; }
    }

    /// <summary>
    /// Dynamic variant: the same keys hold objects of the form
    /// {"values":[{"distance":d,"values":[...]}]}, so a plain array under Low_thresholds makes
    /// Json.NET throw instead of filling this type.
    /// </summary>
    public class PerlinSlicerDynamicFormat : PaintParamsSlicerFormat
    {
        public PerlinDynamicLowThresholds Low_thresholds { get; set; }

        public PerlinDynamicHighThresholds High_thresholds { get; set; }
        public float nominal_size_mm{get;set;}
        public List<string> Materials { get; set; }
    }

    public class TuringSlicerDynamicFormat : PaintParamsSlicerFormat {
        public TuringDynamicLowThresholds Low_thresholds { get; set; }

        public TuringDynamicHighThresholds High_thresholds { get; set; }
        public float nominal_size_mm{get;set;}
        public List<string> Materials { get; set; }
    }

    /// <summary>
    /// These wrapper classes exist only to give the nested "values" level of the dynamic JSON a
    /// type; the Perlin and Turing versions have identical members.
    /// </summary>
    public class PerlinDynamicLowThresholds {
        public List<PerlinLowThresValue> values {get;set;}
    }

    public class TuringDynamicLowThresholds {
        public List<TuringLowThresValue> values {get;set;}
    }

    public class PerlinLowThresValue {
        public float distance {get;set;}
        public List<float> values {get;set;}
    }

    public class TuringLowThresValue {
        public float distance {get;set;}
        public List<float> values {get;set;}
    }

    public class PerlinDynamicHighThresholds {
        public List<PerlinHighThresValue> values {get;set;}
    }

    public class TuringDynamicHighThresholds {
        public List<TuringHighThresValue> values {get;set;}
    }
    public class PerlinHighThresValue {
        public float distance {get;set;}
        public List<float> values {get;set;}
    }

    public class TuringHighThresValue {
        public float distance {get;set;}
        public List<float> values {get;set;}
    }

    public class CubesSlicerFormat : PaintParamsSlicerFormat
    {
        public float VolumeRatio { get; set; }
        public string bg_material { get; set; }
        public string fg_material { get; set; }
        public float cube_size_mm { get; set; }
        public float x_rotation_angle { get; set; }
        public float y_rotation_angle { get; set; }
        public float z_rotation_angle { get; set; }

    }

    /// <summary>
    /// Has no members, so deserializing into it keeps none of the input's settings; it only gives
    /// CubesFactory a dynamic object to return.
    /// </summary>
    public class CubesSlicerDynamicFormat : PaintParamsSlicerFormat {

    }

    public class GyroidSlicerFormat : PaintParamsSlicerFormat {
        public float nominal_size_mm { get; set; }
        public float threshold { get; set; }
        public string bg_material { get; set; }
        public string fg_material { get; set; }
        public float rotation_angle { get; set; }
    }

    public class GyroidSlicerDynamicFormat : PaintParamsSlicerFormat {
        public float nominal_size_mm { get; set; }
        /// <summary>
        /// Unlike the fixed Gyroid format, threshold is a distance-keyed object here, while size,
        /// materials and rotation stay scalar.
        /// </summary>
        public GyroidDynamicThresholds threshold { get; set; }
        public string bg_material { get; set; }
        public string fg_material { get; set; }
        public float rotation_angle { get; set; }
    }

    public class GyroidDynamicThresholds {
        public List<GyroidDynamicThres> values {get;set;}
    }

    public class GyroidDynamicThres {
        public float distance {get;set;}
        public List<float> values {get;set;}
    }

    public class FibersSlicerFormat : PaintParamsSlicerFormat
    {
        public float internal_rad { get; set; }
        public float external_rad { get; set; }
        public float dist_between_fibers_mm { get; set; }
        public float bidirectional_angle_rad { get; set; }
        public string bg_material { get; set; }
        public string core_material { get; set; }
        public string coating_material { get; set; }
    }

    public class FibersSlicerDynamicFormat : PaintParamsSlicerFormat {
        /// <summary>
        /// Only the two radii become lists of distance/radius pairs; fiber spacing and angle stay
        /// single values.
        /// </summary>
        public List<FibersDynamicRad> internal_rad { get; set; }
        public List<FibersDynamicRad> external_rad { get; set; }
        public float dist_between_fibers_mm { get; set; }
        public float bidirectional_angle_rad { get; set; }
        public string bg_material { get; set; }
        public string core_material { get; set; }
        public string coating_material { get; set; }
    }

    public class FibersDynamicRad {
        public float distance { get; set; }
        public float radius { get; set; }
    }

    public class SphereSlicerFormat : PaintParamsSlicerFormat
    {

        public float fraction_fill { get; set; }
        public float cell_size_mm { get; set; }
        public int number_of_spheres_per_cell { get; set; }
        public string bg_material { get; set; }
        public string fg_material { get; set; }

    }

    /// <summary>
    /// Empty like the dynamic Cubes format, so SphereFactory's dynamic getter returns an object
    /// with no settings.
    /// </summary>
    public class SphereSlicerDynamicFormat : PaintParamsSlicerFormat {
        
    }

    /// <summary>
    /// Member-free base that lets every factory return any format through one type; callers must
    /// cast to the concrete class to read its fields.
    /// </summary>
    public abstract class PaintParamsSlicerFormat { }

    /// <summary>
    /// Each factory below follows the same pattern, differing only in which two format classes it
    /// creates.
    /// </summary>
    public class PerlinFactory : SlicerPaintParamsFactory {
        public override PaintParamsSlicerFormat PaintParams { get; set; }
        public override PaintParamsSlicerFormat GetPaintParams()
        {
            // Creates the fixed format only when nothing is stored yet; later calls return the
            // same instance, so changes made through it persist.
            if (PaintParams == null) {
                PaintParams = new PerlinSlicerFormat();
            }
            return PaintParams;
        }

        public override PaintParamsSlicerFormat GetPaintDynamicParams()
        {
             // Shares PaintParams with GetPaintParams: if that ran first, this returns the fixed
             // PerlinSlicerFormat, not a PerlinSlicerDynamicFormat, and the reverse also holds.
             if (PaintParams == null) {
                PaintParams = new PerlinSlicerDynamicFormat();
            }
            return PaintParams;
        }
    }

    public class TuringFactory : SlicerPaintParamsFactory {
        public override PaintParamsSlicerFormat PaintParams { get; set; }
        public override PaintParamsSlicerFormat GetPaintParams()
        {
             if (PaintParams == null) {
                PaintParams = new TuringSlicerFormat();
            }
            return PaintParams;
        }

        public override PaintParamsSlicerFormat GetPaintDynamicParams()
        {
            if (PaintParams == null) {
                PaintParams = new TuringSlicerDynamicFormat();
            }
            return PaintParams;
        }
    }

    public class FibersFactory : SlicerPaintParamsFactory {
        public override PaintParamsSlicerFormat PaintParams { get; set; }
        public override PaintParamsSlicerFormat GetPaintParams()
        {
             if (PaintParams == null) {
                PaintParams = new FibersSlicerFormat();
            }
            return PaintParams;
        }

        public override PaintParamsSlicerFormat GetPaintDynamicParams()
        {
            if (PaintParams == null) {
                PaintParams = new FibersSlicerDynamicFormat();
            }
            return PaintParams;
        }
    }

    public class GyroidFactory : SlicerPaintParamsFactory {
        public override PaintParamsSlicerFormat PaintParams { get; set; }
        public override PaintParamsSlicerFormat GetPaintParams()
        {
            if (PaintParams == null) {
                PaintParams = new GyroidSlicerFormat();
            }
            return PaintParams;
        }

        public override PaintParamsSlicerFormat GetPaintDynamicParams()
        {
             if (PaintParams == null) {
                PaintParams = new GyroidSlicerDynamicFormat();
            }
            return PaintParams;
        }
    }

    public class SphereFactory : SlicerPaintParamsFactory {
        public override PaintParamsSlicerFormat PaintParams { get; set; }
        public override PaintParamsSlicerFormat GetPaintParams()
        {
             if (PaintParams == null) {
                PaintParams = new SphereSlicerFormat();
            }
            return PaintParams;
        }

        public override PaintParamsSlicerFormat GetPaintDynamicParams()
        {
            if (PaintParams == null) {
                PaintParams = new SphereSlicerDynamicFormat();
            }
            return PaintParams;
        }
    }

    /// <summary>
    /// The fixed type DMSlicerFormat is declared elsewhere; the dynamic one is
    /// DMDynamicSlicerFormat above.
    /// </summary>
    public class DMFactory : SlicerPaintParamsFactory {
        public override PaintParamsSlicerFormat PaintParams { get; set; }
        public override PaintParamsSlicerFormat GetPaintParams()
        {
             if (PaintParams == null) {
                PaintParams = new DMSlicerFormat();
            }
            return PaintParams;
        }

        public override PaintParamsSlicerFormat GetPaintDynamicParams()
        {
            if (PaintParams == null) {
                PaintParams = new DMDynamicSlicerFormat();
            }
            return PaintParams;
        }
    }

    public class CubesFactory : SlicerPaintParamsFactory {
        public override PaintParamsSlicerFormat PaintParams { get; set; }
        public override PaintParamsSlicerFormat GetPaintParams()
        {
            if (PaintParams == null) {
                PaintParams = new CubesSlicerFormat();
            }
            return PaintParams;
        }

        public override PaintParamsSlicerFormat GetPaintDynamicParams()
        {
            if (PaintParams == null) {
                PaintParams = new CubesSlicerDynamicFormat();
            }
            return PaintParams;
        }
    }


    /// <summary>
    /// Contract shared by all factories: two lazy getters and a settable slot they both fill.
    /// </summary>
    public abstract class SlicerPaintParamsFactory {
        public abstract PaintParamsSlicerFormat GetPaintParams();
        public abstract PaintParamsSlicerFormat GetPaintDynamicParams();
        /// <summary>
        /// Abstract so each factory keeps its own storage; a caller may also set it beforehand, and
        /// then both getters return that object unchanged.
        /// </summary>
        public abstract PaintParamsSlicerFormat PaintParams { get; set; }

    }


    public class SlicerToGcTranslator
    {
        /// <summary>
        /// All the work runs in the constructor; a path that does not exist makes StreamReader
        /// throw before anything is parsed.
        /// </summary>
        public SlicerToGcTranslator(string path)
        {
            //Slicer Format Deserialize
            SlicerLayerFormat slicerLayerFormat;
            // The using block disposes the reader once the whole file has been read into one
            // string.
            using (StreamReader sr = new StreamReader(path))
            {
                slicerLayerFormat = JsonConvert.DeserializeObject<SlicerLayerFormat>(sr.ReadToEnd());
                // Logged after deserialization, so a parse failure throws before this message
                // appears.
                Logger.Instance.Info("De-serializing slicer formatted json.");
            }

            // Maps the input's distance range onto start and end keys: MinDistanceMM 2.5 and
            // MaxDistanceMM 40 give start 2.5 and end 40. An empty file makes Json.NET return
            // null, which fails here with a NullReferenceException.
            Dictionary<string, double> updatedPositions = new Dictionary<string, double>()
            {
                {"start",slicerLayerFormat.MinDistanceMM},
                {"end",slicerLayerFormat.MaxDistanceMM}
            };

            // Both flags are set to false whatever the input contains; only Position carries data
            // from the slicer file.
            var gcformat = new GcLayerFormat()
            {
                DynamicEnabled = false,
                IsLocked = false,
                Position = updatedPositions
            };
            var json = JsonConvert.SerializeObject(gcformat);
        }
    }
}
