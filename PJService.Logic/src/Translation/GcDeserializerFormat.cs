using System.Collections.Generic;
using PJService.Data.Nodes;

namespace Translation
{
    /// <summary>
    /// Represents the .gc file format.
    /// </summary>
    public class GcMainFormat
    {
        /// <summary>
        /// The ID of the .gc file in the platform.
        /// </summary>
        public string id { get; set; }
        
        /// <summary>
        /// is infinity mode on
        /// </summary>
        public bool InfinityMode { get; set; }

        /// <summary>
        /// The layers defined in the workspace.
        /// </summary>
        public List<GcLayerFormat> Layers { get; set; }

        /// <summary>
        /// The materials that we got from the workspace.
        /// </summary>
        public List<SavedDigitalMaterial> SavedDigitalMaterials { get; set; }
        
        /// <summary>
        /// The lonb bone data from the model.
        /// </summary>
        public LongBoneData LongBoneData { get; set; }
    }

    /// <summary>
    /// Our deserializer and serializer of our material within the .gc file.
    /// </summary>
    public class SavedDigitalMaterial
    {
        /// <summary>
        /// The id of the material.
        /// </summary>
        public string id { get; set; }
        
        /// <summary>
        /// The name of the material.
        /// </summary>
        public string name { get; set; }
        
        /// <summary>
        /// The color of the material. (Not needed for the slicing).
        /// </summary>
        public string color { get; set; }
        
        /// <summary>
        /// The details of the material. 
        /// </summary>
        public DigitalMaterialFunction digitalMaterialFunction { get; set; }
    }

    /// <summary>
    /// The material type.
    /// </summary>
    public class DigitalMaterialFunction
    {
        /// <summary>
        /// The function name. According to the number of materials will change.
        /// </summary>
        public string functionType { get; set; }

        /// <summary>
        /// Wether we shall change the nominal size using the noise modulation.
        /// </summary>
        public bool noiseModulationEnabled { get; set; }

        /// <summary>
        /// The noise modulation units (in mm/%).
        /// Not relevant currently.
        /// </summary>
        public string noiseModulationUnits { get; set; }

        /// <summary>
        /// The distribution values that define the material ratio.
        /// </summary>
        public string distributionMap { get; set; }

        /// <summary>
        /// Modulation steps (some are not relevant at the moment).
        /// </summary>
        public List<string> NoiseModulationSteps { get; set; }
    }
    
    /// <summary>
    /// Represents a single layer in the .gc file.
    /// </summary>
    public class GcLayerFormat
    {
        /// <summary>
        /// gc file name
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// The start and end coordinates of a slice. 
        /// </summary>
        public Dictionary<string, double> Position { get; set; }

        /// <summary>
        /// Whether dynamic is enabled or not. 
        /// Dynamic means that different thickness of the material at the start of the print 
        /// and different at the end.
        /// </summary>
        public bool DynamicEnabled { get; set; }

        /// <summary>
        /// List of locations and thickness percentages in the print.
        /// </summary>
        public List<DynamicLayerStep> DynamicLayerSteps { get; set; }

        /// <summary>
        /// Is layer locked or not.
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// The blending values at the top and bottom of the slice.
        /// </summary>
        public Dictionary<string, float> Blending { get; set; }

        /// <summary>
        /// The noise function that defined the material.
        /// </summary>
        public NoiseFunctionGcFormat NoiseFunction { get; set; }
        
        /// <summary>
        /// Shallow copy with a fresh empty Position, so the caller can set new start and end values
        /// without changing the source layer; Blending, NoiseFunction and the step lists stay
        /// shared with the source.
        /// </summary>
        public GcLayerFormat CloneNoPositions()
        {
            GcLayerFormat clone = (GcLayerFormat) this.MemberwiseClone();
            clone.Position = new Dictionary<string, double>();
            return clone;
        }
        
        /// <summary>
        /// Shallow copy: Position, Blending, NoiseFunction and the step lists are the same
        /// instances as in the source layer.
        /// </summary>
        public GcLayerFormat Clone()
        {
            return (GcLayerFormat)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Tells us from positions and thickness as percentage from the max thickness at a given position.
    /// </summary>
    public class DynamicLayerStep
    {
        /// <summary>
        /// The distance of the step from the beginning of the layer.
        /// </summary>
        public float position { get; set; }

        /// <summary>
        /// The percentage of the thickness at the position.
        /// </summary>
        public float thickness { get; set; }
    }

    /// <summary>
    /// So far only used for digital materials - tells us the material yet provides meta data on it as well.
    /// </summary>
    public class NoiseFunctionGcFormat
    {
        /// <summary>
        /// The type of material. Gyroid for example.
        /// </summary>
        public string FunctionType { get; set; }

        /// <summary>
        /// Data is in noise modulation steps as well. 
        /// The data is the same in both fields and for legacy purposes we still have two data fields.
        /// </summary>
        public string NoiseModulationEnabled { get; set; }

        /// <summary>
        /// Not used at the moment. Tells us the noisy modulation units in gc.
        /// </summary>
        public string NoiseModulationUnits { get; set; }

        /// <summary>
        /// A field in the dynamic digital material. From 0 to 1 the percentage of each material.
        /// </summary>
        public List<NoiseModulationBaseStep> NoiseModulationSteps { get; set; }

        /// <summary>
        /// If it is digital material this is the distribution map.
        /// </summary>
        public string DistributionMap { get; set; }

        /// <summary>
        /// If perlin or turing, the ranges between materials.
        /// </summary>
        public string Ranges { get; set; }

        /// <summary>
        /// Perlin and Turing only, what materials is in between the ranges.
        /// </summary>
        public string Materials { get; set; }

        /// <summary>
        /// Cubes is a single material, this field states which one.
        /// </summary>
        public string Material { get; set; }

        /// <summary>
        /// The background material - cubes, gyroid and sphere.
        /// </summary>
        public string BackgroundMaterial { get; set; }

        /// <summary>
        /// The cube size - cubes only. In mm.
        /// </summary>
        public float CubeSize { get; set; }

        /// <summary>
        /// The distance between cubes - cubes only. mm.
        /// </summary>
        public float CubesDistance { get; set; }

        /// <summary>
        /// The rotation of the cube - cubes only. A list of 12 floats separated by a comma.
        /// </summary>
        public string Rotation { get; set; }

        /// <summary>
        /// Sphere only. The material.
        /// </summary>
        public string SphereMaterial { get; set; }

        /// <summary>
        /// Sphere only. Cells of volume.
        /// </summary>
        public float CellVolume { get; set; }

        /// <summary>
        /// How many spheres per cell? - spheres only.
        /// </summary>
        public int NumberSpheresPerCell { get; set; }

        /// <summary>
        /// Sphere percentage coverage - spheres only. From 0 to 100.0 and we'll convert it to 0 to 1.
        /// </summary>
        public int SphereCoveragePercentage { get; set; }

        /// <summary>
        /// Gyroid only - the material.
        /// </summary>
        public string GyroidMaterial { get; set; }

        /// <summary>
        /// Gyroid only - the orientation from 0 to 360 degrees.
        /// </summary>
        public float Orientation { get; set; }

        /// <summary>
        /// Gyroid only - the gyroid cell size.
        /// </summary>
        public float Scale { get; set; }

        /// <summary>
        /// Gyroid only - the ratio of the material. 
        /// It is the opposite from the threshold in gyroid.
        /// </summary>
        public float Ratio { get; set; }
        
        /// <summary>
        /// gc of fibers background material
        /// </summary>
        public string FibersBackgroundMaterial { get; set; }
        
        /// <summary>
        /// gc of fibers core material
        /// </summary>
        public string FibersCoreMaterial { get; set; }
        
        /// <summary>
        /// gc of fibers coating material
        /// </summary>
        public string FibersCoatingMaterial { get; set; }
        
        /// <summary>
        /// gc of fibers distance
        /// </summary>
        public float FibersDistance { get; set; }
        
        /// <summary>
        /// gc of fibers core radius
        /// </summary>
        public float FibersCoreRad { get; set; }
        
        /// <summary>
        /// gc of fiber coat thickness
        /// </summary>
        public float FibersCoatThickness { get; set; }
        
        /// <summary>
        /// gc of bidirectional angle
        /// </summary>
        public float BidirectionalAngle { get; set; }
    }

    /// <summary>
    /// Dynamic digital material noise modulation steps.
    /// </summary>
    public class NoiseModulationBaseStep
    {
        /// <summary>
        /// The position defined from the beginning of the print.
        /// </summary>
        public float position { get; set; }

        /// <summary>
        /// The distribution map at the given position - for DigitalMaterial only.
        /// </summary>
        public string distributionMap { get; set; }

        /// <summary>
        /// The range in percentage / 100.0
        /// For DigitalMaterial, perlin and turing only.
        /// </summary>
        public string ranges { get; set; }

        /// <summary>
        /// The material in the given range.
        /// For DigitalMaterial, perlin and turing only.
        /// </summary>
        public string materials { get; set; }

        /// <summary>
        /// The ratio of the material for the threshold in gyroid.
        /// </summary>
        public float ratio { get; set; }
        
        /// <summary>
        /// The gyroid
        /// </summary>
        public string gyroidMaterial { get; set; }
        
        /// <summary>
        /// The gyroid background
        /// </summary>
        public string backgroundMaterial { get; set; }
        
        /// <summary>
        /// gc of fibers core radius
        /// </summary>
        public float FibersCoreRad { get; set; }
        
        /// <summary>
        /// gc of fiber coat thickness
        /// </summary>
        public float FibersCoatThickness { get; set; }
    }
}
