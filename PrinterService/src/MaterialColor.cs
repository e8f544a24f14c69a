namespace PrinterService
{
    /// <summary>
    /// The colour of a material, one 0-255 value per channel.
    /// </summary>
    public class MaterialColor
    {
        public uint Red { get; set; }
        public uint Green { get; set; }
        public uint Blue { get; set; }
        public uint Alpha { get; set; }
    }
}
