/*
 * Abstracts sending an exception with tags and extra data to Raygun, through one blocking and one
 * background send method.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace NLog.RaygunReporter
{
    public interface IRaygunClient
    {
        void SendNow(Exception error, IList<string> exceptionTags, IDictionary extraData);
        void SendAsync(Exception exception, IList<string> exceptionTags, IDictionary extraData);
    }
}
