namespace PJService.Data.Materials
{
    /// <summary>
    /// Holds one shore A entry: a name, id, level, a double value and a default grid style. Setters
    /// are internal, so code outside this assembly sees it as read-only once built.
    /// </summary>
    public class ShoreALevel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShoreALevel"/> class.
        /// </summary>
        public ShoreALevel()
            : this(string.Empty, 0, 0, 0.0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShoreALevel"/> class.
        /// </summary>
        /// <param name="shoreName">Name of the shore.</param>
        /// <param name="shoreId">The shore identifier.</param>
        /// <param name="shoreLevel">The shore level.</param>
        /// <param name="propertiesRandom">The properties random.</param>
        public ShoreALevel(string shoreName, int shoreId, int shoreLevel, double propertiesRandom)
            : this(shoreName, shoreId, shoreLevel, propertiesRandom, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShoreALevel"/> class.
        /// </summary>
        /// <param name="shoreName">Name of the shore resin</param>
        /// <param name="shoreId">The shore identifier.</param>
        /// <param name="shoreLevel">The shore level.</param>
        /// <param name="propertiesRandom">The properties random.</param>
        /// <param name="defaultGridStyle">Default grid style for this shore level.</param>
        public ShoreALevel(string shoreName, int shoreId, int shoreLevel, double propertiesRandom, string defaultGridStyle)
        {
            // All values are stored as given, with no checks; a null name or grid style stays
            // null.
            ShoreName = shoreName;
            // The id is the key that SetDefaultGridStyles looks up in its per-material map, so it
            // has to match a material id there.
            ShoreId = shoreId;
            ShoreLevel = shoreLevel;
            PropertiesRandom = propertiesRandom;
            // The shorter constructors pass an empty string here, and SetDefaultGridStyles
            // overwrites it later.
            DefaultGridStyle = defaultGridStyle;
        }

        /// <summary>
        /// Gets or sets the name of the shore.
        /// </summary>
        /// <value>
        /// The name of the shore.
        /// </value>
        public string ShoreName { get; internal set; }

        /// <summary>
        /// Gets the shore id.
        /// </summary>
        /// <value>
        /// The shore id.
        /// </value>
        public int ShoreId { get; internal set; }

        /// <summary>
        /// Gets the shore level.
        /// </summary>
        /// <value>
        /// The shore level.
        /// </value>
        public int ShoreLevel { get; internal set; }

        /// <summary>
        /// Gets the properties random.
        /// </summary>
        /// <value>
        /// The properties random.
        /// </value>
        public double PropertiesRandom { get; internal set; }

        /// <summary>
        /// Gets the default grid style.
        /// </summary>
        /// <value>
        /// Default grid style.
        /// </value>
        public string DefaultGridStyle { get; internal set; }
    }
}
