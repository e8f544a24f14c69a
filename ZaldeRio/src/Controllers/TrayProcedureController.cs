/*
 * Generic abstract Web API base for tray operations. It is parameterised by the tray description
 * type and the slice-request type, so each derived controller binds its own payloads. Every action
 * is a one-line pass-through to the injected IServiceWrapper, handing operationId along unchanged.
 * No routes are declared here, and no result is checked or translated before it is returned.
 */
using ZaldeRio.Interfaces;
using ZaldeRio.Messages;
using System;
using System.Web.Http;

namespace ZaldeRio.Controllers
{
    public abstract class TrayProcedureController<TrayDescriptionType, SliceRequestSpecificationType> : ApiController 
    {
        /// <summary>
        /// Protected so derived controllers can reach the wrapper directly; the constructor rejects
        /// null.
        /// </summary>
        protected IServiceWrapper<TrayDescriptionType, SliceRequestSpecificationType> serviceWrapper;

        public TrayProcedureController(IServiceWrapper<TrayDescriptionType, SliceRequestSpecificationType> serviceWrapper)
        {
            this.serviceWrapper = serviceWrapper ?? throw new ArgumentNullException(nameof(serviceWrapper));
        }

        public ValidateAndSliceResult TrayValidate(
            [FromUri] string operationId,
            [FromBody] TrayDescriptionType description)
        {
            return serviceWrapper.Validate(operationId, description);
        }

        public AutoPlacementResult AutoPlacement(
            [FromUri] string operationId,
            [FromBody] TrayDescriptionType description)
        {
            return serviceWrapper.AutoPlacement(operationId, description);
        }

        public ValidateAndSliceResult Slice(
            [FromUri] string operationId,
            [FromBody] SliceInfo<TrayDescriptionType, SliceRequestSpecificationType> sliceInfo)
        {
            // SliceInfo lets the description and the request data arrive together as the single
            // body Web API allows. They are split apart here because the wrapper takes them as
            // separate arguments.
            return serviceWrapper.Slice(operationId, sliceInfo.Description, sliceInfo.ReqData);
        }

        public bool PackTray(
            string operationId,
            TrayDescriptionType description,
            string pathToSave)
        {
            // Returns the wrapper's success flag for writing the tray to pathToSave as a unified
            // STL. PackTrayAsOriginScene makes the same kind of call for the origin scene format.
            return serviceWrapper.SaveAsUnifiedSTL(operationId, description, pathToSave);
        }

        public bool PackTrayAsOriginScene(
            string operationId,
            TrayDescriptionType description,
            string pathToSave)
        {
            return serviceWrapper.SaveAsOriginScene(operationId, description, pathToSave);
        }
    }
}
