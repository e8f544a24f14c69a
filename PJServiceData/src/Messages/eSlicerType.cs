/*
 * CLASSIC and Katana are aliases sharing values 1 and 2.
 */
namespace PJService.Data.Messages
{
    public enum eSlicerType
    {
        eUnknown = 0,
        eOriginal,
        eKatana,
        CLASSIC = eOriginal,
        Katana = eKatana
    }
}
