namespace VoxelFileCreateUtil
{
  /// <summary>
  /// Wizard stage that the Next button acts on.
  /// </summary>
  public enum CreationStates
  {
    InitialPng,
    InitialBmp,
    TesseletadPng,
    ErrorPng,
    ErrorBmp
  }
}
