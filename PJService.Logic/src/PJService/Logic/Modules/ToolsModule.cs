/*
 * Exposes calibration tools under /Tools/. One POST runs a tray calibration from the image paths
 * and options in the bound request. A second POST stores a calibration pattern through an
 * asynchronous wrapper call, and a GET returns calibration enum values. Each route returns the
 * wrapper's result as JSON.
 */
using Common.Shared;
using Nancy;
using Nancy.ModelBinding;
using Nancy.Responses;
using PJService.Data;
using PJService.Data.Messages;
using PJService.Data.Nodes;
using PJService.Logic.Wrapper;
using System;
using System.Threading.Tasks;
using StatusEnum = CalibrationToolsCLR.StatusEnum;

namespace PJService.Logic.Modules
{
    public class ToolsModule : PolyJetModule
    {
        public ToolsModule(Nancy.TinyIoc.TinyIoCContainer container = null, PolyJetServiceWrapper pjServiceWrapper = null)
            : base("/Tools/", container, pjServiceWrapper)
        {
            /// <summary>
            /// Calibrates the tray according to the pattern found in an image source
            /// </summary>
            Post["CalibrateTavorPrinter/"] = parameters =>
            {
                // The seven request fields are passed by position, so their order must match
                // CalibrateTavor's parameter list.
                var calibrationInfo = this.Bind<CalibrateGeoRequest>();
                return Response.AsJson(_pjServiceWrapper.CalibrateTavor(
                    calibrationInfo.NumberOfSupportChannel,
                    calibrationInfo.ScannerModel,
                    calibrationInfo.GridImagePath,
                    calibrationInfo.PatternImagePath,
                    calibrationInfo.OutputDir,
                    calibrationInfo.MaterialChannels,
                    calibrationInfo.UseML)); ;

            };

            // Task.Run moves the binding and the awaited store call onto a thread-pool thread.
            // Their continuations then do not need the request thread, which blocks on Result
            // until the response is built.
            Post["StoreTavorCalibrationPattern/"] = parameters =>
            {
                // To avoid deadlock
                var response = Task.Run(
                    async () =>
                    {
                        var model = this.Bind<CalibrateGeoStoreRequest>();
                        bool success = await _pjServiceWrapper.StoreTavorCalibration(model);
                        return Response.AsJson(success);
                    }).Result;
                return response;
            };

            /// <summary>
            /// Get Enums from Printer Calibration Utils CLR
            /// </summary>
            Get["GetPrinterCalibrationEnums/"] = (parameters) =>
            {
                return Response.AsJson(_pjServiceWrapper.GetPrinterCalibrationEnums());
            };
        }
    }
}
