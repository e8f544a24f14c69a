namespace Telnedex.Enumerations {

    /// <summary>
    /// The numeric values identify image kinds, so they must not be renumbered.
    /// </summary>
    public enum CmbImageContent {
        CmbImg3DComposite = 0,  // 3D composite image data. Bitmap scaled to 640x480
        CmbImg2DComposite = 1,  // 2D composite image data. Bitmap scaled to 640x480
        CmbImg3DSingle    = 2,  // 3D individual image data.
        CmbImg2DSingle    = 3,  // 2D individual image data.
    } /* enum CmbImageContent */

} /* namespace Telnedex.Enumerations */
