using System.Collections.Generic;

namespace Translation
{
    /// <summary>
    /// A .slicer jsno file format, the type of file the platform sends to the engine.
    /// </summary>
    public class SlicerMainFormat
    {
        /// <summary>
        /// Named digital materials defined in the workspace.
        /// </summary>
        public List<NamedDigitalMaterial> NamedDigitalMaterials { get; set; }

        /// <summary>
        /// Layers of materials defined in the workspace.
        /// </summary>
        public List<SlicerLayerFormat> Layers { get; set; }
    }

    /// <summary>
    /// Definition of a digital material - .slicer file.
    /// </summary>
    public class NamedDigitalMaterial
    {
        /// <summary>
        /// Name of the digital material.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Parameters of the paint type selected.
        /// In this case it will always be digital material.
        /// </summary>
        public DMSlicerFormat PaintingParams { get; set; }
        
        /// <summary>
        /// Name of the paint type, should always be NamedDigitalMaterial.
        /// </summary>
        public string PaintingType { get; set; }
    }

    /// <summary>
    /// A single layer in the .slicer file.
    /// </summary>
    public class SlicerLayerFormat
    {
        /// <summary>
        /// The blend area.
        /// </summary>
        public BlendArea BlendArea { get; set; }
        /// <summary>
        /// Normalised distances with the thickness fraction at each one. Both lists are empty when
        /// dynamic thickness is off.
        /// </summary>
        public ChangingArea ChangingArea { get; set; }
        public double MaxDistanceMM { get; set; }
        public double MinDistanceMM { get; set; }
        public PaintParamsSlicerFormat PaintingParams { get; set; }
        public string PaintingType { get; set; }
        public int Priority { get; set; }
    }

    /// <summary>
    /// In case the length of the layer is dynamic, mostly relevant to digital materials.
    /// Relevant also to third party materials.
    /// </summary>
    public class ChangingArea
    {
        /// <summary>
        /// The distances in the changing area.
        /// </summary>
        public List<float> distances { get; set; }
        /// <summary>
        /// The percentage of the max length per each coord of distances.
        /// </summary>
        public List<float> values { get; set; }
    }

    /// <summary>
    /// Determines in case there is blending between the slicing to avoid cuts in the print.
    /// </summary>
    public class BlendArea
    {
        /// <summary>
        /// TypeEnum chooses whether BlendSize or the dual sizes apply.
        /// </summary>
        public BlendSide BlendSide { get; set; }
    }
    
    /// <summary>
    /// Blend between slices - to avoid a cut material usually.
    /// </summary>
    public class BlendSide
    {
        /// <summary>
        /// The blending size - usually from 0.1 to 2.5.
        /// </summary>
        public float BlendSize { get; set; }
        /// <summary>
        /// In case of digital material it is the bottom layer.
        /// </summary>
        public float DualBlendMaxSize { get; set; }
        /// <summary>
        /// In case of digital material it is the top layer.
        /// </summary>
        public float DualBlendMinSize { get; set; }
        /// <summary>
        /// Not so much needed in case we have blending, various values according what is in use.
        /// For no blending, blend or dual blend.
        /// </summary>
        public int TypeEnum { get; set; }
    }
    
    /// <summary>
    /// Digital material file format.
    /// </summary>
    public class DMSlicerFormat : PaintParamsSlicerFormat
    {
        /// <summary>
        /// The materials found.
        /// </summary>
        public List<string> Materials { get; set; }
        /// <summary>
        /// The ratio of the materials.
        /// Between 0 and 1.
        /// </summary>
        public List<double> frequencies { get; set; }
    }
}
