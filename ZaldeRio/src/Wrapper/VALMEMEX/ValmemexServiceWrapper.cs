/*
 * Supplies the VALMEMEX scene builder to the generic service wrapper and names slice operations
 * before handing them to the base slice routine.
 */
using System.Net.Http;
using ZaldeRio.Interfaces;
using ZaldeRio.Messages;
using TrayData;

namespace ZaldeRio.Wrapper.VALMEMEX
{
    /// <summary>
    /// Service wrapper for Valmemex-Slice algorithm
    /// </summary>
    public class ValmemexServiceWrapper : ServiceWrapper<ValmemexTraySpecification, ValmemexSliceRequestSpecification>
    {
        protected override SliceableSceneBuilder<ValmemexTraySpecification, ValmemexSliceRequestSpecification> CreateSceneBuilder(ValmemexTraySpecification traySpecification, global::Common.Shared.TaskHelper taskHelper)
        {
            return new ValmemexSceneBuilder(traySpecification, taskHelper);
        }
        protected override ValidateAndSliceResult Slice(global::Common.Shared.TaskHelper taskHelper,ValmemexTraySpecification trayDescription, ValmemexSliceRequestSpecification ReqData)
        {
            // The name is set on the task helper before base.Slice runs, so it is in place for the
            // whole slice operation.
            taskHelper.OperationName = "RPSslice";
            return base.Slice(taskHelper,trayDescription, ReqData);
        }
    }
}
