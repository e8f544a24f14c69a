/*
 * Exposes tray operations as HTTP routes, each forwarding to a method of the shared
 * _pjServiceWrapper. Long operations go through LaunchExclusive, which gets an operation name, an
 * operation id taken from the route, and a lambda. LaunchExclusive later calls that lambda with
 * two values, the second of which the lambdas name trayDesc, and the lambda makes the wrapper
 * call. Quick queries instead bind the request body and return the wrapper's result at once as
 * JSON. Route parameters arrive as dynamic values and are cast to string before use. All routes
 * are registered in the constructor, so they exist as soon as the module is built.
 */
using Newtonsoft.Json;

using Nancy;
using Nancy.ModelBinding;
using PJService.Data;
using PJService.Data.Nodes;
using PJService.Utils;
using Common.Shared;
using Common.LoggerWrapper;
using Common.LoggerWrapper.Attributes;
using PJService.Data.Messages;
using PJService.Logic.Wrapper;

namespace PJService.Logic.Modules
{
    public class TrayModule : PolyJetModule
    {
        /// <summary>
        /// Both arguments default to null and are passed unchanged to the base constructor with the
        /// "/Tray/" prefix. Every route key below is relative to that prefix, so
        /// "Pack/{packStrategy}/{operationId}" is served at
        /// /Tray/Pack/{packStrategy}/{operationId}.
        /// </summary>
        public TrayModule(Nancy.TinyIoc.TinyIoCContainer container = null, PolyJetServiceWrapper pjServiceWrapper = null)
            : base("/Tray/", container, pjServiceWrapper)
        {
            // The pack strategy comes from the route and is captured by the lambda, then passed to
            // Pack ahead of the tray description value.
            Put["Pack/{packStrategy}/{operationId}"] = parameters => LaunchExclusive("Pack", (string) parameters.operationId, (th, trayDesc) => _pjServiceWrapper.Pack(th, (string) parameters.packStrategy, trayDesc));
            Put["TeethClassification/{operationId}"] = parameters => LaunchExclusive("TeethClassification", (string) parameters.operationId, (th, trayDesc) => _pjServiceWrapper.TeethClassification(th, trayDesc));
            Put["Validate/{operationId}"] = parameters => LaunchExclusive("Validate", (string) parameters.operationId, (th, trayDesc) => _pjServiceWrapper.Validate(th, trayDesc));
            Put["RepairTray/{operationId}"] = parameters =>
            {
                // The body is bound here, while the request is still being handled, and the bound
                // object is captured by the lambda. MeshFix receives it in place of the tray
                // description value.
                var RepairParams = this.Bind<ITrayRepairData>();
                return LaunchExclusive("RepairTray", (string) parameters.operationId,
                    (th, trayDesc) => _pjServiceWrapper.MeshFix(th, RepairParams));
            };
            Put["LabelStitching/{operationId}"] = parameters =>
            {
                var labelStitchingParams = this.Bind<LabelStitchingData>();
                return LaunchExclusive("LabelStitching", (string) parameters.operationId,
                    (th, trayDesc) => _pjServiceWrapper.LabelStitching(th, labelStitchingParams));
            };
            Put["ThreeDFashion/{operationId}"] = parameters =>
            {
                // ThreeDFashion receives only this bound body; neither value supplied by
                // LaunchExclusive is passed on.
                var ThreeDFashionParams = this.Bind<ThreeDFashionData>();
                return LaunchExclusive("ThreeDFashion", (string) parameters.operationId,
                    (th, trayDesc) => _pjServiceWrapper.ThreeDFashion(ThreeDFashionParams));
            };
            Put["SlicePreview/{operationId}"] = parameters =>
            {
                var slicePreviewParams = this.Bind<SlicePreviewRequest>();
                return LaunchExclusive("SlicePreview", (string)parameters.operationId,
                    (th, trayDesc) => _pjServiceWrapper.SlicePreview(th, slicePreviewParams));
            };
            // This route skips LaunchExclusive and has no operation id; the wrapper's return value
            // is serialized straight into the response.
            Put["Objzf/AddJson"] = parameters =>
            {
                var request = this.Bind<AddJsonToObjzfRequest>();
                return Response.AsJson(_pjServiceWrapper.AddJsonToObjzf(request));
            };
            Put["Estimate/{operationId}"] = parameters =>
                LaunchExclusive("Estimate", (string) parameters.operationId, (th, trayDesc) => _pjServiceWrapper.Estimate(th, trayDesc));
            Put["AutomaticPlacement/{operationId}"] = parameters =>
                LaunchExclusive("AutomaticPlacement", (string) parameters.operationId, (th, trayDesc) => _pjServiceWrapper.AutomaticPlacement(th, trayDesc));

            // The only POST route here; the printer gender name from the URL is passed to Import
            // between the two LaunchExclusive values.
            Post["Import/{currentPrinterGenderName}/{operationId}"] = parameters =>
                LaunchExclusive("Import", (string) parameters.operationId, (th, trayDesc) => _pjServiceWrapper.Import(th, (string) parameters.currentPrinterGenderName, trayDesc));

            
            // The color queries bind a TrayDescription from the body and take the color or size
            // from the route as a string. They return the result as JSON without an operation id.
            Put["ActualColor/{color}"] = parameters =>
                Response.AsJson(_pjServiceWrapper.ActualColor(this.Bind<TrayDescription>(), (string) parameters.color));
            
            Put["ActualCMYKValues/{color}"] = parameters =>
                Response.AsJson(_pjServiceWrapper.ActualCMYKValues(this.Bind<TrayDescription>(), (string) parameters.color));

            Put["ActualColorLookupTable/{size}"] = parameters =>
                Response.AsJson(_pjServiceWrapper.ActualColorLookupTable(this.Bind<TrayDescription>(), (string) parameters.size));

            // Uses the fixed operation id "AssemblyMapFakeOperationId" and the name
            // "AutomaticPlacement" rather than route values, so the URL carries only the print
            // mode type id.
            Put["OpenInAssemblyMap/{printModeTypeId}"] = parameters =>
                LaunchExclusive("AutomaticPlacement", "AssemblyMapFakeOperationId", (th, trayDesc) => _pjServiceWrapper.OpenInAssemblyMap(th, trayDesc, (string) parameters.printModeTypeId));

            // Both material and print mode queries bind the whole body as a TrayDescription and
            // serialize the wrapper's answer directly.
            Put["AvailablePrintModes"] = parameters => Response.AsJson(_pjServiceWrapper.GetAvailablePrintModes(this.Bind<TrayDescription>()));
            Put["GetTrayMaterialsInfo"] = _ => Response.AsJson(_pjServiceWrapper.GetMaterialsInfo(this.Bind<TrayDescription>()));
            Put["TextureTheDenture/{operationId}"] = parameters =>
            {
                var textureDenturesRequest = this.Bind<TextureDenturesRequest>();
                // Only the STL paths and the texture path from the bound request reach the
                // wrapper, and the result is returned directly as JSON.
                return Response.AsJson(_pjServiceWrapper.TextureTheDenture(textureDenturesRequest.StlPaths,
                    textureDenturesRequest.TexturePath));
            };
            Put["IsGingivaOrTeeth/{operationId}"] = parameters =>
            {
                var isGingivaOrTheethRequest = this.Bind<IsGingivaOrTheethRequest>();
                // Passes the two STL paths from the body in first, second order and returns the
                // wrapper's result as JSON.
                return Response.AsJson(
                    _pjServiceWrapper.IsGingivaOrTeeth(isGingivaOrTheethRequest.FirstStlPath,
                        isGingivaOrTheethRequest.SecondStlPath));
            };
            Put["VisualizeSupport/{operationId}"] = parameters =>
            {
                // Like RepairTray, this route and the two below bind the body before calling
                // LaunchExclusive. Their lambdas pass the bound request rather than the tray
                // description value.
                var vecParams = this.Bind<VectorSupportRequest>();
                return LaunchExclusive("VisualizeSupport", (string) parameters.operationId,
                    (th, trayDesc) => _pjServiceWrapper.VisualizeSupport(th, vecParams));
            };

            Put["PrintOnJig/{operationId}"] = parameters =>
            {
                var printOnJigRequest = this.Bind<PrintOnJigRequest>();
                return LaunchExclusive("PrintOnJig", (string) parameters.operationId,
                    (th, trayDescription) => _pjServiceWrapper.CreatePrintOnJig(th, printOnJigRequest));
            };

            Put["PrintOnObject/{operationId}"] = parameters =>
            {
                var printOnObjectRequest = this.Bind<PrintOnObjectRequest>();
                return LaunchExclusive("PrintOnObject", (string)parameters.operationId,
                    (th, trayDescription) => _pjServiceWrapper.CreatePrintOnObject(th, printOnObjectRequest));
            };
        }
    }
}
