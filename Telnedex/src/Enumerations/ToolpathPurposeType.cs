/*
 * Purpose tag passed with each ICmbReader.OnToolpath call; the default value 0 is
 * undefinedPurpose.
 */
namespace Telnedex.Enumerations
{
    public enum ToolpathPurposeType
    {
        undefinedPurpose   = 0,
        cadBody            = 1,
        disposableSupport  = 2,
        tower              = 3
    } /* enum ToolpathPurposeType */

} /* namespace Telnedex.Enumerations */
