namespace Telnedex.Units
{
    public enum UnitSystems
    {
        /// <summary>
        /// Internal is the unit system used for stored values; SI and English are for display.
        /// </summary>
        Internal,
        SI,
        English
    } /* UnitSystems */

} /* namespace Telnedex.Units */
