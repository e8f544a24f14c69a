/*
 * The base for processors that feed a CMB file's contents to an ICmbReader. The subclass's
 * processAll produces the data, and the protected callbacks convert raw arguments into reader
 * calls. Readers such as CmbExtruder throw from Result unless Done was called first, so processAll
 * has to end the pass with Done before process asks for the result.
 */
using System;
using System.Runtime.InteropServices;
using Telnedex.Enumerations;
using Telnedex.Model;

namespace Telnedex.Cmb
{
  public abstract class GenericCmbProcessor<T>
  {
    protected readonly string _cmbFile;
    protected readonly ICmbReader<T> _reader;

    protected abstract void processAll();

    protected GenericCmbProcessor( string cmbFile, ICmbReader<T> reader )
    {
      _cmbFile = cmbFile;
      _reader = reader;
    }

    protected void OnNewLayer( int layer, IntPtr boundingBox, float fSliceHeight )
    {
      if ( _reader != null )
      {
        BoundingBox bbox = getBounds( boundingBox );
        _reader.OnNewLayer( layer, bbox, fSliceHeight );
      }
    }

    private BoundingBox getBounds( IntPtr boundingBoxPtr )
    {
      if ( boundingBoxPtr != IntPtr.Zero )
      {
        // The native bounding box is read as six consecutive doubles; a null pointer gives a null
        // BoundingBox.
        double[] retArray = new double[6];
        Marshal.Copy( boundingBoxPtr, retArray, 0, retArray.Length );
        return new BoundingBox( retArray );
      }
      else
        return null;
    }

    public string CmbFile => _cmbFile;

    public T process()
    {
      processAll();
      // Without a reader, processAll still runs and the default value of T is returned.
      return _reader != null ? _reader.Result() : default(T);
    }

    protected  void OnMoveCallback( CmbMoveVersion moveVersion, int layer, 
      double x, double y, double z, double area, double width, double height, 
      CmbBeadMode mode, CmbFlowBoundary adjLeft, CmbFlowBoundary adjRight )
    {
      if ( _reader != null )
        _reader.OnMove( layer, new CmbBeadPoint( x, y, z, width, area, mode ) );
    }
  
  protected void OnToolpathCallback( int tpIndx, short extruderId, short partIndx, 
            float vol, float time, ToolpathPurposeType toolpathPurpose)
  {
      if ( _reader != null )
          _reader.OnToolpath( tpIndx, extruderId, partIndx, vol, time, toolpathPurpose );
  }
}
}
