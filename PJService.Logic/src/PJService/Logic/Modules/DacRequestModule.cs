using Nancy;
using Nancy.ModelBinding;
using PJService.Data;
using PJService.Data.Messages;
using PJService.Data.Nodes;
using PJService.Logic.Wrapper;
using Common.Shared;

namespace PJService.Logic.Modules
{
    public class DacRequestModule : PolyJetModule
    {
        public DacRequestModule(Nancy.TinyIoc.TinyIoCContainer container = null, PolyJetServiceWrapper pjServiceWrapper = null)
            : base("/DAC/", container, pjServiceWrapper)
        {
            /// <summary>
            /// Command #1
            /// This command should receive the input of the STL files as a full path.
            /// Then the command should Load the DAC to the given Operation.
            /// </summary>
            Put["OpenSession/{operationId}"] =
            ( parameters ) =>
            {
               DacOperationRequest dacParams = this.Bind<DacOperationRequest>();
               return this.LaunchExclusive<DacOperationResult, DacOperationRequest>(
                  "OpenSession",
                  (string)parameters.operationId,
                  dacParams,
                  (th, requestParams) =>
                  {
                     return this._pjServiceWrapper.OpenSession(th, dacParams);
                  } );

            };

            /// <summary>
            /// Command #2
            /// This command should receive as input an operation ID and calulate the DAC limitations and return the rsults as output.
            /// This command is a single barrier. Therefore only one command can run at the same time.
            /// </summary>
            Put["DacLimitations/{operationId}"] =
            ( parameters ) =>
            {
                DacOperationRequest dacParams = this.Bind<DacOperationRequest>();
                return this.LaunchExclusive<DacLimitationResult, DacOperationRequest>(
                   "DacLimitations",
                   (string)parameters.operationId,
                   dacParams,
                   (th, requestParams) =>
                   {
                       return this._pjServiceWrapper.DAClimitations(th, dacParams);
                   } );
            };
            /// <summary>
            /// Command #3
            /// This command should receive as input an operation id and a number of slice (from 1 to the number of slices of the operation)
            /// It should generate an image of the DAC for the given model and at the given slice.
            /// As a response, this command would return the result of the image rendering as defined by RenderDACSliceResult.
            /// </summary>
            Put["RenderDACSlice/{operationId}"] =
            ( parameters ) =>
            {
               DacOperationRequest dacParams = this.Bind<DacOperationRequest>();
               return this.LaunchExclusive<DacOperationResult>(
                  "RenderDACSlice",
                  (string)parameters.operationId,
                  (th, trayDesc) =>
                  {
                     return this._pjServiceWrapper.RenderDACSlice( th, dacParams );
                  } );
            };


            /// <summary>
            /// This command is an equivalent to command "RenderDACSlice" but this image is generated based upon a set of defined criteria
            /// for this type of images. For example: long bone models images would be rendered very differently than other types of models
            /// </summary>
            Put["RenderDigitalAnatomySlice/{operationId}"] = ( parameters ) =>
            {
                DigitalAnatomyRequest dacParams = this.Bind<DigitalAnatomyRequest>();
                return this.LaunchExclusive<DacOperationResult, DigitalAnatomyRequest>(
                    "RenderDigitalAnatomySlice",
                    (string)parameters.operationId,
                    dacParams,
                    (th, requestParams) =>
                    {
                        return this._pjServiceWrapper.RenderDigitalAnatomySlice(th, dacParams);
                    } );
            };

            /// <summary>
            /// Similar to command "RenderDACSlice" but it iterates through all the slices
            /// </summary>
            Put["RenderDACAllSlices/{operationId}"] =
            ( parameters ) =>
            {
               DacOperationRequest dacParams = this.Bind<DacOperationRequest>();
               return this.LaunchExclusive<DacOperationResult>(
                  "RenderDACAllSlices",
                  (string)parameters.operationId,
                  (th, trayDesc) =>
                  {
                     return this._pjServiceWrapper.RenderDACAllSlices( th, dacParams );
                  } );
            };

            /// <summary>
            /// Comman #4
            /// This command would receive an Operation ID to close the session after no further commands need to be sent
            /// </summary>
            Put["CloseSession/{operationId}"] =
            ( parameters ) =>
            {
               DacOperationRequest dacParams = this.Bind<DacOperationRequest>();
               return this.LaunchExclusive<DacOperationResult>(
                  "CloseSession",
                  (string)parameters.operationId,
                  (th, trayDesc) =>
                  {
                     return this._pjServiceWrapper.CloseSession( th, dacParams.SessionId );
                  } );
            };

            /// <summary>
            /// This command will create a .stl json file for BI usage
            /// </summary>
            Put["SaveDacJson"] = (parameters) =>
            {
                var request = this.Bind<SaveDacJsonRequest>();
                return Response.AsJson(_pjServiceWrapper.SaveDacJson(request.DacInputJSON, request.JsonOutputPath, request.LongBoneData, request.ModelDepth)); ;
            };

            /// <summary>
            /// This command will Send an ADM file by Mail
            /// </summary>
            Put["SendAdmToEmail"] = (parameters) =>
            {
                var request = this.Bind<SendEmailRequest>();
                return Response.AsJson(_pjServiceWrapper.SendEmailWithAttachments(request)); ;
            };
        }
    }
}
