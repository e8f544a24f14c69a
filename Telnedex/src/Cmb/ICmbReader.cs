/*
 * Callback contract generic in its result: layer, toolpath and point callbacks plus Done or Error
 * reach an implementation, and Result hands back a value of type T.
 */
using Telnedex.Model;

namespace Telnedex.Cmb {

    public interface ICmbReader<T> {
        void OnMove(int layer, CmbBeadPoint point);
        void OnNewLayer(int layer, BoundingBox bbox, float fSliceHeight);
        void OnToolpath(int tpIndx, short extruderId, short partIndx, float vol, float time, Telnedex.Enumerations.ToolpathPurposeType toolpathPurpose);
        void Done();
        void Error(System.Exception exception);
        T Result();
    }

} /* namespace Telnedex.Cmb */
