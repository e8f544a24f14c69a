/*
 * Declares the Json.NET shapes for printer GraphQL responses: a printer with its config and a
 * paged list of jobs, each job carrying material, model, owner, print count and tray. JsonProperty
 * names map the service's snake_case and camelCase fields onto these properties. With
 * NullValueHandling.Ignore, a JSON null leaves the property at its default instead of being
 * assigned, which keeps a null from failing on value types.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Absent or null numeric and boolean fields read as 0 or false, so a real zero cannot be told
/// apart from a missing value.
/// </summary>
public class Config
{
    [JsonProperty("calibration_plate_thickness", NullValueHandling = NullValueHandling.Ignore)]
    public int CalibrationPlateThickness { get; set; }

    [JsonProperty("format", NullValueHandling = NullValueHandling.Ignore)]
    public string Format { get; set; }

    [JsonProperty("image_scale_factor", NullValueHandling = NullValueHandling.Ignore)]
    public double ImageScaleFactor { get; set; }

    [JsonProperty("light_intensity", NullValueHandling = NullValueHandling.Ignore)]
    public int LightIntensity { get; set; }

    /// <summary>
    /// Typed object, so whatever JSON value arrives is kept without conversion to a fixed type, and
    /// readers must check its runtime type.
    /// </summary>
    [JsonProperty("max_light_intensity", NullValueHandling = NullValueHandling.Ignore)]
    public object MaxLightIntensity { get; set; }

    [JsonProperty("projector_uniformity_correction", NullValueHandling = NullValueHandling.Ignore)]
    public bool ProjectorUniformityCorrection { get; set; }

    [JsonProperty("sanitize_duration", NullValueHandling = NullValueHandling.Ignore)]
    public int SanitizeDuration { get; set; }

    [JsonProperty("separation_layer_position", NullValueHandling = NullValueHandling.Ignore)]
    public int SeparationLayerPosition { get; set; }

    [JsonProperty("test_mode", NullValueHandling = NullValueHandling.Ignore)]
    public bool TestMode { get; set; }

    [JsonProperty("test_pattern_duration", NullValueHandling = NullValueHandling.Ignore)]
    public int TestPatternDuration { get; set; }

    [JsonProperty("z_default_acceleration", NullValueHandling = NullValueHandling.Ignore)]
    public int ZDefaultAcceleration { get; set; }

    [JsonProperty("z_homing_speed", NullValueHandling = NullValueHandling.Ignore)]
    public int ZHomingSpeed { get; set; }

    [JsonProperty("z_travel_speed", NullValueHandling = NullValueHandling.Ignore)]
    public int ZTravelSpeed { get; set; }
}

public class Material
{
    [JsonProperty("id")]  public string Id   { get; set; }
    [JsonProperty("name")] public string Name { get; set; }
}

public class Owner
{
    [JsonProperty("id")]                            public string Id   { get; set; }
    [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)] public string Name { get; set; }
}

public class Model
{
    [JsonProperty("id")]   public string Id          { get; set; }
    [JsonProperty("thumbnailUrl", NullValueHandling = NullValueHandling.Ignore)] public string ThumbnailUrl { get; set; }
}

public class Prints
{
    [JsonProperty("totalCount")] public int TotalCount { get; set; }
}

public class Job
{
    [JsonProperty("id")]                   public string   Id                { get; set; }
    /// <summary>
    /// HasError and Error are typed object, so any JSON shape is accepted and readers must check
    /// the runtime type.
    /// </summary>
    [JsonProperty("hasError", NullValueHandling = NullValueHandling.Ignore)] public object HasError { get; set; }
    [JsonProperty("error", NullValueHandling = NullValueHandling.Ignore)]    public object Error    { get; set; }
    [JsonProperty("isReady", NullValueHandling = NullValueHandling.Ignore)]  public bool   IsReady   { get; set; }
    /// <summary>
    /// Unsigned, so the count starts at 0 and a negative value cannot be held.
    /// </summary>
    [JsonProperty("numJobOrModelSlices", NullValueHandling = NullValueHandling.Ignore)] public ulong NumJobOrModelSlices { get; set; }
    [JsonProperty("material", NullValueHandling = NullValueHandling.Ignore)] public Material Material { get; set; }
    [JsonProperty("model", NullValueHandling = NullValueHandling.Ignore)]    public Model    Model    { get; set; }
    [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]     public string   Name     { get; set; }
    [JsonProperty("owner", NullValueHandling = NullValueHandling.Ignore)]    public Owner    Owner    { get; set; }
    /// <summary>
    /// No null handling is set here, so a JSON null assigns null and anything reading TotalCount
    /// must check for it.
    /// </summary>
    [JsonProperty("prints")]               public Prints   Prints   { get; set; }
    [JsonProperty("printTime", NullValueHandling = NullValueHandling.Ignore)] public double PrintTime { get; set; }
    [JsonProperty("taskProgress", NullValueHandling = NullValueHandling.Ignore)] public int TaskProgress { get; set; }
    [JsonProperty("zResolution", NullValueHandling = NullValueHandling.Ignore)] public int ZResolution { get; set; }
    [JsonProperty("tray", NullValueHandling = NullValueHandling.Ignore)]         public OriginTray Tray   { get; set; }
}

public class OriginTray
{
    [JsonProperty("name")]   public string Name   { get; set; }
    /// <summary>
    /// Nullable, so a missing or null size stays null rather than becoming 0.
    /// </summary>
    [JsonProperty("width")]  public int?    Width  { get; set; }
    [JsonProperty("length")] public int?    Length { get; set; }

    /// <summary>
    /// Always returns the three keys name, length and width, and a missing size maps to a null
    /// value, not an empty string. For example, Width 120 with Length null gives width "120" and
    /// length null.
    /// </summary>
    public Dictionary<string, string> ToDictionary()
    {
        return new Dictionary<string, string>
        {
            { "name", Name},
            { "length", Length?.ToString() },
            { "width", Width?.ToString() }
        };
    }
}

/// <summary>
/// One GraphQL connection edge: Cursor marks this job's position for paging, and the node JSON
/// field becomes Job.
/// </summary>
public class JobEdge
{
    [JsonProperty("node")]   public Job    Job    { get; set; }
    [JsonProperty("cursor")] public string Cursor { get; set; }
}

public class Jobs
{
    [JsonProperty("edges")] public List<JobEdge> Edges { get; set; }
}

public class PrinterJobInfo
{
    [JsonProperty("id")]     public string Id     { get; set; }
    [JsonProperty("config")] public Config Config { get; set; }
    [JsonProperty("jobs")]   public Jobs   Jobs   { get; set; }
}

/// <summary>
/// Top-level payload: the printer object, with its id, config and job edges, sits under a printer
/// field.
/// </summary>
public class JobsData
{
    [JsonProperty("printer")] public PrinterJobInfo PrinterJobInfo { get; set; }
}
