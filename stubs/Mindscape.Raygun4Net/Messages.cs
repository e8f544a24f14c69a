// Stand-in for Mindscape.Raygun4Net's report messages: the parts of a crash report its callers set and read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Mindscape.Raygun4Net.Messages
{
    public class RaygunMessage
    {
        public RaygunMessageDetails Details { get; set; }
    }

    public class RaygunMessageDetails
    {
        public string Version { get; set; }
        public RaygunIdentifierMessage User { get; set; }
        public IList<string> Tags { get; set; }
        public IDictionary UserCustomData { get; set; }
        public RaygunErrorMessage Error { get; set; }
    }

    public class RaygunIdentifierMessage
    {
        public RaygunIdentifierMessage(string user)
        {
            Identifier = user;
        }

        public string Identifier { get; set; }
        public string UUID { get; set; }
    }

    public class RaygunErrorMessage
    {
        /// <summary>
        /// Fills in only the class name, message and frames; Raygun4Net's error message also
        /// carries the inner exception and the exception's Data, which this stub drops.
        /// </summary>
        public RaygunErrorMessage(Exception exception)
        {
            ClassName = exception.GetType().FullName;
            Message = exception.Message;
            StackTrace = new StackTrace(exception, true).GetFrames()?.Select(f => new RaygunErrorStackTraceLineMessage
            {
                ClassName = f.GetMethod()?.DeclaringType?.FullName,
                MethodName = f.GetMethod()?.Name,
                FileName = f.GetFileName(),
                LineNumber = f.GetFileLineNumber()
            }).ToArray() ?? new RaygunErrorStackTraceLineMessage[0];
        }

        public string ClassName { get; set; }
        public string Message { get; set; }
        public RaygunErrorStackTraceLineMessage[] StackTrace { get; set; }
    }

    public class RaygunErrorStackTraceLineMessage
    {
        public string ClassName { get; set; }
        public string MethodName { get; set; }
        public string FileName { get; set; }
        public int LineNumber { get; set; }
    }
}
