using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Common.LoggerWrapper;
using Newtonsoft.Json;

namespace Translation
{
    /// <summary>
    /// The translator from .gc format to .slicer formatted json.
    /// </summary>
    internal class GcToSlicerTranslator
    {
        // separates the ranges / out of materials.
        private static readonly string[] stringSeparators = new string[] { "\"", ",", "]", ":", "}"};
        
        /// <summary>
        /// String of order with total length of model defined in gp
        /// </summary>
        private float LongAxisLength { get; set; }
        /// <summary>
        /// String of order with total height of model defined in gp
        /// </summary>
        private float ModelDepth { get; set; }
        
        /// <summary>
        /// Save the materials defined in the workspace.
        /// </summary>
        public List<SavedDigitalMaterial> SavedDigitalMaterials { get; set; }

        /// <summary>
        /// string of last gc layer that has a material
        /// </summary>
        public GcLayerFormat CurrentLayer = new GcLayerFormat();
        /// <summary>
        /// string of bottom gc layer that has a material
        /// </summary>
        public GcLayerFormat BackgroundLayer = new GcLayerFormat();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="longAxis"> Model length </param>
        /// <param name="modelDepth"> Model Depth </param>
        public GcToSlicerTranslator(float longAxis, float modelDepth)
        {
            LongAxisLength = longAxis;
            ModelDepth = modelDepth;
        }
        
        /// <summary>
        /// Writes a json to a given path.
        /// </summary>
        /// <param name="json"> The json to save. </param>
        /// <param name="path"> The path to save to. </param>
        public async System.Threading.Tasks.Task WriteToFile(string json, string path)
        {
            Logger.Instance.Info("Writing the given json into the path.");
            using (StreamWriter writer = new StreamWriter(path))
            {
                await writer.WriteAsync(json);
            }
        }

        /// <summary>
        /// The main function on the translator.
        /// Translates GCF formatted json to slicer formatted json.
        /// </summary>
        /// <param name="gcRoot">The given gc formatted data.</param>
        /// <returns> The slicer formatted json. </returns>
        /// <exception cref="Exception"> Many possible exceptions regarding filling out the the classes fields
        /// and converting to the enum class. </exception>
        public string Translate(GcDeserializer gcRoot)
        {
            // HandleNamedMaterial reads this property, so it has to be assigned before that call.
            SavedDigitalMaterials = gcRoot.GcRoot.SavedDigitalMaterials;
            // The returned text opens the JSON array, and every named material in it ends with a
            // comma, so the layers below go into the same array.
            string namedMaterials = HandleNamedMaterial();
            int priorityCount = 0;

            // Infinity mode needs a bottom and a top layer plus at least one middle layer to
            // repeat; with two layers or fewer the list is used as it is.
            if (gcRoot.GcRoot.InfinityMode && gcRoot.GcRoot.Layers.Count > 2)
            {
                // The layer list is replaced, so the foreach below runs over the repeated layers.
                gcRoot.GcRoot = this.HandleInfinityMode(gcRoot.GcRoot);
            }
            
            foreach (GcLayerFormat gcLayerEl in gcRoot.GcRoot.Layers)
            {
                // Priority follows list order, starting at 0 for the first layer.
                SlicerLayerFormat newLayer = new SlicerLayerFormat
                {
                    MinDistanceMM = gcLayerEl.Position["start"],
                    MaxDistanceMM = gcLayerEl.Position["end"],
                    Priority = priorityCount++,
                    ChangingArea = new ChangingArea
                    {
                        distances = new List<float>(), 
                        values = new List<float>()
                    }
                };

                // Both keys must be present in Blending, or the dictionary indexer throws
                // KeyNotFoundException.
                float alphaTop = gcLayerEl.Blending["topLayer"];
                float alphaBottom = gcLayerEl.Blending["bottomLayer"];
                newLayer.BlendArea = HandleBlending(alphaTop, alphaBottom);
                if (gcLayerEl.DynamicEnabled)
                {
                    List<float> distances = new List<float>();
                    List<float> values = new List<float>();
                    foreach (DynamicLayerStep dynamicEl in gcLayerEl.DynamicLayerSteps)
                    {
                        // Distance is normalised by the model length and capped at 1. For example,
                        // position 50 on a 200 mm axis gives 0.25.
                        float relativeDistance = dynamicEl.position >= LongAxisLength
                            ? 1
                            : (float)(dynamicEl.position / LongAxisLength);
                        distances.Add(relativeDistance);

                        // Thickness is a fraction of the layer span, capped at 1. For example, 3
                        // in a 10..20 span gives 0.3.
                        float relativeThickness = dynamicEl.thickness >= (newLayer.MaxDistanceMM - newLayer.MinDistanceMM) ? 1
                            : (float)dynamicEl.thickness / (float)(newLayer.MaxDistanceMM - newLayer.MinDistanceMM);
                        values.Add(relativeThickness);
                    }
                    newLayer.ChangingArea.distances = distances;
                    newLayer.ChangingArea.values = values;
                }

                GcPaintingTypes gcType;
                if (!Enum.TryParse(gcLayerEl.NoiseFunction.FunctionType, out gcType))
                {
                    throw new Exception("Translator: Could not get painting types");
                }
                
                if (!bool.TryParse(gcLayerEl.NoiseFunction.NoiseModulationEnabled, out bool noiseModulation))
                {
                    throw new Exception("Couldn't get noise modulation enabled.");
                }
                
                // The value maps across by its integer, so GcPaintingTypes and SlicerPaintingTypes
                // must keep the same order.
                SlicerPaintingTypes slicerType = (SlicerPaintingTypes)Enum.ToObject(
                    typeof(SlicerPaintingTypes), (int)gcType);
                
                newLayer.PaintingType = slicerType.ToString();
                newLayer.PaintingParams = this.ConvertGcPaintParams(gcLayerEl, gcType, noiseModulation).GetPaintParams();
                if (newLayer.PaintingParams == null)
                {
                    Logger.Instance.Error("Translator: Could not get painting params.");
                    throw new Exception("Translator: Could not get painting params");
                }
                
                namedMaterials += JsonConvert.SerializeObject(newLayer);
                
                // priorityCount has already been incremented here, so it equals Count only on the
                // last layer, which gets no trailing comma. This keeps the array valid JSON.
                if (gcRoot.GcRoot.Layers.Count != priorityCount)
                {
                    namedMaterials += ",\n";
                }
                
                // With more than one layer, the first layer is kept as BackgroundLayer.
                if (gcRoot.GcRoot.Layers.Count > 1 && 1 == priorityCount)
                {
                    this.BackgroundLayer = gcLayerEl;
                }
                // CurrentLayer is set only when there is exactly one layer.
                if (gcRoot.GcRoot.Layers.Count == 1)
                {
                    this.CurrentLayer = gcLayerEl;
                }
            }

            // Closes the array opened in HandleNamedMaterial. With no layers, the text ends with
            // the trailing comma of the last named material.
            namedMaterials += "\n" + "]";
            return namedMaterials;
        }

        /// <summary>
        /// If infinity mode is on, it picks the first and last layer, and repeats it
        /// while updating the layer position and order.  
        /// </summary>
        /// <param name="gcRoot"> The gc translated so far. </param>
        /// <returns> The new copy of the gc translated without infinity mode on. </returns>
        private GcMainFormat HandleInfinityMode(GcMainFormat gcRoot)
        {
            Logger.Instance.Info("Dac Infinity mode is on.");
            // The bottom and top layers are copied out and removed, so only the middle layers are
            // repeated. They are put back at the two ends afterwards.
            GcLayerFormat tempBottomLayer = gcRoot.Layers[0].Clone();
            GcLayerFormat tempTopLayer = gcRoot.Layers[gcRoot.Layers.Count - 1].Clone();
            gcRoot.Layers.Remove(gcRoot.Layers[0]);
            gcRoot.Layers.Remove(gcRoot.Layers[gcRoot.Layers.Count - 1]);
            int m_ctr = 0;
            List<KeyValuePair<int, double>> pairsList = new List<KeyValuePair<int, double>>();
            // Keys are indices into the middle layers; sorting by end gives the order of one
            // repeat cycle.
            foreach (var el in gcRoot.Layers)
            {
                pairsList.Add(new KeyValuePair<int, double>(m_ctr++, el.Position["end"]));
            }
            pairsList.Sort((pair1, pair2) => pair1.Value.CompareTo(pair2.Value));
            Dictionary<int, GcLayerFormat> mirrorDict = new Dictionary<int, GcLayerFormat>();
            foreach (var el in pairsList)
            {
                int tmpKey = el.Key;
                mirrorDict.Add(tmpKey,gcRoot.Layers[tmpKey]);
            } 
            m_ctr = 0;
            var loopLength = pairsList.Count;
            // This reads the layer with the key Count-1, which is the last middle layer by list
            // index, not by sorted end.
            double lastEnd = mirrorDict[mirrorDict.Count - 1].Position["end"];
            // Each pass appends one copy after the current last layer, until the stack reaches
            // ModelDepth.
            while (lastEnd < ModelDepth)
            {
                var layerList = mirrorDict.Values.ToList();
                // The values are rebuilt on every pass, so the new copy takes part in the position
                // arithmetic. For the modulo on m_ctr to find the right layer, Dictionary
                // enumeration order has to follow insertion order.
                GcLayerFormat gclayer = layerList[m_ctr].CloneNoPositions();
                // diffPrev keeps the gap that the source layer had above the layer before it. The
                // first layer of a cycle is measured from the end of the bottom layer.
                double prevEnd = m_ctr % loopLength - 1 >= 0
                    ? layerList[m_ctr % loopLength - 1].Position["end"]
                    : tempBottomLayer.Position["end"];
                double diffPrev = layerList[m_ctr % loopLength].Position["start"] - prevEnd;
                double diff = layerList[m_ctr].Position["end"] - layerList[m_ctr].Position["start"];
                // The copy starts after the last added layer plus that gap, and keeps the
                // thickness of its source layer.
                gclayer.Position["start"] = layerList[layerList.Count - 1].Position["end"] + diffPrev;
                gclayer.Position["end"] = gclayer.Position["start"] + diff;
                // Each copy gets a key one cycle further on. For example, with 3 middle layers,
                // pass 4 gives source key + 1*3 + 3, so sorting the keys keeps the cycles in
                // order.
                int newKey = pairsList[m_ctr % pairsList.Count].Key + (int)Math.Floor((double)m_ctr / loopLength) * loopLength + loopLength;
                mirrorDict[newKey] = gclayer;
                lastEnd = gclayer.Position["end"];

                // This stops the loop after about 100 copies. That happens, for example, when
                // layers have zero thickness and lastEnd never reaches ModelDepth.
                if (++m_ctr > 100)
                {
                    throw new Exception("Something is wrong with infinity mode.");
                }
            }
            List<int> successiveKeys = mirrorDict.Keys.ToList();
            successiveKeys.Sort();
            List<GcLayerFormat> updateLayers = new List<GcLayerFormat>(mirrorDict.Count + 2);
            updateLayers.Insert(0,tempBottomLayer);
            foreach (int key in successiveKeys)
            {
                updateLayers.Add(mirrorDict[key]);
            }
            updateLayers.Add(tempTopLayer);
            gcRoot.Layers = updateLayers;
            
            Logger.Instance.Info("Number of layers defined in infinity mode: {0}", updateLayers.Count.ToString());
            return gcRoot;
        }

        /// <summary>
        /// Transforms the array of digital materials to the slicer format.
        /// </summary>
        /// <returns> The materials json at startup. </returns>
        private string HandleNamedMaterial()
        {
            string namedMaterials = "[\n";

            foreach (SavedDigitalMaterial material in SavedDigitalMaterials)
            {
                NamedDigitalMaterial namedDigitalMaterial = new NamedDigitalMaterial
                {
                    Name = material.name,
                    PaintingType = "NamedDigitalMaterial"
                };
                // Splitting on quote, comma, bracket, colon and brace leaves every fifth token as
                // a material name, with its percentage two tokens later. The percentage is divided
                // by 100 to give a fraction.
                string[] distributionMap = material.digitalMaterialFunction.distributionMap.Split(stringSeparators, StringSplitOptions.None);
                List<string> materials = new List<string>();
                List<double> freq = new List<double>();
                
                for (int k = 1; k < distributionMap.Length; k += 5)
                {
                    materials.Add(distributionMap[k]);
                    float percent = float.Parse(distributionMap[k + 2], CultureInfo.InvariantCulture);
                    freq.Add(percent / 100);
                }

                namedDigitalMaterial.PaintingParams = new DMSlicerFormat { Materials = materials, frequencies = freq };
                namedMaterials += JsonConvert.SerializeObject(namedDigitalMaterial);
                namedMaterials += ",\n";
            }
            return namedMaterials;
        }

        /// <summary>
        /// Handling of the translation of the blending .gc field to the .slicer json format.
        /// </summary>
        /// <param name="topLayer">The top blending coefficience.</param>
        /// <param name="bottomLayer">The bottom blending coefficience.</param>
        /// <returns></returns>
        private BlendArea HandleBlending(float topLayer, float bottomLayer)
        {
            BlendArea blend = new BlendArea {BlendSide = new BlendSide()};
            if (topLayer == 0 && bottomLayer == 0)
            {
                blend.BlendSide.BlendSize = 0;
                blend.BlendSide.TypeEnum = 0;
            }
            else if (topLayer > 0 && bottomLayer == 0)
            {
                blend.BlendSide.BlendSize = topLayer;
                blend.BlendSide.TypeEnum = 1;
            }
            else if (bottomLayer > 0 && topLayer == 0)
            {
                blend.BlendSide.BlendSize = bottomLayer;
                blend.BlendSide.TypeEnum = 2;
            }
            else
            {
                blend.BlendSide.DualBlendMaxSize = bottomLayer;
                blend.BlendSide.DualBlendMinSize = topLayer;
                blend.BlendSide.TypeEnum = 3;
            }

            return blend;
        }

        /// <summary>
        /// Handles the creation of the gyroid paint params.
        /// </summary>
        /// <param name="layerData"> The current gc layer. </param>
        /// <param name="isNoiseModulation"> Is noise modulation enabled. </param>
        /// <returns> The gyroid paint params. </returns>
        private SlicerPaintParamsFactory ConvertGyroidPaintParams(GcLayerFormat layerData, bool isNoiseModulation)
        {
            SlicerPaintParamsFactory factory = new GyroidFactory();
            if (!isNoiseModulation)
            {
                GyroidSlicerFormat dacGyroid = (GyroidSlicerFormat)factory.GetPaintParams();
                dacGyroid.bg_material = layerData.NoiseFunction.BackgroundMaterial;
                dacGyroid.fg_material = layerData.NoiseFunction.GyroidMaterial;
                // Degrees to radians. For example, 90 gives about 1.5708.
                dacGyroid.rotation_angle = (float)(2 * Math.PI * layerData.NoiseFunction.Orientation / 360);
                dacGyroid.nominal_size_mm = layerData.NoiseFunction.Scale;
                // The GC ratio is a percentage of material, and the slicer threshold is its
                // complement. For example, a ratio of 30 gives a threshold of 0.7.
                dacGyroid.threshold = (1.0f - layerData.NoiseFunction.Ratio / 100f);
            }
            else
            {
                GyroidDynamicThresholds thresholdType = new GyroidDynamicThresholds {values = new List<GyroidDynamicThres>()};
                foreach (NoiseModulationBaseStep modulation in layerData.NoiseFunction.NoiseModulationSteps)
                {
                    // Distances are fractions of LongAxisLength, capped at 1.
                    float relativeDistance = modulation.position / LongAxisLength;
                    GyroidDynamicThres newThreshold = new GyroidDynamicThres
                    {distance = (relativeDistance > 1f) ? 1f : relativeDistance};
                    newThreshold.values = new List<float>() { (1.0f - modulation.ratio / 100f) };
                    thresholdType.values.Add(newThreshold);
                }
                GyroidSlicerDynamicFormat dynamicParams = (GyroidSlicerDynamicFormat)factory.GetPaintDynamicParams();
                dynamicParams.bg_material = layerData.NoiseFunction.BackgroundMaterial;
                dynamicParams.fg_material = layerData.NoiseFunction.GyroidMaterial;
                dynamicParams.rotation_angle = (float)(2 * Math.PI * layerData.NoiseFunction.Orientation / 360);
                dynamicParams.nominal_size_mm = layerData.NoiseFunction.Scale;
                dynamicParams.threshold = thresholdType;
            }
            return factory;
        }

        /// <summary>
        /// Handles the creation of the cube paint params.
        /// </summary>
        /// <param name="layerData"> The current gc layer. </param>
        /// <param name="isNoiseModulation"> Is noise modulation enabled. </param>
        /// <returns> The cube paint params. </returns>
        private SlicerPaintParamsFactory ConvertCubesPaintParams(GcLayerFormat layerData, bool isNoiseModulation)
        {
            SlicerPaintParamsFactory factory = new CubesFactory();
            // The split tokens at 3, 7 and 11 are the x, y and z angles in degrees.
            string[] rotations = layerData.NoiseFunction.Rotation.Split(stringSeparators, StringSplitOptions.None);
            float xAngle = float.Parse(rotations[3], CultureInfo.InvariantCulture);
            float yAngle = float.Parse(rotations[7], CultureInfo.InvariantCulture);
            float zAngle = float.Parse(rotations[11], CultureInfo.InvariantCulture);
            
            if (!isNoiseModulation)
            {
                float size = layerData.NoiseFunction.CubeSize;  
                float distance = layerData.NoiseFunction.CubesDistance;
                CubesSlicerFormat dacCubes = (CubesSlicerFormat)factory.GetPaintParams();
                dacCubes.x_rotation_angle = (float)(2 * Math.PI * xAngle / 360); 
                dacCubes.y_rotation_angle = (float)(2 * Math.PI * yAngle / 360);
                dacCubes.z_rotation_angle = (float)(2 * Math.PI * zAngle / 360); 
                // The slicer cell size includes the gap. The fill ratio is the cube of the cube
                // size over the cell size. For example, size 2 and distance 2 give a cell of 4 and
                // a ratio of 0.125.
                dacCubes.cube_size_mm = size + distance;
                dacCubes.VolumeRatio = (float)Math.Pow(size/(size + distance), 3);
                dacCubes.bg_material = layerData.NoiseFunction.BackgroundMaterial;
                dacCubes.fg_material = layerData.NoiseFunction.Material;
            }
            else
            {
                // In the dynamic case, none of the cube fields are filled.
                CubesSlicerDynamicFormat dynamicParams = (CubesSlicerDynamicFormat)factory.GetPaintDynamicParams();
            }
            return factory;
        }

        /// <summary>
        /// Handles the creation of the perlin paint params.
        /// </summary>
        /// <param name="layerData"> The current gc layer. </param>
        /// <param name="isNoiseModulation"> Is noise modulation enabled. </param>
        /// <returns> The perlin paint params. </returns>
        private SlicerPaintParamsFactory ConvertPerlinPaintParams(GcLayerFormat layerData, bool isNoiseModulation)
        {
            SlicerPaintParamsFactory factory = new PerlinFactory();
            List<string> materials; List<float> mins; List<float> maxes;
            PerlinStringToValues(layerData.NoiseFunction.Ranges, layerData.NoiseFunction.Materials, out
                materials,out mins, out maxes);
            if (!isNoiseModulation)
            {
                PerlinSlicerFormat dacPerlin = (PerlinSlicerFormat) factory.GetPaintParams();
                dacPerlin.nominal_size_mm = layerData.NoiseFunction.Scale;
                dacPerlin.Materials = materials;
                dacPerlin.Low_thresholds = mins;
                dacPerlin.High_thresholds = maxes;
            }
            else
            {
                PerlinDynamicLowThresholds minsType = new PerlinDynamicLowThresholds();
                minsType.values = new List<PerlinLowThresValue>();
                PerlinDynamicHighThresholds maxesType = new PerlinDynamicHighThresholds();
                maxesType.values = new List<PerlinHighThresValue>();
                foreach (NoiseModulationBaseStep modulation in layerData.NoiseFunction.NoiseModulationSteps)
                {
                    // Each step overwrites materials, so the dynamic params use the materials of
                    // the last step.
                    PerlinStringToValues(modulation.ranges, modulation.materials, out materials, out mins, out maxes);
                    float relativeDistance = modulation.position / LongAxisLength;
                    PerlinLowThresValue thresValLow = new PerlinLowThresValue
                        {values = mins, distance = (relativeDistance > 1f) ? 1f : relativeDistance};
                    minsType.values.Add(thresValLow);
                    PerlinHighThresValue thresValHigh = new PerlinHighThresValue
                        {values = maxes, distance = (relativeDistance > 1f) ? 1f : relativeDistance};
                    maxesType.values.Add(thresValHigh);
                }
                PerlinSlicerDynamicFormat dynamicParams = (PerlinSlicerDynamicFormat)factory.GetPaintDynamicParams();
                dynamicParams.nominal_size_mm = layerData.NoiseFunction.Scale;
                dynamicParams.Materials = materials;
                dynamicParams.Low_thresholds = minsType;
                dynamicParams.High_thresholds = maxesType;
            }
            return factory;
        }

        /// <summary>
        /// Handles the creation of the turing paint params.
        /// </summary>
        /// <param name="layerData"> The current gc layer. </param>
        /// <param name="isNoiseModulation"> Is noise modulation enabled. </param>
        /// <returns> The turing paint params. </returns>
        private SlicerPaintParamsFactory ConvertTuringPaintParams(GcLayerFormat layerData, bool isNoiseModulation)
        {
            SlicerPaintParamsFactory factory = new TuringFactory();
            List<string> materials; List<float> mins; List<float> maxes;
            TuringStringToValues(layerData.NoiseFunction.Ranges, layerData.NoiseFunction.Materials, out
                materials, out mins, out maxes);
            if (!isNoiseModulation)
            {
                TuringSlicerFormat dacTuring = (TuringSlicerFormat) factory.GetPaintParams();
                dacTuring.nominal_size_mm = layerData.NoiseFunction.Scale;
                dacTuring.Materials = materials;
                dacTuring.Low_thresholds = mins;
                dacTuring.High_thresholds = maxes;
            }
            else
            {
                TuringDynamicLowThresholds minsType = new TuringDynamicLowThresholds();
                minsType.values = new List<TuringLowThresValue>();
                TuringDynamicHighThresholds maxesType = new TuringDynamicHighThresholds();
                maxesType.values = new List<TuringHighThresValue>();
                foreach (NoiseModulationBaseStep modulation in layerData.NoiseFunction.NoiseModulationSteps)
                {
                    TuringStringToValues(modulation.ranges, modulation.materials, out materials, out mins, out maxes);
                    float relativeDistance = modulation.position / LongAxisLength;
                    TuringLowThresValue thresValLow = new TuringLowThresValue
                        { values = mins, distance = (relativeDistance > 1f) ? 1f : relativeDistance };
                    minsType.values.Add(thresValLow);
                    TuringHighThresValue thresValHigh = new TuringHighThresValue
                        { values = maxes, distance = (relativeDistance > 1f) ? 1f : relativeDistance };
                    maxesType.values.Add(thresValHigh);
                }
                TuringSlicerDynamicFormat dynamicParams = (TuringSlicerDynamicFormat)factory.GetPaintDynamicParams();
                dynamicParams.nominal_size_mm = layerData.NoiseFunction.Scale;
                dynamicParams.Materials = materials;
                dynamicParams.Low_thresholds = minsType;
                dynamicParams.High_thresholds = maxesType;
            }
            return factory;
        } 
        
        /// <summary>
        /// Handles the creation of the fibers paint params.
        /// </summary>
        /// <param name="layerData"> The current gc layer. </param>
        /// <param name="isNoiseModulation"> Is noise modulation enabled. </param>
        /// <returns> The fibers paint params. </returns>
        private SlicerPaintParamsFactory ConvertFibersPaintParams(GcLayerFormat layerData, bool isNoiseModulation)
        {
            SlicerPaintParamsFactory factory = new FibersFactory();
            if (!isNoiseModulation)
            {
                FibersSlicerFormat dacFibers = (FibersSlicerFormat)factory.GetPaintParams();
                dacFibers.dist_between_fibers_mm = layerData.NoiseFunction.FibersDistance;
                dacFibers.bidirectional_angle_rad = layerData.NoiseFunction.BidirectionalAngle;
                dacFibers.bg_material = layerData.NoiseFunction.FibersBackgroundMaterial;
                dacFibers.core_material = layerData.NoiseFunction.FibersCoreMaterial;
                dacFibers.coating_material = layerData.NoiseFunction.FibersCoatingMaterial;
                dacFibers.internal_rad = layerData.NoiseFunction.FibersCoreRad;
                dacFibers.external_rad = layerData.NoiseFunction.FibersCoreRad + layerData.NoiseFunction.FibersCoatThickness;
                
            }
            else
            {
                List<FibersDynamicRad> internalRad = new List<FibersDynamicRad>();
                List<FibersDynamicRad> externalRad = new List<FibersDynamicRad>();
                foreach (NoiseModulationBaseStep modulation in layerData.NoiseFunction.NoiseModulationSteps)
                {
                    float relativeDistance = modulation.position / LongAxisLength;
                    // Unlike the other types, fibers distances are in mm, and positions past the
                    // axis are clamped to LongAxisLength.
                    FibersDynamicRad internalRadEl = new FibersDynamicRad
                        { 
                          radius = modulation.FibersCoreRad,
                          distance = (relativeDistance > 1f) ? LongAxisLength : modulation.position
                        };
                    internalRad.Add(internalRadEl);
                    
                    FibersDynamicRad externalRadEl = new FibersDynamicRad
                        { 
                            radius = modulation.FibersCoreRad + modulation.FibersCoatThickness,
                            distance = (relativeDistance > 1f) ? LongAxisLength : modulation.position
                        };
                    externalRad.Add(externalRadEl);
                }
            
                FibersSlicerDynamicFormat dynamicParams = (FibersSlicerDynamicFormat)factory.GetPaintDynamicParams();
                dynamicParams.dist_between_fibers_mm = layerData.NoiseFunction.FibersDistance;
                dynamicParams.bidirectional_angle_rad = layerData.NoiseFunction.BidirectionalAngle;
                dynamicParams.bg_material = layerData.NoiseFunction.FibersBackgroundMaterial;
                dynamicParams.core_material = layerData.NoiseFunction.FibersCoreMaterial;
                dynamicParams.coating_material = layerData.NoiseFunction.FibersCoatingMaterial;
                dynamicParams.internal_rad = internalRad;
                dynamicParams.external_rad = externalRad;
            }
            return factory;
        }

        /// <summary>
        /// Handles the creation of the sphere paint params.
        /// </summary>
        /// <param name="layerData"> The current gc layer. </param>
        /// <param name="isNoiseModulation"> Is noise modulation enabled. </param>
        /// <returns> The sphere paint params. </returns>
        /// <exception cref="NotImplementedException"> In case it is dynamic. </exception>
        private SlicerPaintParamsFactory ConvertSpherePaintParams(GcLayerFormat layerData, bool isNoiseModulation)
        {
            SlicerPaintParamsFactory factory = new SphereFactory();
            if (!isNoiseModulation)
            {
                SphereSlicerFormat dacSphere = (SphereSlicerFormat) factory.GetPaintParams();
                dacSphere.bg_material = layerData.NoiseFunction.BackgroundMaterial;
                dacSphere.fg_material = layerData.NoiseFunction.SphereMaterial;
                dacSphere.cell_size_mm = layerData.NoiseFunction.CellVolume;
                dacSphere.number_of_spheres_per_cell = layerData.NoiseFunction.NumberSpheresPerCell;
                // Coverage goes from 0..100 to a 0..1 fraction. For example, 40 gives 0.4.
                dacSphere.fraction_fill = layerData.NoiseFunction.SphereCoveragePercentage / 100f;

            }
            else
            {
                SphereSlicerDynamicFormat dynamicParams =
                    (SphereSlicerDynamicFormat) factory.GetPaintDynamicParams();
                throw new NotImplementedException("Noise modulation for sphere scatter is not implemented");
            }
            return factory;
        }

        /// <summary>
        /// Handles the creation of the digital material paint params.
        /// </summary>
        /// <param name="layerData"> The current gc layer. </param>
        /// <param name="isNoiseModulation"> Is noise modulation enabled. </param>
        /// <returns> The digital material paint params. </returns>
        private SlicerPaintParamsFactory ConvertDMPaintParams(GcLayerFormat layerData, bool isNoiseModulation)
        {
            SlicerPaintParamsFactory factory = new DMFactory();
            List<string> materials; List<double> distribution;
            DmStringToValues(layerData.NoiseFunction.DistributionMap, out materials, out distribution);
  
            if (!isNoiseModulation)
            {
                DMSlicerFormat dacDM = (DMSlicerFormat)factory.GetPaintParams();
                dacDM.Materials = materials;
                dacDM.frequencies = distribution;
            }
            else
            {
                DMDynamicSlicerFormat dynamicParams = (DMDynamicSlicerFormat)factory.GetPaintDynamicParams();
                dynamicParams.frequencies = new DMDynamicFrequency
                    { values = new List<DMDynamicValue>() };
                dynamicParams.Materials = materials;
                
                foreach (NoiseModulationBaseStep modulation in layerData.NoiseFunction.NoiseModulationSteps)
                {
                    // The materials from each step are discarded; only the base map's materials
                    // are written.
                    DmStringToValues(modulation.distributionMap, out materials, out distribution);
                    
                    float relativeDistance = modulation.position / LongAxisLength;
                    DMDynamicValue dynamicEl = new DMDynamicValue
                        { distance = (relativeDistance > 1f) ? 1f : relativeDistance, values = distribution };
                    dynamicParams.frequencies.values.Add(dynamicEl);
                }
            }
            return factory;
        }

        /// <summary>
        /// Hides the logic of creating the different types of paint params classes.
        /// </summary>
        /// <param name="layerData"> The current gc layer. </param>
        /// <param name="type"> The painting type. </param>
        /// <param name="isNoiseModulation"> Is noise modulation enabled. </param>
        /// <returns> The paint params of the specific type. </returns>
        /// <exception cref="Exception"> If the type is not valid. </exception>
        private SlicerPaintParamsFactory ConvertGcPaintParams(GcLayerFormat layerData, GcPaintingTypes type, bool isNoiseModulation)
        {
            SlicerPaintParamsFactory factory = null;
            Logger.Instance.Info("Converting painting params of type: {0}", type.ToString());
            switch (type)
            {
                case GcPaintingTypes.GYROID:
                    factory = ConvertGyroidPaintParams(layerData, isNoiseModulation);
                    break;

                case GcPaintingTypes.CUBES:
                    factory = ConvertCubesPaintParams(layerData, isNoiseModulation);
                    break;

                case GcPaintingTypes.PERLIN:
                    factory = ConvertPerlinPaintParams(layerData, isNoiseModulation);
                    break;

                case GcPaintingTypes.TURING:
                    factory = ConvertTuringPaintParams(layerData, isNoiseModulation);
                    break;

                case GcPaintingTypes.SPHERE:
                    factory = ConvertSpherePaintParams(layerData, isNoiseModulation);
                    break;

                case GcPaintingTypes.DIGITAL_MATERIAL:
                    factory = ConvertDMPaintParams(layerData, isNoiseModulation);
                    break;
                
                case GcPaintingTypes.FIBERS:
                    factory = ConvertFibersPaintParams(layerData, isNoiseModulation);
                    break;

                default:
                    throw new Exception("Unknown painting type error.");
            }
            
            return factory;
        }
        
        /// <summary>
        /// Translate the distribution of digital material .gc format to the required json.
        /// For global use of this function.
        /// </summary>
        /// <param name="distDM"> The .gc format distribution map. </param>
        /// <param name="materials"> The materials found. </param>
        /// <param name="distribution"> The ratio of the materials. Between 0 and 1. </param>
        public static void DmStringToValues(string distDM, out List<string> materials, out List<double> distribution)
        {
            // This uses the same token layout as HandleNamedMaterial: a name every 5 tokens, with
            // its percentage at +2, divided by 100.
            string[] distributionMap = distDM.Split(stringSeparators, StringSplitOptions.None);
            materials = new List<string>();
            distribution = new List<double>();
            for (int i = 1; i < distributionMap.Length; i += 5)
            {
                materials.Add(distributionMap[i]);
                float percent = float.Parse(distributionMap[i + 2], CultureInfo.InvariantCulture);
                distribution.Add(percent / 100);
            }
        }
        
        /// <summary>
        /// Translate the distribution map of perlin .gc to the relevant json.
        /// For global use of this function.
        /// </summary>
        /// <param name="dist"> The ranges data in .gc. </param>
        /// <param name="materialsStr"> The materials found in the ranges. </param>
        /// <param name="materialsPerlin"> The materials found. </param>
        /// <param name="mins"> The beginning of each range per each material. 
        /// From 0 to 1 with three digits by percentage. </param>
        /// <param name="maxes"> The end of each range per each material. 
        /// From 0 to 1 with three digits by percentage </param>
        public static void PerlinStringToValues(string dist, string materialsStr, out List<string> materialsPerlin, 
            out List<float> mins, out List<float> maxes)
        {
            string[] distribution = dist.Split(stringSeparators, StringSplitOptions.None);
            mins = new List<float>();
            maxes = new List<float>();
            // Each range spans 9 tokens, with the minimum at +2 and the maximum at +6, both
            // percentages divided by 100. Materials come every 3 tokens.
            for (int i = 1; i < distribution.Length; i += 9)
            {
                float minPercent = float.Parse(distribution[i + 2],CultureInfo.InvariantCulture);
                mins.Add(minPercent / 100);
                float maxPercent = float.Parse(distribution[i + 6],CultureInfo.InvariantCulture);
                maxes.Add(maxPercent / 100);
            }
            distribution = materialsStr.Split(stringSeparators, StringSplitOptions.None);
            materialsPerlin = new List<string>();
            for (int i = 1; i < distribution.Length; i += 3)
            {
                materialsPerlin.Add(distribution[i]);
            }
        }
        
        /// <summary>
        /// Translate the distribution map of turing .gc to the relevant json.
        /// For global use of this function.
        /// </summary>
        /// <param name="dist"> The ranges data in .gc. </param>
        /// <param name="materialsStr"> The materials found in the ranges. </param>
        /// <param name="materialsTuring"> The materials found. </param>
        /// <param name="mins"> The beginning of each range per each material. 
        /// From 0 to 1 with three digits by percentage. </param>
        /// <param name="maxes"> The end of each range per each material. 
        /// From 0 to 1 with three digits by percentage </param>
        public static void TuringStringToValues(string dist, string materialsStr, out List<string> materialsTuring, 
            out List<float> mins, out List<float> maxes)
        {
            string[] distribution = dist.Split(stringSeparators, StringSplitOptions.None);
            mins = new List<float>();
            maxes = new List<float>();
            // This parses the same layout as PerlinStringToValues.
            for (int i = 1; i < distribution.Length; i += 9)
            {
                float minPercent = float.Parse(distribution[i + 2],CultureInfo.InvariantCulture);
                mins.Add(minPercent / 100);
                float maxPercent = float.Parse(distribution[i + 6],CultureInfo.InvariantCulture);
                maxes.Add(maxPercent / 100);
            }
            distribution = materialsStr.Split(stringSeparators, StringSplitOptions.None);
            materialsTuring = new List<string>();
            for (int i = 1; i < distribution.Length; i += 3)
            {
                materialsTuring.Add(distribution[i]);
            }
        }
    }
}
