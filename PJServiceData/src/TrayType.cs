namespace PJService.Data
{
    /// <summary>
    /// The tray type with it's width, depth and height sizes
    /// </summary>
    public class TrayType
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float Z { get; set; }

        /// <summary>
        /// The default tray has id 0, empty name and zero sizes.
        /// </summary>
        public TrayType() : this(0, string.Empty, 0, 0, 0) { }

        public TrayType(int id, string name, float x, float y, float z)
        {
            this.Id = id;
            this.Name = name;
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }
}
