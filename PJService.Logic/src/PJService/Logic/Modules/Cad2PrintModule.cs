/*
 * Exposes a single PUT route under /Cad2Print/. It binds the request body to a string array,
 * passes that array to the service wrapper's printer-params lookup, and returns the result as JSON
 * text.
 */
using Nancy;
using Nancy.ModelBinding;
using Nancy.Responses;
using PJService.Logic.Wrapper;

namespace PJService.Logic.Modules
{
   public class Cad2PrintModule : PolyJetModule
   {
      public Cad2PrintModule( Nancy.TinyIoc.TinyIoCContainer container = null, PolyJetServiceWrapper pjServiceWrapper = null )
          : base( "/Cad2Print/", container, pjServiceWrapper )
      {

         this.Put["GetC2PApplicationParamsOptions"] =
         ( _ ) =>
         {
             string[] printerAndApplication = this.Bind<string[]>();
             return GetResponse( this._pjServiceWrapper.GetCad2PrintPrinterParamsByModel( printerAndApplication ) );
         };
      }

        /// <summary>
        /// Serializes with Newtonsoft.Json and sends the text through AsText. AsText does not mark
        /// the body as JSON, so the content type is set to application/json afterwards.
        /// </summary>
        private Nancy.Response GetResponse(object responseObject)
        {
            var jsonSerialized = Newtonsoft.Json.JsonConvert.SerializeObject(responseObject);
            var response = this.Response.AsText(jsonSerialized);
            response.ContentType = "application/json";
            return response;
        }
   }
}
