/*
 * Declares reporting an exception with optional string parameters and tags, both defaulting to
 * null.
 */
using System;
using System.Collections.Generic;

namespace Gatherer
{
    public interface IErrorTracker
    {
        void Track(Exception e,
           Dictionary<string, string> trackingParameters = null,
           IList<string> tags = null);
    }
}
