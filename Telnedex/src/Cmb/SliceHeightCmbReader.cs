/*
 * Records the slice height of every new layer and ignores moves and toolpaths. Equality between
 * two readers compares these height lists, which lets two CMB passes be checked for the same layer
 * heights. Result always reports true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telnedex.Enumerations;
using Telnedex.Model;

namespace Telnedex.Cmb
{
  public class SliceHeightCmbReader: ICmbReader<bool>
  {
    public void OnMove( int layer, CmbBeadPoint point )
    {
    }

    public void OnNewLayer( int layer, BoundingBox bbox, float fSliceHeight )
    {
      _sliceHeights.Add( fSliceHeight );
    }

    public void OnToolpath( int tpIndx, short extruderId, short partIndx, 
            float vol, float time, ToolpathPurposeType toolpathPurpose)
    {
    }


    public void Done() {}

    public void Error( Exception exception ) {}

    public bool Result()
    {      
      return true;
    }

    readonly List<float> _sliceHeights = new List<float>();

    public static bool operator ==( SliceHeightCmbReader rdr1, SliceHeightCmbReader rdr2)
    {
      int count1 = rdr1._sliceHeights.Count();
      int count2 = rdr2._sliceHeights.Count();

      bool ret = true;
      // The lists are equal only when their lengths match and each height is exactly the same
      // float at the same index. For example, [0.2, 0.3] and [0.2, 0.3] are equal, while [0.2] and
      // [0.2, 0.3] are not.
      if(count1 == count2)
      {
        for(int i = 0; i<count1; i++)
        {
          if(rdr1._sliceHeights[i] != rdr2._sliceHeights[i])
          {
            ret = false;
            break;
          }
        }
      }
      else
        ret = false;

      return ret;
    }

    public static bool operator !=( SliceHeightCmbReader rdr1, SliceHeightCmbReader rdr2 ) => !( rdr1 == rdr2 );

    public override bool Equals(object obj)
    {
      if (obj == null) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Only objects of exactly this type are compared; these are then compared by their recorded
      // slice heights through the == operator.
      if (obj.GetType() != GetType()) return false;
      return ((SliceHeightCmbReader)obj) == this;
    }

    public override int GetHashCode() => base.GetHashCode();
  }
}
