// Stand-in for Mindscape.Raygun4Net's RaygunClient: builds crash reports and sends nothing anywhere.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mindscape.Raygun4Net.Messages;

namespace Mindscape.Raygun4Net
{
    /// <summary>
    /// Builds the report a crash-reporting service would receive. With no service here, Send and
    /// SendInBackground drop the built report.
    /// </summary>
    public class RaygunClient
    {
        private readonly List<Type> _wrapperExceptions = new List<Type>();

        public RaygunClient()
        {
        }

        public RaygunClient(string apiKey)
        {
        }

        public string ApplicationVersion { get; set; }

        public string User { get; set; }

        public RaygunIdentifierMessage UserInfo { get; set; }

        /// <summary>
        /// A reported exception of one of these types is replaced by its inner exception.
        /// </summary>
        public void AddWrapperExceptions(params Type[] wrapperExceptions)
        {
            _wrapperExceptions.AddRange(wrapperExceptions);
        }

        public void Send(Exception exception, IList<string> tags, IDictionary userCustomData)
        {
            Send(BuildMessage(exception, tags, userCustomData));
        }

        public void Send(RaygunMessage raygunMessage)
        {
        }

        public void SendInBackground(RaygunMessage raygunMessage)
        {
        }

        protected RaygunMessage BuildMessage(Exception exception, IList<string> tags, IDictionary userCustomData)
        {
            while (exception?.InnerException != null && _wrapperExceptions.Any(t => t.IsInstanceOfType(exception)))
            {
                exception = exception.InnerException;
            }
            return new RaygunMessage
            {
                Details = new RaygunMessageDetails
                {
                    Version = ApplicationVersion,
                    User = UserInfo ?? (User != null ? new RaygunIdentifierMessage(User) : null),
                    Tags = tags,
                    UserCustomData = userCustomData,
                    Error = exception == null ? null : new RaygunErrorMessage(exception)
                }
            };
        }
    }
}
