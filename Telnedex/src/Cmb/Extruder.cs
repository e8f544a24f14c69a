using System;
using System.Collections.Generic;
using System.Linq;
using StlUtilities;
using StlUtilities.STL;
using Telnedex.Model;

namespace Telnedex.Cmb
{
    /// <summary>
    /// Turns the chosen CMB layers into a solid preview: each layer's outline is triangulated and
    /// extruded up to the next chosen layer (the last one by one slice height), then written as STL.
    /// Without the base layer the preview is moved down so the first chosen layer starts at zero.
    /// </summary>
    public class Extruder
    {
        readonly double _sliceHeight;
        readonly bool _useBaseLayer;
        readonly List<CmbLayerRepresentation> _layers = new List<CmbLayerRepresentation>();
        readonly List<StlTriangle> _triangles = new List<StlTriangle>();

        public Extruder(CmbInfo cmbInfo, bool useBaseLayer)
        {
            _sliceHeight = cmbInfo.sliceHeight;
            _useBaseLayer = useBaseLayer;
        }

        public int Count => _layers.Count;

        /// <summary>
        /// False when the layer's outlines can't be triangulated; the layer is then left out.
        /// </summary>
        public bool AddLayer(CmbLayerInfo layerInfo, int layer)
        {
            if (!layerInfo.Triangulate())
            {
                return false;
            }
            var z = layerInfo.getPoints().Max(point => point.z);
            _layers.Add(new CmbLayerRepresentation(layerInfo.BorderPolygons, layerInfo.HolePolygons, layer, z));
            return true;
        }

        public bool Extrude()
        {
            _triangles.Clear();
            var layers = _layers.OrderBy(l => l.Level).ToList();
            if (layers.Count == 0)
            {
                return false;
            }
            var bottom = _useBaseLayer ? 0 : layers[0].ZAltitude;
            for (int i = 0; i < layers.Count; i++)
            {
                var zMax = i + 1 < layers.Count ? layers[i + 1].ZAltitude : layers[i].ZAltitude + _sliceHeight;
                if (layers[i].IsValid(zMax, bottom))
                {
                    layers[i].Extrude(_triangles, zMax, bottom);
                }
            }
            return _triangles.Count > 0;
        }

        public void Save(string fileName)
        {
            StlFile.WriteBinary(fileName, _triangles);
        }
    }
}
