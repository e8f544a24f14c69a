// Stands in for VoxelPrintCLR (the native voxel engine): the creation parameters and colours it is handed.
using System.Collections.Generic;

namespace VoxelPrintCLR
{
    public class RGBAColor
    {
        public byte m_Red;
        public byte m_Green;
        public byte m_Blue;
        public byte m_Alpha;
    }

    public class MaterialToRgb
    {
        public string m_materialName;
        public RGBAColor m_rgbVal;
    }

    public class VoxelCreationParams
    {
        public string m_creationMode;
        public uint m_slice0;
        public uint m_numberOfSlices;
        public float m_xDpi;
        public float m_yDpi;
        public float m_sliceThickness;
        public RGBAColor m_backgroundMaterial;
        public uint m_maxNumberOfColors;
        public float m_meshResolutionInMM;
        public string m_filePrefix;
        public int m_bitDepth;
        public uint m_sliceWidth;
        public uint m_sliceHeight;
        public string m_voxelFilePath;
        public List<MaterialToRgb> m_material2Color;
        public bool m_continuousTone;
        public string m_iccFilePath;
        public double m_pixelResolutionX;
        public double m_pixelResolutionY;
    }

    public abstract class VoxelCreatorReporterClr
    {
        public abstract void ReportStatus(int counter, int total);
        public abstract void ReportError(string errorMessage);
    }
}
