/*
 * Printers a conversion can target; J850DigitalAnatomy is the default value.
 */
namespace DicomToPrint.Models
{
    public enum PrinterPlatform
    {
        J850DigitalAnatomy,
        J750DigitalAnatomy,
        J5DigitalAnatomy
    }
}
