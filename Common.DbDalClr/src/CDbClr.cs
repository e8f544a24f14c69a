/*
 * Partial class holding a native StudioDal handle pointer, whose Dispose pattern calls
 * FreeResources whether it is entered with disposing true or false.
 */
using System;
using System.Runtime.ExceptionServices;
using PJ = PJService.Data;

public partial class CDbClr : IDisposable
{
  private unsafe std.StudioDalHandle* m_StudioDal;

  #region Constructor / Destructor

  // Destructor and finalize
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose(bool disposing)
  {
    // Both branches make the same FreeResources call, so cleanup does not depend on the disposing
    // flag.
    if (disposing)
    {
      // managed members (dispose)
      FreeResources();
    }
    else
    {
      // unmanaged (finalize)
      FreeResources();
    }
  }
  public void Dispose()
  {
    this.Dispose(true);
    // Called after the resources are freed, so the finalizer does not run for this object.
    GC.SuppressFinalize(this);
  }

  #endregion Constructor / Destructor
}
