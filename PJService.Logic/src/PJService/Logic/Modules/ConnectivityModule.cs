using Common.Shared;
using Nancy;
using Nancy.ModelBinding;
using Nancy.Responses;
using PJService.Data;
using PJService.Data.Messages;
using PJService.Data.Nodes;
using PJService.Logic.Wrapper;

namespace PJService.Logic.Modules
{
    public class ConnectivityModule : PolyJetModule
    {
        #region Delegates

        public delegate void ExitRequestedEventHandler();

        #endregion

        #region Events

        public static event ExitRequestedEventHandler ExitRequested;

        #endregion

        public ConnectivityModule(Nancy.TinyIoc.TinyIoCContainer container = null, PolyJetServiceWrapper pjServiceWrapper = null)
            : base("/Connectivity/", container, pjServiceWrapper)
        {
            /// <summary>
            /// The code should return whether the service is ready
            /// </summary>
            Get["GetIsReady/"] = (parameters) =>
            {
                return Response.AsJson(this._pjServiceWrapper.GetIsReady());
            };

            /// <summary>
            /// The code should return the api version compatible with the job manager
            /// </summary>
            Get["GetJobManagerCompatibleApiVersion/"] = ( parameters ) =>
            {
               return Response.AsJson(PolyJetServiceWrapper.GetJobManagerCompatibleApiVersion());
            };

            /// <summary>
            /// The code should return a list of the models that are currently installed on the system
            /// For older versions of job managers legacy parameter should always be set to 1
            /// </summary>
            Get["SupportedPrinters/"] = (parameters) =>
            {
                var supportedPrinters = this._pjServiceWrapper.GetSupportedPrinters(1);
                return Response.AsJson(supportedPrinters);
            };

            /// <summary>
            /// A command to get all the enums in PJService.Wrapper.OperationStatusEnum, as integers
            /// </summary>
            Get["GetPJEnums/"] = (parameters) =>
            {
                return Response.AsJson(_pjServiceWrapper.GetOSEnums());
            };

            /// <summary>
            /// A command to get computer specifications
            /// </summary>
            Get["GetComputerSpec/"] = (parameters) =>
            {
                return Response.AsJson(_pjServiceWrapper.GetComputerSpec());
            };

            /// <summary>
            /// Returns api service version
            /// </summary>
            Get["GetApiServiceVersion/"] = (parameters) =>
            {
                return Response.AsJson(_pjServiceWrapper.GetApiServiceVersion());
            };

            /// <summary>
            /// Command used to request that the api service isse the file transform process
            /// Example:
            /// input STL can be mode.stl.orig
            /// The command will call the TransformationManager which will: 
            /// transform the file if there is a transformation file in the folder that is prefixed with the name of the input STL ( see STL file transformation section in prev chapter )
            /// name the transformed file as model.stl ( note that in the response it will be the transformed file if the transformation existed with the suffix ".orig" )
            /// return the transformation file name of the transformed or origina file
            /// Note that file transformation is performed only on Barite 44CL and TwinTower printers
            /// </summary>
            Put["TransformSTLs"] = ( _ ) =>
            {
               TrayDescription trayDesc = this.Bind<TrayDescription>();
               return Response.AsJson(_pjServiceWrapper.TransformSTLs(trayDesc)); ;
            };



            /// <summary>
            /// Command to cancel a given op by operation Id. 
            /// </summary>
            Get["CancelOperation/{operationId}"] =
            ( parameters ) =>
            {
               return Response.AsJson( this._pjServiceWrapper.CancelOperation( (string)parameters.operationId ) ); ;
            };
            /// <summary>
            /// Request that the API release all resources before the process is killed
            /// </summary>
            Put["AskApiToReleaseResources"] = ( _ ) =>
            {
                ExitRequested?.Invoke();
                return true; ;
            };

        }
    }
}
