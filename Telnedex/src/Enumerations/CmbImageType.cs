namespace Telnedex.Enumerations {

    /// <summary>
    /// Unknown is -1 so that it stays apart from the real formats, which start at 0.
    /// </summary>
    public enum CmbImageType {
        Unknown = -1,
        UNKNOWN = Unknown,
        CmbImgPbgra32 = 0,     // raw PBGRA32 type
        CmbImgPng,             // bitmap in Portable Network Graphics (PNG) format
        CmbImgJpg              // bitmap in Joint Photographic Experts Group (JPEG) format
    } /* enum CmbImageType */

} /* namespace Telnedex.Enumerations */
