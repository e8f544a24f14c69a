/*
 * Holds a session id that is null until UpdateSession runs and is replaced on each call.
 * SendRequest sends it in a header.
 */
using System;

namespace GathererRefactor.Util
{
    public class SessionService : ISessionService
    {
        private string _sessionId;
    
        public void UpdateSession()
        {
            var guid = Guid.NewGuid();
            var base64Encoded = Convert.ToBase64String(guid.ToByteArray());
            // The 16 GUID bytes encode to 24 base64 characters ending in "==". Stripping those and
            // any "+" leaves at most 22 characters, and "/" is kept.
            _sessionId = base64Encoded.Replace("=", "").Replace("+", ""); 
        }
    
        public string GetSessionId()
        {
            return _sessionId;
        }
    }
}
