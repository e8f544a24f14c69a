/*
 * Names the input a validation message refers to; None is default.
 */
namespace DicomToPrint.Models
{
    public enum ValidationField
    {
        None,
        InputFolder,
        TargetFolder,
        GcvfFileName,
        CoatingThickness,
        Material
    }
}
