/*
 * Adapts the Raygun client to IRaygunClient with a blocking send and a thread-pool send. Both
 * catch any send failure and report it to NLog's internal logger instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mindscape.Raygun4Net;
using NLog.Common;
using System.Threading;

namespace NLog.RaygunReporter
{
     public class OnlineRaygunClient : RaygunClient, IRaygunClient
    {
       
        public OnlineRaygunClient(string apiKey) : base(apiKey)
        {
         
        }

        public OnlineRaygunClient()
        {
        }

        /// <summary>
        /// Blocks until Send returns; only the failure's stack trace is written to the internal
        /// log, so callers never see an exception.
        /// </summary>
        public void SendNow(Exception error, IList<string> exceptionTags, IDictionary extraData)
        {
            try
            {
                base.Send(error, exceptionTags, extraData);
            }
            catch (Exception e)
            {
                InternalLogger.Warn("Error sending event." +  e.StackTrace);
            }
        }

        /// <summary>
        /// sends the event, logging any failure instead of throwing
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="exceptionTags"></param>
        /// <param name="extraData"></param>
        public void SendAsync(Exception exception, IList<string> exceptionTags, IDictionary extraData)
        {
            // Returns at once; the send runs later on a pool thread and reads the tags and extra
            // data then, so those collections must not change meanwhile.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    base.Send(exception, exceptionTags, extraData);
                }
                catch (Exception e)
                {
                    InternalLogger.Warn("Error sending async event." + e.StackTrace);
                }
            });
        }
    }
}
