/*
 * Base class for the service's Nancy modules. It applies the URL prefix, sets process-wide JSON
 * settings and chooses the service wrapper instance. Derived routes run heavy work through
 * LaunchExclusive. It can record the raw request body to a file, then hands the wrapper's
 * heavyOpsModerator a callback plus an operation name and ID. The callback turns the op's result
 * into JSON. A TaskCanceledException from the moderator yields a default result with status 200
 * rather than an error.
 */
using System;
using Nancy;
using Nancy.Extensions;
using Nancy.ModelBinding;
using PJService.Data.Messages;
using PJService.Logic.Wrapper;
using PJService.Utils;
using System.IO;
using Common.Shared;
using Newtonsoft.Json;
using PJService.Data.Nodes;
using Common.Data;
using System.Threading.Tasks;

namespace PJService.Logic.Modules
{
    /// <summary>
    /// Main Class of the Api. Do not use in any model.
    /// </summary>
    public abstract class PolyJetModule : Nancy.NancyModule
    {
        protected PolyJetServiceWrapper _pjServiceWrapper;

        /// <summary>
        /// In this form, LaunchExclusive&lt;Ret&gt; binds the TrayDescription from the request body
        /// itself.
        /// </summary>
        protected delegate Ret ExclusiveOp<Ret>( Common.Shared.TaskHelper th, TrayDescription trayDesc );
        protected delegate Ret ExclusiveOp<Ret, RequestParameters>( Common.Shared.TaskHelper th, RequestParameters parameters );

        protected PolyJetModule(string urlPrefix, Nancy.TinyIoc.TinyIoCContainer container = null, PolyJetServiceWrapper pjServiceWrapper = null)
            : base(urlPrefix)
        {
            // These settings are static, so every module construction sets them for the whole
            // process.
            Nancy.Json.JsonSettings.MaxJsonLength = Int32.MaxValue;
            Nancy.Json.JsonSettings.RetainCasing = true;

            if ( container != null )
            {
                // With a container but no wrapper, the wrapper is registered as a singleton, so
                // modules resolving from that container share one instance.
                if ( pjServiceWrapper == null )
                {
                    container.Register<PolyJetServiceWrapper>().AsSingleton();
                    pjServiceWrapper = container.Resolve<PolyJetServiceWrapper>();
                }
                _pjServiceWrapper = pjServiceWrapper;
                if ( pjServiceWrapper == null )
                {
                    throw new ArgumentNullException( "pjServiceWrapper" );
                }
            }
            else
            {
                // Without a container, each module creates its own wrapper, even when one is
                // passed in.
                _pjServiceWrapper = new PolyJetServiceWrapper();
            }
        }

        protected Nancy.Response LaunchExclusive<Ret>(
            string opName,
            string opID,
            ExclusiveOp<Ret> op )
            where Ret : new()
        {
            if ( this._pjServiceWrapper.RequestRecordDir != null )
            {
                string bodyText = this.Request.Body.AsString();
                using ( StreamWriter sw = File.CreateText( this._pjServiceWrapper.RequestRecordDir + "/request_" + DateTime.Now.ToString( "yyyyMMdd-HHmmss" ) + ".json" ) )
                {
                    sw.Write( bodyText );
                }
            }

            // The bound tray description is captured by the callback and handed to op when the
            // moderator runs it.
            TrayDescription trayDescription = this.Bind<TrayDescription>();
            try
            {
                return this._pjServiceWrapper.heavyOpsModerator.LaunchExclusive( (th) =>
                {
                    return this.Response.AsJson( op( th, trayDescription ) );
                },
                opName, opID );
            }
            catch ( TaskCanceledException )
            {
                // The Ret : new() constraint exists so that an empty result can be built here.
                return this.Response.AsJson( new Ret(), Nancy.HttpStatusCode.OK );
            }
        }

        /// <summary>
        /// Works like the overload above, except that the caller passes already-bound parameters
        /// and no TrayDescription is bound.
        /// </summary>
        protected Nancy.Response LaunchExclusive<Ret, RequestParameters>(
            string opName,
            string opID,
            RequestParameters parameters,
            ExclusiveOp<Ret, RequestParameters> op )
            where Ret : new()
        {
            if ( this._pjServiceWrapper.RequestRecordDir != null )
            {
                string bodyText = this.Request.Body.AsString();
                using ( StreamWriter sw = File.CreateText( this._pjServiceWrapper.RequestRecordDir + "/request_" + DateTime.Now.ToString( "yyyyMMdd-HHmmss" ) + ".json" ) )
                {
                    sw.Write( bodyText );
                }
            }

            try
            {
                return this._pjServiceWrapper.heavyOpsModerator.LaunchExclusive( (th) =>
                {
                    return this.Response.AsJson( op( th, parameters ) );
                },
                opName, opID );
            }
            catch ( TaskCanceledException )
            {
                return this.Response.AsJson( new Ret(), Nancy.HttpStatusCode.OK );
            }
        }

    }
}
